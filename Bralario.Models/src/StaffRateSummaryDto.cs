/*
 * Bundles a rate with its staff summary rows and its variation summary. Items starts as an empty
 * list rather than null.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class StaffRateSummaryDto
    {
        public StaffRateSummaryDto()
        {
            Items = new List<StaffRateSummaryItem>();
        }

        public List<StaffRateSummaryItem> Items { get; set; }

        public RateVariationSummary RateVariationSummary { get; set; }

        public Rate Rate { get; set; }
    }
}
