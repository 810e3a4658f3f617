/*
 * The claim invoice lock: refused outside a transaction, and holding a second unit of work on the
 * same key until the first one ends.
 */
using System;
using System.Threading.Tasks;
using Melteria.Invoicing.ClaimInvoices;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melteria.Invoicing.Tests;

/// <summary>
/// Shares the single fixture with the other "Invoicing" classes, and xUnit runs the classes of one
/// collection one after another.
/// </summary>
[Collection("Invoicing")]
public class ClaimInvoiceLockTests
{
    private readonly InvoicingTestFixture _fixture;

    public ClaimInvoiceLockTests(InvoicingTestFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Takes the lock inside a fresh unit of work, signals acquired, and then waits for holdUntil.
    /// The lock lasts until that unit of work ends, so holdUntil decides how long the key stays
    /// taken.
    /// </summary>
    private Task<bool> AcquireAsync(string key, Task? holdUntil = null, TaskCompletionSource? acquired = null, bool isTransactional = true)
    {
        return _fixture.InUnitOfWorkAsync(async services =>
        {
            await services.GetRequiredService<IClaimInvoiceLock>().AcquireAsync(key);
            acquired?.SetResult();
            await (holdUntil ?? Task.CompletedTask);
            return true;
        }, isTransactional);
    }

    [Fact]
    public async Task Acquire_outside_a_transaction_is_refused()
    {
        // A non-transactional unit of work has no transaction to tie the lock to, so it is
        // refused.
        var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => AcquireAsync("claim-1", isTransactional: false));

        Assert.Equal("A claim invoice lock requires a transactional unit of work.", exception.Message);
    }

    [Fact]
    public async Task Same_key_waits_for_the_holder_and_another_key_does_not()
    {
        var key = Guid.NewGuid().ToString();
        var acquired = new TaskCompletionSource();
        var release = new TaskCompletionSource();
        // Runs on its own thread so the holder keeps the key while the test goes on.
        var holder = Task.Run(() => AcquireAsync(key, release.Task, acquired));
        await acquired.Task.WaitAsync(TimeSpan.FromSeconds(30));

        // A different key must not be blocked by the holder.
        await AcquireAsync(Guid.NewGuid().ToString()).WaitAsync(TimeSpan.FromSeconds(30));
        var waiter = Task.Run(() => AcquireAsync(key));
        // Gives the waiter a second to run. If it is still incomplete, it is blocked on the same
        // key.
        await Task.Delay(TimeSpan.FromSeconds(1));
        Assert.False(waiter.IsCompleted);

        // Lets the holder finish its unit of work, which frees the key for the waiter.
        release.SetResult();
        await holder;
        Assert.True(await waiter.WaitAsync(TimeSpan.FromSeconds(30)));
    }
}
