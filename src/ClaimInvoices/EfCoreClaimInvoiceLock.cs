/*
 * Serialises work on a claim invoice by taking a PostgreSQL advisory lock, keyed by a string,
 * inside the current unit of work's transaction. Callers must open the transactional unit of work
 * before AcquireAsync and keep it open while they work, because the lock ends with it.
 */
using Melteria.Invoicing.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;

namespace Melteria.Invoicing.ClaimInvoices;

/// <summary>
/// EF Core implementation of the claim-invoice mutex — a transaction-scoped advisory
/// lock. <c>pg_advisory_xact_lock</c> blocks until the lock is free and releases it
/// automatically when the transaction commits or rolls back. It requires the
/// DbContext's own, already-open transaction.
/// </summary>
public class EfCoreClaimInvoiceLock : IClaimInvoiceLock, ITransientDependency
{
    private readonly IDbContextProvider<InvoicingDbContext> _dbContextProvider;

    public EfCoreClaimInvoiceLock(IDbContextProvider<InvoicingDbContext> dbContextProvider)
    {
        _dbContextProvider = dbContextProvider;
    }

    public async Task AcquireAsync(string key)
    {
        // The context belongs to the current unit of work, so the lock uses that unit's connection
        // and transaction.
        var db = await _dbContextProvider.GetDbContextAsync();
        // Without a transaction the statement would run in its own implicit transaction, and the
        // lock would be released as soon as the statement finished.
        if (db.Database.CurrentTransaction == null)
        {
            throw new InvalidOperationException(
                "A claim invoice lock requires a transactional unit of work.");
        }

        // hashtextextended turns the key into the 64-bit number the lock needs. The key is passed
        // as a parameter and is not spliced into the SQL.
        await db.Database.ExecuteSqlRawAsync(
            "SELECT pg_advisory_xact_lock(hashtextextended({0}, 0))",
            key);
    }
}
