/*
 * One line of an invoice, kept in its own table and owned by the invoice.
 */
using System;

namespace Melteria.Invoicing.Invoices;

public class InvoiceLine
{
    public Guid Id { get; set; }
    public string? ServiceName { get; set; }
    public string? TaxCode { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal PatientAmount { get; set; }
    public decimal InsuranceAmount { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal LineNet { get; set; }
    public decimal AppliedVatRate { get; set; }
    public decimal VatAmount { get; set; }
}
