using System;

namespace Bralario.Models.Invoices
{
    /// <summary>
    /// A request to raise a document against an invoice: InvoiceType "C" a credit note, "W" a
    /// write-off, "R" the reversal of its write-offs. The number (InvoiceNumber, or NumberingId and
    /// Number to assign one), date and comment are those of the new document.
    /// </summary>
    public class CreditInvoice
    {
        public long Id { get; set; }
        public long ParentInvoiceId { get; set; }
        public string InvoiceType { get; set; }
        public string InvoiceNumber { get; set; }
        public long NumberingId { get; set; }
        public long Number { get; set; }
        public string Prefix { get; set; }
        public string NumberFormatted { get; set; }
        public DateTime Date { get; set; }
        public string Comment { get; set; }
    }
}
