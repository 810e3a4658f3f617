/*
 * One line of a credit note, referring to the invoice line it credits.
 */
using System;

namespace Melteria.Invoicing.CreditNotes;

public class CreditNoteLine
{
    public Guid Id { get; set; }
    public Guid InvoiceLineId { get; set; }
    public string? ServiceName { get; set; }
    public string? TaxCode { get; set; }
    public decimal PatientAmount { get; set; }
    public decimal InsuranceAmount { get; set; }
    public decimal LineNet { get; set; }
    public decimal AppliedVatRate { get; set; }
    public decimal VatAmount { get; set; }
}
