using System;

namespace Bralario.Models
{
    /// <summary>
    /// A rate variation as listed with its rate: the dated cost, value and mark-up, and what it
    /// applies to. Start and End are null for the open ends (19010101 and 99999999 as stored);
    /// StartAsInt and EndAsInt keep the stored yyyymmdd numbers. Markup is a fraction here, 0.1
    /// for 10 %.
    /// </summary>
    public class RateVariationSummary
    {
        public long Id { get; set; }
        public long RateId { get; set; }
        public long RateTypeId { get; set; }
        public long RateGroupId { get; set; }
        public decimal Cost { get; set; }
        public decimal Value { get; set; }
        public decimal Markup { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public int StartAsInt { get; set; }
        public int EndAsInt { get; set; }

        /// <summary>
        /// True for the variation that starts at the beginning of time.
        /// </summary>
        public bool IsFirst { get; set; }

        public long ContactId { get; set; }
        public string Contact { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }

        /// <summary>
        /// A standard variation applies to everyone: it names no contact, project or stage.
        /// </summary>
        public bool IsStandard
        {
            get { return ContactId == 0 && ProjectId == 0 && StageId == 0; }
        }
    }
}
