/*
 * Entity Framework context bound to the Invoicing connection string, exposing invoices, counters,
 * credit notes, receipts and claim deduction postings. Its table mapping comes from
 * ConfigureInvoicing, which runs after ABP's base model setup.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;
using Melteria.Invoicing.Invoices;
using Melteria.Invoicing.Numbering;

namespace Melteria.Invoicing.EntityFrameworkCore;

[ConnectionStringName("Invoicing")]
public class InvoicingDbContext : AbpDbContext<InvoicingDbContext>, IInvoicingDbContext
{
    public DbSet<InvoiceEntity> Invoices { get; set; } = default!;
    public DbSet<InvoiceCounterEntity> InvoiceCounters { get; set; } = default!;
    public DbSet<CreditNotes.CreditNoteEntity> CreditNotes { get; set; } = default!;
    public DbSet<Receipts.ReceiptEntity> Receipts { get; set; } = default!;
    public DbSet<ClaimInvoices.ClaimDeductionPostingEntity> ClaimDeductionPostings { get; set; } = default!;

    public InvoicingDbContext(DbContextOptions<InvoicingDbContext> options) : base(options) { }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Runs first so that ABP's own model configuration is in place before the module's entity
        // configurations are applied.
        base.OnModelCreating(builder);
        builder.ConfigureInvoicing();
    }
}
