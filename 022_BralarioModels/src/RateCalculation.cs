using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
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
