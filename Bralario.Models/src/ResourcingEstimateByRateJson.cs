/*
 * View shapes for resourcing estimates. ResourcingEstimateByRate is one estimate line joined with
 * rate and staff display details. ResourcingEstimateWeeklyData is one week of hours for an
 * estimate, staff member or split, with the limits that apply to that week. ResourceWeek names a
 * week by year, number and date range.
 */
namespace Bralario.Models
{
    using System;
    using System.Collections.Generic;

    public class ResourcingEstimateByRate
    {
        public long ResourcingEstimateLineId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long RateId { get; set; }
        public string RateName { get; set; }
        public decimal Percent { get; set; }
        public decimal Hours { get; set; }
        public bool IsCustom { get; set; }
        public decimal RateValue { get; set; }
        public long? StaffId { get; set; }
        public string StaffImageUrl { get; set; }
        public string StaffName { get; set; }

        public string StaffEmail { get; set; }
        public decimal? StaffPercent { get; set; }

        /// <summary>
        /// IsOverAllocated and MaxHoursPerDay are stored values; nothing in the type computes them
        /// from Hours or TotalStageStaffHours.
        /// </summary>
        public bool IsOverAllocated { get; set; }

        public decimal TotalStageStaffHours { get; set; }
        public long StageResourcingSummaryId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public decimal MaxHoursPerDay { get; set; }
    }

    public class ResourcingEstimateWeeklyData
    {
        /// <summary>
        /// Only ResourceEstimateIds is created here, so it starts empty and can be added to
        /// directly.
        /// </summary>
        public ResourcingEstimateWeeklyData()
        {
            ResourceEstimateIds = new List<long>();
        }

        public int WeekNo { get; set; }

        public int Year { get; set; }
        public decimal Hours { get; set; }
        public decimal StaffHours { get; set; }
        /// <summary>
        /// Limits are carried per week rather than shared, so two weeks in one list can hold
        /// different maxima.
        /// </summary>
        public decimal MaxStaffHoursForWeek { get; set; }
        public int MaxStaffDaysForWeek { get; set; }
        public decimal StandardHoursPerWeek { get; set; }
        public decimal MaxHoursWarningMultiplier { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int DetailCount { get; set; }
        public long StageResourcingSummaryId { get; set; }
        public long ResourcingEstimateId { get; set; }
        public long RateId { get; set; }

        public long StaffId { get; set; }

        /// <summary>
        /// ResourceEstimateIds can hold several estimate ids while ResourcingEstimateId holds one,
        /// so a week can stand for a group of estimates as well as a single one.
        /// </summary>
        public IList<long> ResourceEstimateIds { get; set; }

        public bool IsEmpty { get; set; }
        public decimal Percent { get; set; }

        public decimal StaffPercent { get; set; }

        public int SplitId { get; set; }

        public bool IsSplit { get; set; }

        public DateTime StageStartDate { get; set; }
        public DateTime StageEndDate { get; set; }
        public bool CanEdit { get; set; }
    }

    public class ResourceWeek
    {
        public int Year { get; set; }
        public int WeekNo { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
