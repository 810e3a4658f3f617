/*
 * Table prefix and schema shared by every table of the invoicing module.
 */
namespace Melteria.Invoicing;

public static class InvoicingDbProperties
{
    /// <summary>Put before each table name, so the counters live in InvoicingInvoiceCounters.</summary>
    public static string DbTablePrefix { get; set; } = "Invoicing";

    /// <summary>No schema of its own: the tables go to the database's default schema.</summary>
    public static string? DbSchema { get; set; } = null;
}
