/*
 * Carries one week of allocation data to the planning screens as a flat object that the static
 * ConvertToJson builds from ResourcingEstimateWeeklyData. The conversion copies values across
 * unchanged, with no rounding, validation or derived fields. Any capacity comparison between
 * Hours, StaffHours, MaxStaffHoursForWeek and MaxHoursWarningMultiplier is left to the reader of
 * these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// One week of a resourcing allocation as the planning screens receive it: the hours planned
    /// for the week against the staff member's capacity. A week is identified by Year and WeekNo
    /// together; SplitId tells apart the parts of a split allocation.
    /// </summary>
    public class ResourcingEstimateWeeklyDataJson
    {
        public int WeekNo { get; set; }
        public int Year { get; set; }
        public decimal Hours { get; set; }
        public decimal StaffHours { get; set; }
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
        /// The conversion assigns this list by reference, so it is the same list object as on the
        /// source week, and a change to one shows in the other.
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

        /// <summary>
        /// Builds one JSON object per input week and keeps the input order. All 24 properties are
        /// copied one to one by name, so a property added to either class must also be added here,
        /// or it stays at its default.
        /// </summary>
        public static List<ResourcingEstimateWeeklyDataJson> ConvertToJson(IEnumerable<ResourcingEstimateWeeklyData> weeks)
        {
            // ToList runs the projection at once and returns an independent list, so later
            // reassignments on the source objects do not reach the result. An empty input gives an
            // empty list, and a null input makes the LINQ Select throw.
            return weeks.Select(w => new ResourcingEstimateWeeklyDataJson
            {
                WeekNo = w.WeekNo,
                Year = w.Year,
                Hours = w.Hours,
                StaffHours = w.StaffHours,
                MaxStaffHoursForWeek = w.MaxStaffHoursForWeek,
                MaxStaffDaysForWeek = w.MaxStaffDaysForWeek,
                StandardHoursPerWeek = w.StandardHoursPerWeek,
                MaxHoursWarningMultiplier = w.MaxHoursWarningMultiplier,
                StartDate = w.StartDate,
                EndDate = w.EndDate,
                DetailCount = w.DetailCount,
                StageResourcingSummaryId = w.StageResourcingSummaryId,
                ResourcingEstimateId = w.ResourcingEstimateId,
                RateId = w.RateId,
                StaffId = w.StaffId,
                ResourceEstimateIds = w.ResourceEstimateIds,
                IsEmpty = w.IsEmpty,
                Percent = w.Percent,
                StaffPercent = w.StaffPercent,
                SplitId = w.SplitId,
                IsSplit = w.IsSplit,
                StageStartDate = w.StageStartDate,
                StageEndDate = w.StageEndDate,
                CanEdit = w.CanEdit
            }).ToList();
        }
    }
}
