/*
 * A credit note against an invoice, with its lines.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Invoicing.CreditNotes;

/// <summary>
/// An aggregate root that owns its Lines. Through IMultiTenant, ABP filters it by TenantId, where
/// null is the host.
/// </summary>
public class CreditNoteEntity : AuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    /// <summary>
    /// The credited invoice is referenced only by its Id and a copy of its number.
    /// </summary>
    public Guid OriginalInvoiceId { get; set; }
    public string? OriginalInvoiceNumber { get; set; }
    public Guid HeaderBranchId { get; set; }
    public string? HeaderBranchName { get; set; }
    public int FiscalYear { get; set; }
    public string? Number { get; set; }
    public string? Reason { get; set; }
    public Guid? OrderId { get; set; }
    public string? OrderCode { get; set; }
    public string? PatientName { get; set; }
    public string? PayerType { get; set; }
    public string? InsuranceCompanyName { get; set; }
    public decimal SubTotal { get; set; }
    public decimal TotalVat { get; set; }
    public decimal GrandTotal { get; set; }
    public decimal PatientTotal { get; set; }
    public decimal InsuranceTotal { get; set; }
    /// <summary>
    /// Starts as an empty list, so object initialisers can add lines. Line VAT rates come back
    /// rounded to four decimals, so 0.12345 is read as 0.1235.
    /// </summary>
    public List<CreditNoteLine> Lines { get; set; } = new();
}
