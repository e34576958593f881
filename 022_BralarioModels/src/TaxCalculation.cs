using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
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
