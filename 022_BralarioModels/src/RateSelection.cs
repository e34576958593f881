using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class RateSelection
    {
        public bool IsTravel { get; set; }
        public decimal Markup { get; set; }
        public string Rate { get; set; }
        public long RateId { get; set; }
        public long RateVariationId { get; set; }
        public long TypeId { get; set; }
        public string TypeName { get; set; }
        public decimal Value { get; set; }
    }
}
