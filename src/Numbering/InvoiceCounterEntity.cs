/*
 * The last value handed out for one tenant, branch, fiscal year and series. A plain entity with no
 * audit columns, because InvoiceNumberGenerator inserts its rows with raw SQL.
 */
using System;
using Melteria.Invoicing.Enums;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Melteria.Invoicing.Numbering;

public class InvoiceCounterEntity : Entity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid BranchId { get; set; }
    public int FiscalYear { get; set; }
    public DocumentSeriesEnum Series { get; set; }
    public long LastValue { get; set; }
}
