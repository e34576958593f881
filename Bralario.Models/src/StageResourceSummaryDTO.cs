/*
 * Carries a stage's resourcing summary and implements IResourcingSummary. It holds project, stage,
 * staff and rate details, allocated hours, utilisation, an over-allocation flag, dates and two
 * lists of estimate data. The constructor creates both lists empty, so they are non-null on a new
 * instance. StaffId, StartDate and EndDate are nullable and can stay null.
 */
using System;
using System.Collections.Generic;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    public class StageResourceSummaryDTO : IResourcingSummary
    {
        public StageResourceSummaryDTO()
        {
            ResourceEstimateWeeklyData = new List<ResourcingEstimateWeeklyData>();
            ResourcingEstimates = new List<ResourcingEstimateByRate>();
        }

        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public long StageId { get; set; }

        public long? StaffId { get; set; }

        public string StaffEmail { get; set; }

        public string StaffName { get; set; }

        public long RateId { get; set; }

        public string RateName { get; set; }

        public decimal RateValue { get; set; }

        public decimal AllocatedHours { get; set; }

        public decimal PercentUtilisation { get; set; }

        public int DetailsCount { get; set; }

        public bool IsOverAllocated { get; set; }

        /// <summary>
        /// Stored apart from AllocatedHours; nothing here derives one from the other.
        /// </summary>
        public decimal TotalStageStaffHours { get; set; }

        public bool PlanningMode { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public List<ResourcingEstimateByRate> ResourcingEstimates { get; set; }

        public List<ResourcingEstimateWeeklyData> ResourceEstimateWeeklyData { get; set; }
    }
}
