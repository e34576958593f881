/*
 * Bundles inputs for adjusting an elastic child after its parent's dates change: parent dates,
 * days moved at each end, durations, mode flags and a percent change.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Business.Practice.Models
{
    public class ElasticRequest
    {
        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public string ElasticChildType { get; set; }

        public DateTime ParentStartDate { get; set; }

        public DateTime ParentEndDate { get; set; }

        /// <summary>
        /// Nullable, so a request can omit the parent's original or default dates.
        /// </summary>
        public DateTime? ParentOriginalOrDefaultStartDate { get; set; }

        public DateTime? ParentOriginalOrDefaultEndDate { get; set; }

        public int StartDaysMoved { get; set; }

        public int EndDaysMoved { get; set; }

        public int OriginalDuration { get; set; }

        public int NewDuration { get; set; }

        public bool SameDuration { get; set; }

        public bool DeliveryMode { get; set; }

        public bool DisableElasticChild { get; set; }

        public decimal PercentChanged { get; set; }

        /// <summary>
        /// True unless EqualsTolerance treats PercentChanged as equal to zero within 0.01, so a
        /// value inside that band counts as unchanged.
        /// </summary>
        public bool ParentPercentChanged
        {
            get
            {
                return !PercentChanged.EqualsTolerance(0, 0.01m);
            }
        }
    }
}
