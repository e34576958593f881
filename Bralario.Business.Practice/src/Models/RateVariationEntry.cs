using System;

namespace Bralario.Models
{
    /// <summary>
    /// A new rate variation as entered: the rate, whose variation it is (contact, project, stage
    /// or rate group; 0 for none), the date it starts and its amounts.
    /// </summary>
    public class RateVariationEntry
    {
        public long RateId { get; set; }
        public long RateGroupId { get; set; }
        public long ContactId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public DateTime Date { get; set; }
        public double Value { get; set; }
        public double Cost { get; set; }
        public double OverheadCost { get; set; }
        public double Markup { get; set; }
    }
}
