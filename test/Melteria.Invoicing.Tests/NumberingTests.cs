/*
 * Next numbers from the real generator on PostgreSQL, and the formatting of printed numbers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melteria.Invoicing.Enums;
using Melteria.Invoicing.Numbering;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melteria.Invoicing.Tests;

[Collection("Invoicing")]
public class NumberingTests
{
    private readonly InvoicingTestFixture _fixture;

    public NumberingTests(InvoicingTestFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Each call commits in its own transactional unit of work, just as separate requests would.
    /// </summary>
    private Task<long> NextAsync(Guid? tenantId, Guid branchId, int fiscalYear = 2026, DocumentSeriesEnum series = DocumentSeriesEnum.Invoice)
    {
        return _fixture.InUnitOfWorkAsync(services => services.GetRequiredService<IInvoiceNumberGenerator>()
            .NextValueAsync(tenantId, branchId, fiscalYear, series));
    }

    [Fact]
    public async Task Each_scope_counts_from_one()
    {
        var tenantId = Guid.NewGuid();
        var branchId = Guid.NewGuid();

        // Three calls on one scope return 1, 2 and 3 in order.
        Assert.Equal(new long[] { 1, 2, 3 },
            new[] { await NextAsync(tenantId, branchId), await NextAsync(tenantId, branchId), await NextAsync(tenantId, branchId) });
        // Changing any one of branch, fiscal year, series or tenant starts a new counter at 1.
        Assert.Equal(1, await NextAsync(tenantId, Guid.NewGuid()));
        Assert.Equal(1, await NextAsync(tenantId, branchId, fiscalYear: 2027));
        Assert.Equal(1, await NextAsync(tenantId, branchId, series: DocumentSeriesEnum.CreditNote));
        Assert.Equal(1, await NextAsync(Guid.NewGuid(), branchId));
        // The host has no tenant, and its scope counts on like any other.
        Assert.Equal(new long[] { 1, 2 }, new[] { await NextAsync(null, branchId), await NextAsync(null, branchId) });
    }

    [Fact]
    public async Task Concurrent_units_of_work_get_distinct_values()
    {
        var branchId = Guid.NewGuid();

        // Ten parallel units of work draw from one host scope.
        var values = await Task.WhenAll(Enumerable.Range(0, 10).Select(_ => Task.Run(() => NextAsync(null, branchId))));

        // Sorted, the values must be exactly 1 to 10, so no value is repeated or skipped under
        // concurrency.
        Assert.Equal(Enumerable.Range(1, 10).Select(x => (long)x), values.OrderBy(x => x));
    }

    [Theory]
    [InlineData("  ", "HQ-2026-0000042")]
    [InlineData("{1}/{0}/{2:00000}", "2026/HQ/00042")]
    public void Format_uses_the_given_format_or_the_default(string? format, string expected)
    {
        // "  " falls back to the default, giving HQ-2026-0000042. The custom format puts year
        // first and pads 42 to five digits.
        Assert.Equal(expected, InvoiceNumberFormatter.Format(format, "HQ", 2026, 42));
    }
}
