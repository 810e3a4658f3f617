/*
 * A receipt for a payment, or the reversal of an earlier receipt.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Invoicing.Receipts;

public class ReceiptEntity : AuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid BranchId { get; set; }
    public string? BranchName { get; set; }
    public int FiscalYear { get; set; }
    /// <summary>
    /// Required in storage: inserting a receipt whose Number is null fails with DbUpdateException.
    /// </summary>
    public string Number { get; set; } = default!;
    public Guid? OrderId { get; set; }
    public string? OrderCode { get; set; }
    public Guid? ReservationId { get; set; }
    public string? ReservationCode { get; set; }
    public string? PatientName { get; set; }
    public string? CashierUserName { get; set; }
    public string? PaymentMethod { get; set; }
    public string? PaymentPurpose { get; set; }
    public string? PaymentInstrumentName { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Together with SourcePaymentId this allows only one receipt per payment, except that kind 4
    /// is left out of that unique index and may repeat a payment.
    /// </summary>
    public int SourceKind { get; set; }
    public Guid? SourcePaymentId { get; set; }
    /// <summary>
    /// Set on a reversal. At most one receipt may reverse a given receipt, and a second insert
    /// fails.
    /// </summary>
    public Guid? ReversesReceiptId { get; set; }
    public string? RefundReason { get; set; }
    public string? Comment { get; set; }
}
