/*
 * Holds the fields needed to change an invoice's numbering, number and dates: both the numeric and
 * formatted number, and an optional due date.
 */
using System;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceModifyJson
    {
        public long Id { get; set; }
        public long NumberingId { get; set; }
        public string Prefix { get; set; }
        public long Number { get; set; }
        public string NumberFormatted { get; set; }
        public DateTime Date { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
