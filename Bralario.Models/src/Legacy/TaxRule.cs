using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A tax rule of the legacy account and the rounding it uses.
    /// </summary>
    public class TaxRule : BaseLegacyModel
    {
        public long RoundingCounter { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public int TaxLocationFromCounter { get; set; }
        public int TaxLocationToCounter { get; set; }
    }
}
