using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A rate as listed with its variations: the current standard variation, how many there are and
    /// the range of their values.
    /// </summary>
    public class RateSummary
    {
        public bool Active { get; set; }
        public int Current { get; set; }
        public RateVariationSummary CurrentStandardVariation { get; set; }
        public bool HasCost { get; set; }
        public long Id { get; set; }
        public bool IsMarkup { get; set; }
        public bool IsSyncToConnect { get; set; }
        public int Max { get; set; }
        public int Min { get; set; }
        public string Name { get; set; }
        public RateGroup RateGroup { get; set; }
        public string RateType { get; set; }
        public long RateTypeId { get; set; }
        public int VariationCount { get; set; }
        public List<RateVariationSummary> Variations { get; set; }
    }
}
