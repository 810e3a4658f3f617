/*
 * A deduction posted against a claim, with the journal entries that record it and its reversal.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Invoicing.ClaimInvoices;

public class ClaimDeductionPostingEntity : AuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid? ClaimId { get; set; }
    public string? ClaimCode { get; set; }
    public string? ProviderName { get; set; }
    public string? Reason { get; set; }
    public decimal Amount { get; set; }
    public string JournalReference { get; set; } = default!;
    public string? ReversalJournalReference { get; set; }
    public string? CreditNoteNumber { get; set; }
}
