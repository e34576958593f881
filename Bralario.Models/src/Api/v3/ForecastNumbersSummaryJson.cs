/*
 * Holds one month's weighted forecast totals, split into internal, expenses and external, together
 * with a variance and a day count.
 */
using System;

namespace Bralario.Models.Api.v3
{
    public class ForecastNumbersSummaryJson
    {
        public DateTime Month { get; set; }
        public decimal WeightedTotal { get; set; }
        public decimal InternalWeightedTotal { get; set; }
        public decimal ExpensesWeightedTotal { get; set; }
        public decimal ExternalWeightedTotal { get; set; }
        public decimal Variance { get; set; }
        public int NumDays { get; set; }
    }
}
