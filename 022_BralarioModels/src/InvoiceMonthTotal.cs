using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class InvoiceMonthTotal
    {
        public decimal AdjustedAmountExTax { get; set; }
        public DateTime Date { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
    }
}
