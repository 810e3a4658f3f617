/*
 * Maps claim deduction postings to their own table, with string length limits, a two-decimal
 * amount, and a (TenantId, ClaimId) index for finding a claim's postings within a tenant.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Melteria.Invoicing.ClaimInvoices;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Melteria.Invoicing.Configurations;

internal class ClaimDeductionPostingEntityConfiguration : IEntityTypeConfiguration<ClaimDeductionPostingEntity>
{
    public void Configure(EntityTypeBuilder<ClaimDeductionPostingEntity> builder)
    {
        builder.ToTable(InvoicingDbProperties.DbTablePrefix + "ClaimDeductionPostings", schema: InvoicingDbProperties.DbSchema);

        builder.HasKey(x => x.Id);

        builder.Property(x => x.ClaimCode).HasMaxLength(64);
        builder.Property(x => x.ProviderName).HasMaxLength(256);
        builder.Property(x => x.Reason).HasMaxLength(1024);
        // JournalReference is the only column here forced to NOT NULL. Whether the other columns
        // allow null follows from their property types.
        builder.Property(x => x.JournalReference).IsRequired().HasMaxLength(128);
        builder.Property(x => x.ReversalJournalReference).HasMaxLength(128);
        builder.Property(x => x.CreditNoteNumber).HasMaxLength(64);
        // numeric(18,2) rounds extra decimals on write, so 12.345 is stored as 12.35.
        builder.Property(x => x.Amount).HasPrecision(18, 2);

        builder.HasIndex(x => new { x.TenantId, x.ClaimId });

        builder.ConfigureByConvention();
    }
}
