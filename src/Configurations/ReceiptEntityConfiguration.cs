/*
 * Maps the receipt entity to its table: column lengths, money precision, filtered unique indexes
 * and plain lookup indexes. EF Core runs Configure while it builds the model, so changes here
 * reach the database only through a migration.
 */
using Melteria.Invoicing.Receipts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Melteria.Invoicing.Configurations;

internal class ReceiptEntityConfiguration : IEntityTypeConfiguration<ReceiptEntity>
{
    public void Configure(EntityTypeBuilder<ReceiptEntity> builder)
    {
        builder.ToTable(InvoicingDbProperties.DbTablePrefix + "Receipts", InvoicingDbProperties.DbSchema);

        builder.HasKey(x => x.Id);

        // On PostgreSQL these limits become varchar lengths, so a longer value makes the insert
        // fail rather than being cut. Number is the only text column here marked required.
        builder.Property(x => x.Number).HasMaxLength(64).IsRequired();
        builder.Property(x => x.OrderCode).HasMaxLength(64);
        builder.Property(x => x.ReservationCode).HasMaxLength(64);
        builder.Property(x => x.PatientName).HasMaxLength(256);
        builder.Property(x => x.BranchName).HasMaxLength(256);
        builder.Property(x => x.CashierUserName).HasMaxLength(256);
        builder.Property(x => x.PaymentMethod).HasMaxLength(64);
        builder.Property(x => x.PaymentPurpose).HasMaxLength(64);
        builder.Property(x => x.PaymentInstrumentName).HasMaxLength(256);
        builder.Property(x => x.RefundReason).HasMaxLength(512);
        builder.Property(x => x.Comment).HasMaxLength(1024);

        // numeric(18,2) keeps two decimals, so the database rounds a value such as 12.345 to 12.35
        // when it is stored.
        builder.Property(x => x.Amount).HasPrecision(18, 2);

        // At most one receipt per source payment (source kind 4 excluded).
        builder.HasIndex(x => new { x.SourceKind, x.SourcePaymentId }).IsUnique()
               .HasFilter("\"SourceKind\" <> 4");

        // At most one reversal per original receipt.
        builder.HasIndex(x => x.ReversesReceiptId).IsUnique().HasFilter("\"ReversesReceiptId\" IS NOT NULL");

        builder.HasIndex(x => new { x.TenantId, x.OrderId });
        builder.HasIndex(x => new { x.TenantId, x.ReservationId });
        builder.HasIndex(x => new { x.TenantId, x.Number });
        builder.HasIndex(x => new { x.BranchId, x.FiscalYear, x.Number });

        // ABP configures the members inherited from its base classes by convention, such as tenant
        // and audit columns.
        builder.ConfigureByConvention();
    }
}
