/*
 * Maps invoices and their owned lines into a header table and a line table. Headers get text
 * limits, two-decimal money columns, a column default origin of Internal, and indexes for lookup
 * by order, by claim, and by branch, fiscal year and number. Lines live in their own table, keyed
 * by their own Id and linked back through a shadow InvoiceId column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Melteria.Invoicing.Enums;
using Melteria.Invoicing.Invoices;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Melteria.Invoicing.Configurations;

internal class InvoiceEntityConfiguration : IEntityTypeConfiguration<InvoiceEntity>
{
    public void Configure(EntityTypeBuilder<InvoiceEntity> builder)
    {
        builder.ToTable(InvoicingDbProperties.DbTablePrefix + "Invoices", schema: InvoicingDbProperties.DbSchema);

        builder.HasKey(x => x.Id);

        builder.Property(x => x.OrderCode).HasMaxLength(64);
        builder.Property(x => x.HeaderBranchName).HasMaxLength(256);
        builder.Property(x => x.PatientName).HasMaxLength(256);
        builder.Property(x => x.PayerType).HasMaxLength(64);
        builder.Property(x => x.InsuranceCompanyName).HasMaxLength(256);

        builder.Property(x => x.Number).HasMaxLength(64);
        builder.Property(x => x.CancellationReason).HasMaxLength(512);

        // Rows inserted without an Origin value get Internal from the column default.
        builder.Property(x => x.Origin).HasDefaultValue(InvoiceOriginEnum.Internal);

        builder.Property(x => x.SubTotal).HasPrecision(18, 2);
        builder.Property(x => x.TotalDiscount).HasPrecision(18, 2);
        builder.Property(x => x.TotalVat).HasPrecision(18, 2);
        builder.Property(x => x.GrandTotal).HasPrecision(18, 2);
        builder.Property(x => x.PatientTotal).HasPrecision(18, 2);
        builder.Property(x => x.InsuranceTotal).HasPrecision(18, 2);

        builder.HasIndex(x => x.OrderId);
        builder.HasIndex(x => x.ClaimId);
        // The index is not declared unique, and queries on branch alone can also use it through
        // its leading HeaderBranchId column.
        builder.HasIndex(x => new { x.HeaderBranchId, x.FiscalYear, x.Number });

        builder.OwnsMany(x => x.Lines, lb =>
        {
            lb.ToTable(InvoicingDbProperties.DbTablePrefix + "InvoiceLines", schema: InvoicingDbProperties.DbSchema);
            // InvoiceId is a shadow foreign key with no CLR member, so it is named by string here
            // and in the index below.
            lb.WithOwner().HasForeignKey("InvoiceId");
            lb.HasKey(x => x.Id);

            lb.Property(x => x.ServiceName).HasMaxLength(256);
            lb.Property(x => x.TaxCode).HasMaxLength(64);
            lb.Property(x => x.UnitPrice).HasPrecision(18, 2);
            lb.Property(x => x.PatientAmount).HasPrecision(18, 2);
            lb.Property(x => x.InsuranceAmount).HasPrecision(18, 2);
            lb.Property(x => x.DiscountAmount).HasPrecision(18, 2);
            lb.Property(x => x.LineNet).HasPrecision(18, 2);
            // Rates use the same numeric(9,4) scale as credit note lines, so a rate copied between
            // the two keeps all four decimals.
            lb.Property(x => x.AppliedVatRate).HasPrecision(9, 4);
            lb.Property(x => x.VatAmount).HasPrecision(18, 2);

            lb.HasIndex("InvoiceId");
        });

        builder.ConfigureByConvention();
    }
}
