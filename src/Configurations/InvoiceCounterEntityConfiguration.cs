/*
 * Maps the counter table, which holds the last value handed out for each tenant, branch, fiscal
 * year and series.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Melteria.Invoicing.Enums;
using Melteria.Invoicing.Numbering;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Melteria.Invoicing.Configurations;

internal class InvoiceCounterEntityConfiguration : IEntityTypeConfiguration<InvoiceCounterEntity>
{
    public void Configure(EntityTypeBuilder<InvoiceCounterEntity> builder)
    {
        // InvoiceNumberGenerator names this table in raw SQL, so any change to the prefix, schema
        // or name here must be matched there.
        builder.ToTable(InvoicingDbProperties.DbTablePrefix + "InvoiceCounters", schema: InvoicingDbProperties.DbSchema);

        builder.HasKey(x => x.Id);

        builder.Property(x => x.BranchId).IsRequired();
        builder.Property(x => x.FiscalYear).IsRequired();
        // The database default applies to inserts that leave Series out. The generator's upsert
        // always supplies a Series value.
        builder.Property(x => x.Series).IsRequired().HasDefaultValue(DocumentSeriesEnum.Invoice);
        builder.Property(x => x.LastValue).IsRequired();

        // The atomic-allocation conflict target used by InvoiceNumberGenerator's INSERT ... ON CONFLICT.
        // NULLS NOT DISTINCT (PostgreSQL 15+) lets the host's null TenantId conflict too.
        builder.HasIndex(x => new { x.TenantId, x.BranchId, x.FiscalYear, x.Series }).IsUnique().AreNullsDistinct(false);

        builder.ConfigureByConvention();
    }
}
