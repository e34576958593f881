using System;
using Bralario.Infrastructure;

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
        public RateVariationSummary()
        {
        }

        /// <summary>
        /// The summary of a stored variation of a rate of the given type. The standard variation
        /// (the one that applies to everyone on the same date) and the organisation's financial
        /// controls are what the listing compares against; the summary itself keeps the
        /// variation's own figures.
        /// </summary>
        public RateVariationSummary(RateVariation variation, RateVariation standardVariation, RateType rateType, FinancialControl financialControls)
        {
            Id = variation.Id;
            RateId = variation.RateId;
            RateTypeId = rateType != null ? rateType.Id : (variation.Rate != null ? variation.Rate.TypeId : 0);
            RateGroupId = variation.RateGroupId;
            Cost = variation.Cost;
            Value = variation.Value;
            Markup = variation.Markup == 0 ? 0 : variation.Markup / 100m;
            StartAsInt = variation.Start;
            EndAsInt = variation.End;
            Start = variation.Start == OpenStart ? (DateTime?)null : variation.Start.IntToDate();
            End = variation.End == OpenEnd ? (DateTime?)null : variation.End.IntToDate();
            IsFirst = variation.Start == OpenStart;
            IsActive = variation.IsActive;
            ContactId = variation.ContactId;
            ProjectId = variation.ProjectId;
            StageId = variation.StageId;
        }

        private const int OpenStart = 19010101;
        private const int OpenEnd = 99999999;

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
        public bool IsActive { get; set; }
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
