/*
 * An invoice header with its lines.
 */
using System;
using System.Collections.Generic;
using Melteria.Invoicing.Enums;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Invoicing.Invoices;

/// <summary>
/// An aggregate root that owns its Lines, which are stored with it and loaded back together with
/// it.
/// </summary>
public class InvoiceEntity : AuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid HeaderBranchId { get; set; }
    public string? HeaderBranchName { get; set; }
    public int FiscalYear { get; set; }
    public string? Number { get; set; }
    /// <summary>
    /// Tells invoices made in this module apart from ones brought in from outside.
    /// </summary>
    public InvoiceOriginEnum Origin { get; set; }
    public Guid? OrderId { get; set; }
    public string? OrderCode { get; set; }
    public Guid? ClaimId { get; set; }
    public string? PatientName { get; set; }
    public string? PayerType { get; set; }
    public string? InsuranceCompanyName { get; set; }
    public string? CancellationReason { get; set; }
    /// <summary>
    /// The money amounts here and on the lines come back with two decimals, so 12.345 is read as
    /// 12.35.
    /// </summary>
    public decimal SubTotal { get; set; }
    public decimal TotalDiscount { get; set; }
    public decimal TotalVat { get; set; }
    public decimal GrandTotal { get; set; }
    public decimal PatientTotal { get; set; }
    public decimal InsuranceTotal { get; set; }
    /// <summary>
    /// Starts as an empty list, so object initialisers can add lines directly.
    /// </summary>
    public List<InvoiceLine> Lines { get; set; } = new();
}
