/*
 * Builds the invoicing model by marking the line types as owned, then applying every
 * IEntityTypeConfiguration found in the context's assembly.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Melteria.Invoicing.CreditNotes;
using Melteria.Invoicing.Invoices;

namespace Melteria.Invoicing.EntityFrameworkCore;

public static class InvoicingDbContextModelCreatingExtensions
{
    public static void ConfigureInvoicing(this ModelBuilder builder)
    {
        // Throws ArgumentNullException on a null builder.
        Check.NotNull(builder, nameof(builder));

        // Owned line collections.
        builder.Owned<InvoiceLine>();
        builder.Owned<CreditNoteLine>();

        builder.ApplyConfigurationsFromAssembly(typeof(InvoicingDbContext).Assembly);
    }
}
