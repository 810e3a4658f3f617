/*
 * Maps credit notes and their owned lines into a header table and a line table. The header holds
 * branch, patient and payer text and two-decimal totals. Its indexes support lookup by original
 * invoice, by order, and by branch, fiscal year and number. Each line row links back through a
 * CreditNoteId column and is indexed by the invoice line it refers to.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Melteria.Invoicing.CreditNotes;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Melteria.Invoicing.Configurations;

internal class CreditNoteEntityConfiguration : IEntityTypeConfiguration<CreditNoteEntity>
{
    public void Configure(EntityTypeBuilder<CreditNoteEntity> builder)
    {
        builder.ToTable(InvoicingDbProperties.DbTablePrefix + "CreditNotes", schema: InvoicingDbProperties.DbSchema);

        builder.HasKey(x => x.Id);

        builder.Property(x => x.OriginalInvoiceNumber).HasMaxLength(64);
        builder.Property(x => x.OrderCode).HasMaxLength(64);
        builder.Property(x => x.HeaderBranchName).HasMaxLength(256);
        builder.Property(x => x.PatientName).HasMaxLength(256);
        builder.Property(x => x.PayerType).HasMaxLength(64);
        builder.Property(x => x.InsuranceCompanyName).HasMaxLength(256);

        builder.Property(x => x.Number).HasMaxLength(64);
        builder.Property(x => x.Reason).HasMaxLength(512);

        builder.Property(x => x.SubTotal).HasPrecision(18, 2);
        builder.Property(x => x.TotalVat).HasPrecision(18, 2);
        builder.Property(x => x.GrandTotal).HasPrecision(18, 2);
        builder.Property(x => x.PatientTotal).HasPrecision(18, 2);
        builder.Property(x => x.InsuranceTotal).HasPrecision(18, 2);

        builder.HasIndex(x => x.OriginalInvoiceId);
        builder.HasIndex(x => x.OrderId);
        // The index is not declared unique, and queries on branch alone can also use it through
        // its leading HeaderBranchId column.
        builder.HasIndex(x => new { x.HeaderBranchId, x.FiscalYear, x.Number });

        builder.OwnsMany(x => x.Lines, lb =>
        {
            lb.ToTable(InvoicingDbProperties.DbTablePrefix + "CreditNoteLines", schema: InvoicingDbProperties.DbSchema);
            // CreditNoteId is a shadow property with no CLR member, which is why it and its index
            // are named by string.
            lb.WithOwner().HasForeignKey("CreditNoteId");
            lb.HasKey(x => x.Id);

            lb.Property(x => x.ServiceName).HasMaxLength(256);
            lb.Property(x => x.TaxCode).HasMaxLength(64);
            lb.Property(x => x.PatientAmount).HasPrecision(18, 2);
            lb.Property(x => x.InsuranceAmount).HasPrecision(18, 2);
            lb.Property(x => x.LineNet).HasPrecision(18, 2);
            // Four decimal places keep rates such as 0.1500 or 15.0000 exact, with up to five
            // integer digits.
            lb.Property(x => x.AppliedVatRate).HasPrecision(9, 4);
            lb.Property(x => x.VatAmount).HasPrecision(18, 2);

            lb.HasIndex("CreditNoteId");
            lb.HasIndex(x => x.InvoiceLineId);
        });

        builder.ConfigureByConvention();
    }
}
