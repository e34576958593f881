using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The tax worked out for an amount under a tax rule: the amount excluding and including tax
    /// and the tax itself.
    /// </summary>
    public class TaxCalculation
    {
        public string TaxRule { get; set; }
        public long TaxRuleID { get; set; }
        public decimal ValueExTax { get; set; }
        public decimal ValueIncTax { get; set; }
        public decimal ValueTax { get; set; }
    }
}
