/*
 * Carries one legacy tax rounding rule as plain get/set properties with no logic of its own, so
 * how the rounding fields apply is left to its callers.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A tax rounding rule of the legacy account.
    /// </summary>
    public class TaxRounding : BaseLegacyModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal RoundingUnit { get; set; }
        public decimal RoundingPrecision { get; set; }
        public bool RoundingBelow { get; set; }
        public bool RoundingAbove { get; set; }
        public bool Active { get; set; }
    }
}
