using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The charge worked out for a number of units at a rate: value per unit, total value and cost.
    /// </summary>
    public class RateCalculation
    {
        public decimal Cost { get; set; }
        public RateSelection Rate { get; set; }
        public decimal UnitValue { get; set; }
        public decimal Units { get; set; }
        public decimal Value { get; set; }
    }
}
