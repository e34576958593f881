/*
 * Holds one legacy tax rate: a code and description, a numeric Method, the rate with its min, max
 * and value, an optional From to To validity window, and an Active flag.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A tax rate of the legacy account.
    /// </summary>
    public class TaxRate : BaseLegacyModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public int Method { get; set; }
        public decimal Rate { get; set; }
        public decimal Min { get; set; }
        public decimal Max { get; set; }
        public decimal Value { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public bool Active { get; set; }
    }
}
