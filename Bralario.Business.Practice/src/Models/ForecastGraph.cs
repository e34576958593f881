/*
 * One monthly point of forecast revenue and practice cost, with a month label and its date.
 */
using System;
using System.Diagnostics;

namespace Bralario.Business.Practice.Models
{
    [DebuggerDisplay("{Month}, Revenue: {Revenue}")]
    public class ForecastGraph
    {
        public string Month { get; set; }
        public DateTime RevenueDate { get; set; }
        public decimal Revenue { get; set; }
        public decimal PracticeCost { get; set; }
    }
}
