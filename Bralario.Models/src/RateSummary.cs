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
        public decimal Current { get; set; }
        public RateVariationSummary CurrentStandardVariation { get; set; }
        /// <summary>
        /// The value (or mark-up fraction) of the variation for the project asked about, and that
        /// variation; likewise for the stage.
        /// </summary>
        public decimal CurrentProject { get; set; }
        public RateVariationSummary CurrentProjectVariation { get; set; }
        public decimal CurrentStage { get; set; }
        public RateVariationSummary CurrentStageVariation { get; set; }
        public bool HasCost { get; set; }
        public long Id { get; set; }
        public bool IsMarkup { get; set; }
        public bool IsSyncToConnect { get; set; }
        public decimal Max { get; set; }
        public decimal Min { get; set; }
        public string Name { get; set; }
        public RateGroup RateGroup { get; set; }
        public string RateType { get; set; }
        public long RateTypeId { get; set; }
        public int VariationCount { get; set; }
        public List<RateVariationSummary> Variations { get; set; }
    }
}
