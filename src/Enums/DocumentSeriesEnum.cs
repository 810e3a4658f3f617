/*
 * The numbered document series; each has counters of its own. Stored as smallint.
 */
namespace Melteria.Invoicing.Enums;

public enum DocumentSeriesEnum : short
{
    Invoice = 1,
    CreditNote = 2,
    Receipt = 3
}
