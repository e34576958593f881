using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The invoiced and adjusted totals of one month, for the monthly invoice totals panel.
    /// </summary>
    public class InvoiceMonthTotal
    {
        public decimal AdjustedAmountExTax { get; set; }
        public DateTime Date { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
    }
}
