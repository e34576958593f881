using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy rate (charge-out or cost rate) with its charge, cost and markup.
    /// </summary>
    public class Rate : BaseLegacyModel
    {
        public long Sort { get; set; }
        public long RateTypeID { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public long Color { get; set; }
        public decimal Cost { get; set; }
        public decimal OHCost { get; set; }
        public decimal Charge { get; set; }
        public decimal Markup { get; set; }
    }
}
