/*
 * Plain record of one invoice's date, ex-tax amount, project and type, with no attributes or
 * behaviour.
 */
using System;

namespace Bralario.Models
{
    public class InvoiceEntryRevenueLast12Months
    {
        public long InvoiceId { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountExTax { get; set; }
        public long ProjectId { get; set; }
        public string InvoiceType { get; set; }
    }
}
