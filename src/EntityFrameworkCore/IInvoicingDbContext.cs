/*
 * Declares the invoicing DbContext contract and the tables the module works with, so that code can
 * depend on this interface rather than on the concrete context.
 */
using Microsoft.EntityFrameworkCore;
using Melteria.Invoicing.Invoices;
using Melteria.Invoicing.Receipts;
using Melteria.Invoicing.CreditNotes;
using Melteria.Invoicing.ClaimInvoices;
using Melteria.Invoicing.Numbering;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Melteria.Invoicing.EntityFrameworkCore;

/// <summary>
/// ABP looks up the connection string named Invoicing for this context and uses the default
/// connection string when none is configured.
/// </summary>
[ConnectionStringName("Invoicing")]
public interface IInvoicingDbContext : IEfCoreDbContext
{
    DbSet<InvoiceEntity> Invoices { get; }
    DbSet<InvoiceCounterEntity> InvoiceCounters { get; }
    DbSet<CreditNoteEntity> CreditNotes { get; }
    DbSet<ReceiptEntity> Receipts { get; }
    DbSet<ClaimDeductionPostingEntity> ClaimDeductionPostings { get; }
}
