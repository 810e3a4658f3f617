/*
 * Where an invoice was made: in this module, or brought in from outside.
 */
namespace Melteria.Invoicing.Enums;

public enum InvoiceOriginEnum
{
    Internal = 0,
    External = 1
}
