using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Models.Common;

namespace Bralario.Models.Invoices
{
    /// <summary>
    /// Invoice amount totals; InvoiceTotalIncTax and OwingTotalIncTax may describe a different
    /// invoice than the ex, tax and inc totals.
    /// </summary>
    public class InvoiceTotals
    {
        public decimal InvoiceTotalIncTax { get; set; }

        public decimal OwingTotalIncTax { get; set; }

        public decimal TotalExTax { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalIncTax { get; set; }
    }
}
