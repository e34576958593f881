using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A new rate group as entered: its rates and how their values are adjusted.
    /// </summary>
    public class RateGroupEntry
    {
        public int AdjustmentMethod { get; set; }
        public string Description { get; set; }
        public decimal InitialPercent { get; set; }
        public List<long> RateIds { get; set; }
    }
}
