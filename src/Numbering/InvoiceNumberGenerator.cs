/*
 * Hands out the next counter value for one tenant, branch, fiscal year and document series with a
 * single PostgreSQL upsert, so concurrent callers on the same scope each get a distinct value. The
 * first call for a scope inserts a counter row starting at 1, and each later call adds one and
 * returns the new value.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melteria.Invoicing.Enums;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Guids;

namespace Melteria.Invoicing.Numbering;

public class InvoiceNumberGenerator : IInvoiceNumberGenerator, ITransientDependency
{
    private readonly IRepository<InvoiceCounterEntity, Guid> _counterRepository;
    private readonly IGuidGenerator _guidGenerator;

    public InvoiceNumberGenerator(IRepository<InvoiceCounterEntity, Guid> counterRepository, IGuidGenerator guidGenerator)
    {
        _counterRepository = counterRepository;
        _guidGenerator = guidGenerator;
    }

    /// <summary>
    /// Returns 1 for an unseen scope, otherwise the stored LastValue plus one, so a scope standing
    /// at 41 yields 42.
    /// </summary>
    public async Task<long> NextValueAsync(Guid? tenantId, Guid branchId, int fiscalYear, DocumentSeriesEnum series)
    {
        // Atomic per-scope allocation via PostgreSQL's INSERT ... ON CONFLICT ... RETURNING; the counter
        // unique index covers the (TenantId, BranchId, FiscalYear, Series) scope. Row locks serialize
        // concurrent saves on the same scope without any SELECT->UPDATE race.
        var dbContext = await _counterRepository.GetDbContextAsync();

        // The new Guid is used only if a row is inserted. A null tenant is sent as DBNull, and the
        // series is cast to match the smallint column. The result is aliased Value because EF Core
        // scalar SQL queries read a column by that name.
        var result = await dbContext.Database.SqlQueryRaw<long>(
                """
                INSERT INTO "InvoicingInvoiceCounters" ("Id", "TenantId", "BranchId", "FiscalYear", "Series", "LastValue")
                VALUES ({0}::uuid, {1}::uuid, {2}::uuid, {3}::int, {4}::smallint, 1)
                ON CONFLICT ("TenantId", "BranchId", "FiscalYear", "Series")
                DO UPDATE SET "LastValue" = "InvoicingInvoiceCounters"."LastValue" + 1
                RETURNING "LastValue" AS "Value";
                """,
                [
                    _guidGenerator.Create(),
                    (object?)tenantId ?? System.DBNull.Value,
                    branchId,
                    fiscalYear,
                    (short)series
                ])
            .ToListAsync();

        // The rows are listed before First is called because EF Core cannot compose a LINQ query
        // around an INSERT statement. RETURNING yields exactly one row.
        return result.First();
    }
}
