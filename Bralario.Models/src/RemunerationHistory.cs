/*
 * Records one remuneration entry for a staff member over a date range, with its cost, overhead,
 * actual cost, target profit and charge figures, plus current and locked flags and audit fields.
 * The only derived value is Period, a display string built from the two effective dates. The
 * Remuneration navigation resolves through RemunerationId.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class RemunerationHistory : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }


        public long StaffId { get; set; }

        public long RelationId { get; set; }

        public long RemunerationId { get; set; }
        public long RemunerationTypeId { get; set; }
        public DateTime EffectiveDateFrom { get; set; }
        /// <summary>
        /// Null means the entry has no end date, and Period then shows only the start.
        /// </summary>
        public DateTime? EffectiveDateTo { get; set; }
        /// <summary>
        /// Formats each date as dd-MMM-yyyy using the current culture, so the month abbreviation
        /// follows that culture. With no end date the result is the start date alone; with an end
        /// date it is the start, then " - ", then the end. Time-of-day parts are dropped through
        /// .Date before formatting.
        /// </summary>
        public string Period
        {
            get { return string.Format("{0}{1}", EffectiveDateFrom.Date.ToString("dd-MMM-yyyy"), (EffectiveDateTo == null ? "" : string.Format(" - {0}", ((DateTime)EffectiveDateTo).Date.ToString("dd-MMM-yyyy")))); }
        }

        public double CostPerHour { get; set; }
        public double OverheadRate { get; set; }
        public double ActualCost { get; set; }

        public double TargetProfit { get; set; }
        public double Charge { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsLocked { get; set; }


        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual Remuneration Remuneration { get; set; }
    }
}
