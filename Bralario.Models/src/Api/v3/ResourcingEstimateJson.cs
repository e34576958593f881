/*
 * Converts resourcing estimate lines between the stored form, where percentages are fractions (1 =
 * 100%), and the API form, where they are whole-number percentages. ConvertToJson turns one stored
 * estimate into lines of at most about 100% each, sharing the stored hours in proportion.
 * Staff-assigned or zero-percent estimates get a single line instead. ConvertToObj maps an edited
 * line back to a stored estimate, and UpdatesDetected compares the two using the same unit
 * conversion. ConvertEmptyToJson builds lines flagged IsEmpty from plain values.
 */
using Newtonsoft.Json;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v3
{
    public class ResourcingEstimateJson : BaseForecastJson
    {
        private const int ThumbnailSize = 80;

        /// <summary>
        /// Starts SplitLineHours as an empty list rather than null.
        /// </summary>
        public ResourcingEstimateJson()
        {
            this.SplitLineHours = new List<decimal>();
        }

        public long Id { get; set; }

        public long ProjectId { get; set; }

        public long StageId { get; set; }

        /// <summary>
        /// 1-based position of this line among the lines one estimate is split into; ConvertToJson
        /// counts up from 1.
        /// </summary>
        public int SplitId { get; set; }

        /// <summary>
        /// In rate mode, every line of an estimate whose source fraction exceeds 1.05 carries true;
        /// staff-mode lines always carry false.
        /// </summary>
        public bool IsSplit { get; set; }

        /// <summary>
        /// ConvertToJson sets the group size only on the first line and leaves it 0 on the rest, so
        /// readers must take it from the line with SplitId 1.
        /// </summary>
        public int SplitCount { get; set; }

        public long RateId { get; set; }

        public string RateNameAbbreviation { get; set; }

        /// <summary>
        /// Whole-number percentage, e.g. 50 for half a line; ConvertToObj and UpdatesDetected
        /// divide it by 100 to get the stored fraction.
        /// </summary>
        public decimal Percent { get; set; }

        /// <summary>
        /// In rate mode this is the line's share of the stored hours; in staff mode it is the
        /// stored hours unchanged.
        /// </summary>
        public decimal Hours { get; set; }

        public bool IsCustom { get; set; }

        /// <summary>
        /// Rate-mode lines from ConvertToJson leave this null, and ConvertToObj and UpdatesDetected
        /// take null here to mean StaffPercent is null.
        /// </summary>
        public long? StaffId { get; set; }

        public string StaffImageUrl { get; set; }

        public string StaffName { get; set; }

        public string StaffEmail { get; set; }

        /// <summary>
        /// Equals Hours in rate mode; in staff mode it is Hours × percent / staff percent, where
        /// both come from StaffPercent, so it normally gives Hours back.
        /// </summary>
        public decimal TotalHours { get; set; }

        public decimal TotalStageStaffHours { get; set; }

        public bool IsOverAllocated { get; set; }

        public decimal RateValue { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Integer form of StartDate from DateToInt; ConvertToObj and UpdatesDetected read it with
        /// .Value, so incoming lines need it set.
        /// </summary>
        public int? StartDateAsInt { get; set; }

        public int? EndDateAsInt { get; set; }

        public DateTime? MaxStartDate { get; set; }

        public DateTime? MaxEndDate { get; set; }

        public bool IsEmpty { get; set; }

        public long StageResourcingSummaryId { get; set; }

        /// <summary>
        /// Business days between the two dates via BusinessDaysUntil; ConvertToJson uses the
        /// current time for a missing date.
        /// </summary>
        public int WorkingDays { get; set; }

        public decimal MaxHoursPerDay { get; set; }

        public int OverutilisedThreshold { get; set; }

        // total percentage for all splits
        public decimal SplitTotalPercent { get; set; }

        // total hours for all splits
        public decimal SplitTotalHours { get; set; }

        public List<decimal> SplitLineHours { get; set; }

        /// <summary>
        /// ConvertEmptyToJson sets this when the line's end date is on or after the date it is
        /// given.
        /// </summary>
        public bool ShowEmpty { get; set; }

        public string NextUnavailabilityTooltip { get; set; }

        /// <summary>
        /// Function to convert resourceEstimate into json object
        /// </summary>
        /// <param name="resourceEstimate">Estimate from DB</param>
        /// <returns>Json object</returns>
        public static List<ResourcingEstimateJson> ConvertToJson(ResourcingEstimateByRate resourceEstimate, Bralario.Models.Configuration configuration)
        {
            // Every line made here comes from the one estimate, so they share its ids, dates and
            // rate and differ only in SplitId, Percent and hours.
            List<ResourcingEstimateJson> output = new List<ResourcingEstimateJson>();

            // Staff mode applies when both StaffId and StaffPercent are set: the staff fraction
            // drives the output and only one line is made. Otherwise the rate fraction is split.
            decimal percent = (resourceEstimate.StaffId != null && resourceEstimate.StaffPercent != null) ? resourceEstimate.StaffPercent.Value : resourceEstimate.Percent;
            decimal totalPercent = resourceEstimate.Percent;
            // Zero when StaffPercent is null; it is only divided by in staff mode, where
            // StaffPercent is set and equals the nonzero percent.
            var totalStaffPercent = resourceEstimate.StaffPercent.GetValueOrDefault();

            // Keeps the unreduced fraction for the 5% skip rule and SplitTotalPercent, because
            // percent is decremented in the loop.
            var totalPercentNotReduced = percent;

            //Percentage may be reduced to 0 why interger (e.g. 2 --> 1 = 50%) - add a split line with 0%
            if (percent == 0)
            {
                // A zero percentage still yields one line with zero hours, so the caller gets a
                // line rather than an empty list; RateValue is left at 0 here.
                output.Add(new ResourcingEstimateJson
                {
                    Id = resourceEstimate.ResourcingEstimateLineId,
                    ProjectId = resourceEstimate.ProjectId,
                    StageId = resourceEstimate.StageId,
                    RateId = resourceEstimate.RateId,
                    Percent = 0,
                    Hours = 0,
                    RateNameAbbreviation = resourceEstimate.RateName,
                    IsCustom = resourceEstimate.IsCustom,
                    StaffId = resourceEstimate.StaffId,
                    TotalHours = 0,
                    StaffName = resourceEstimate.StaffName,
                    StaffEmail = resourceEstimate.StaffEmail,
                    SplitId = 1,
                    SplitCount = 1,
                    IsOverAllocated = resourceEstimate.IsOverAllocated,
                    TotalStageStaffHours = resourceEstimate.TotalStageStaffHours,
                    StartDate = resourceEstimate.StartDate,
                    EndDate = resourceEstimate.EndDate,
                    StartDateAsInt = resourceEstimate.StartDate.DateToInt(),
                    EndDateAsInt = resourceEstimate.EndDate.DateToInt(),
                    StageResourcingSummaryId = resourceEstimate.StageResourcingSummaryId,
                    WorkingDays = (resourceEstimate.StartDate ?? DateTime.Now).BusinessDaysUntil(resourceEstimate.EndDate ?? DateTime.Now),
                    MaxHoursPerDay = resourceEstimate.MaxHoursPerDay,
                    OverutilisedThreshold = configuration.OverutilisedThreshold
                });
            }
            else
            {
                int splitId = 1;

                // Taken before any rescaling. 1.05 gives a 5% tolerance, so a line of up to 105%
                // is not treated as split: 1.5 is split, 1.04 is not.
                bool IsSplit = (percent > 1.05M);

                List<ResourcingEstimateJson> split = new List<ResourcingEstimateJson>();

                //For percentage over 100% (weirdly some old records still have this and must be handled through this algorithm - new resourcing line splits will never exceed 100% in a line)
                if (percent > 100)
                {
                    // Rescaled from the whole-number scale to a fraction, so a stored 250 yields
                    // 100%, 100% and 50% lines.
                    percent = percent / 100;
                    // The totals are rescaled together with percent so the hour ratios below keep
                    // the same proportions.
                    totalPercent = totalPercent / 100;
                    totalStaffPercent = totalStaffPercent / 100;
                    // Reset so the 5% rule and SplitTotalPercent see the rescaled value; 250
                    // becomes 2.5 and is reported as 250 again.
                    totalPercentNotReduced = percent;
                }

                // Each pass takes one full line (1.0) off percent, and the line made while percent
                // is at most 1.05 carries the remainder.
                while (percent > 0)
                {
                    //Overallocation of resource may produce split whose percenage is less than 5% - skip.
                    if (totalPercentNotReduced > 1 && percent < 0.05M)
                    {
                        // Example: 1.03 gives a 103% last line, leaves 0.03, and stops here
                        // instead of adding a 3% line. When the original fraction is 1 or less
                        // this never triggers.
                        break;
                    }

                    bool IsLastSplit = false;
                    // Once the remainder is within the 5% tolerance, this line takes percent
                    // itself rather than 100%.
                    if (percent <= 1.05M)
                    {
                        IsLastSplit = true;
                    }

                    // ==========
                    // STAFF MODE
                    // ==========
                    if (resourceEstimate.StaffId != null && resourceEstimate.StaffPercent != null)
                    {
                        // Staff mode never splits: one line carries the whole staff fraction and
                        // the loop exits at the break below.
                        IsSplit = false;
                        IsLastSplit = true;

                        // Percent is the staff fraction × 100 (0.6 → 60), while Hours and
                        // SplitTotalHours are the stored hours unchanged.
                        split.Add(new ResourcingEstimateJson
                        {
                            Id = resourceEstimate.ResourcingEstimateLineId,
                            ProjectId = resourceEstimate.ProjectId,
                            StageId = resourceEstimate.StageId,
                            RateId = resourceEstimate.RateId,
                            Percent = (IsLastSplit == false) ? 100 : percent * 100,
                            Hours = resourceEstimate.Hours,
                            RateNameAbbreviation = resourceEstimate.RateName,
                            IsCustom = resourceEstimate.IsCustom,
                            StaffId = resourceEstimate.StaffId,
                            StaffName = resourceEstimate.StaffName,
                            StaffEmail = resourceEstimate.StaffEmail,
                            TotalHours = (IsLastSplit == false) ? resourceEstimate.Hours * 1 / totalStaffPercent : resourceEstimate.Hours * percent / totalStaffPercent,
                            SplitId = splitId,
                            IsSplit = IsSplit,
                            IsOverAllocated = resourceEstimate.IsOverAllocated,
                            TotalStageStaffHours = resourceEstimate.TotalStageStaffHours,
                            RateValue = resourceEstimate.RateValue,
                            StartDate = resourceEstimate.StartDate,
                            EndDate = resourceEstimate.EndDate,
                            StartDateAsInt = resourceEstimate.StartDate.DateToInt(),
                            EndDateAsInt = resourceEstimate.EndDate.DateToInt(),
                            StageResourcingSummaryId = resourceEstimate.StageResourcingSummaryId,
                            WorkingDays = (resourceEstimate.StartDate ?? DateTime.Now).BusinessDaysUntil(resourceEstimate.EndDate ?? DateTime.Now),
                            MaxHoursPerDay = resourceEstimate.MaxHoursPerDay,
                            SplitTotalHours = resourceEstimate.Hours,
                            SplitTotalPercent = totalPercentNotReduced * 100,
                            OverutilisedThreshold = configuration.OverutilisedThreshold
                        });

                        // Leaves before percent and splitId advance, so a staff estimate always
                        // yields exactly one line with SplitId 1.
                        break;
                    }

                    // ==========
                    // RATE MODE
                    // ==========
                    split.Add(new ResourcingEstimateJson
                    {
                        Id = resourceEstimate.ResourcingEstimateLineId,
                        ProjectId = resourceEstimate.ProjectId,
                        StageId = resourceEstimate.StageId,
                        RateId = resourceEstimate.RateId,
                        Percent = (IsLastSplit == false) ? 100 : percent * 100,
                        Hours = (IsLastSplit == false) ? resourceEstimate.Hours * 1 / totalPercent : resourceEstimate.Hours * percent / totalPercent,
                        RateNameAbbreviation = resourceEstimate.RateName,
                        IsCustom = resourceEstimate.IsCustom,
                        TotalHours = (IsLastSplit == false) ? resourceEstimate.Hours * 1 / totalPercent : resourceEstimate.Hours * percent / totalPercent,
                        SplitId = splitId,
                        IsSplit = IsSplit,
                        IsOverAllocated = resourceEstimate.IsOverAllocated,
                        TotalStageStaffHours = resourceEstimate.TotalStageStaffHours,
                        RateValue = resourceEstimate.RateValue,
                        StartDate = resourceEstimate.StartDate,
                        EndDate = resourceEstimate.EndDate,
                        StartDateAsInt = resourceEstimate.StartDate.DateToInt(),
                        EndDateAsInt = resourceEstimate.EndDate.DateToInt(),
                        StageResourcingSummaryId = resourceEstimate.StageResourcingSummaryId,
                        WorkingDays = (resourceEstimate.StartDate ?? DateTime.Now).BusinessDaysUntil(resourceEstimate.EndDate ?? DateTime.Now),
                        MaxHoursPerDay = resourceEstimate.MaxHoursPerDay,
                        SplitTotalHours = resourceEstimate.Hours,
                        SplitTotalPercent = totalPercentNotReduced * 100,
                        OverutilisedThreshold = configuration.OverutilisedThreshold
                    });

                    // Rate-mode example with Percent 2.5 and Hours 250: the lines are 100%/100h,
                    // 100%/100h and 50%/50h (250 × 0.5 / 2.5) with SplitIds 1 to 3, totalling 250
                    // hours; percent then reaches -0.5 and the loop ends.
                    percent -= 1;
                    splitId++;
                }

                ResourcingEstimateJson firstSplit = split.FirstOrDefault();
                if (firstSplit != null)
                {
                    // The other lines keep SplitCount 0.
                    firstSplit.SplitCount = split.Count();
                }

                output.AddRange(split);
            }

            // All lines come from the same estimate, so every sort key ties and LINQ's stable sort
            // keeps the split order; the line carrying SplitCount stays first.
            return output.OrderByDescending(r => r.RateValue).ThenBy(r => r.RateNameAbbreviation).ThenByDescending(r => r.StaffId).ThenBy(r => r.StaffName).ThenBy(r => r.Id).ToList();
        }

        /// <summary>
        /// Object to convert Json to DB object
        /// </summary>
        /// <param name="resourceEstimateJson">Json object</param>
        /// <param name="organisationId">Organisation id</param>
        /// <returns>Db object</returns>
        public static ResourcingEstimate ConvertToObj(ResourcingEstimateJson resourceEstimateJson, long organisationId)
        {
            // Reverses ConvertToJson's scaling: Percent 50 becomes 0.5, and StaffPercent gets the
            // same fraction only when StaffId is set, otherwise null. StartDateAsInt and
            // EndDateAsInt must be set, because .Value on a null int? throws
            // InvalidOperationException; StartDate and EndDate on the line are not read.
            return new ResourcingEstimate
            {
                Id = resourceEstimateJson.Id,
                StageId = resourceEstimateJson.StageId,
                ProjectId = resourceEstimateJson.ProjectId,
                StartDate = resourceEstimateJson.StartDateAsInt.Value.IntToDate(),
                EndDate = resourceEstimateJson.EndDateAsInt.Value.IntToDate(),
                Hours = resourceEstimateJson.Hours,
                IsCustom = resourceEstimateJson.IsCustom,
                OrganisationId = organisationId,
                RateId = resourceEstimateJson.RateId,
                StaffId = resourceEstimateJson.StaffId,
                StaffPercent = (resourceEstimateJson.StaffId == null) ? null : (decimal?)(resourceEstimateJson.Percent / 100),
                Percent = resourceEstimateJson.Percent / 100,
                StageResourcingSummaryId = resourceEstimateJson.StageResourcingSummaryId
            };
        }

        /// <summary>
        /// Method to check whether estimate has changed.
        /// </summary>
        /// <param name="resourceEstimateJson">Modified estimate as json</param>
        /// <param name="estimate">Db resource estimate</param>
        /// <returns>Whether estimate has changed</returns>
        public static bool UpdatesDetected(ResourcingEstimateJson resourceEstimateJson, ResourcingEstimate estimate)
        {
            // Returns true when any compared field differs. The line's side is converted to stored
            // units the same way ConvertToObj does it, so 50 against a stored 0.5 counts as
            // unchanged. A null-to-null StaffPercent comparison is equal.
            return !(
                resourceEstimateJson.Id == estimate.Id &&
                resourceEstimateJson.StartDateAsInt.Value.IntToDate() == estimate.StartDate &&
                resourceEstimateJson.EndDateAsInt.Value.IntToDate() == estimate.EndDate &&
                resourceEstimateJson.Hours == estimate.Hours &&
                resourceEstimateJson.IsCustom == estimate.IsCustom &&
                resourceEstimateJson.ProjectId == estimate.ProjectId &&
                resourceEstimateJson.RateId == estimate.RateId &&
                resourceEstimateJson.StaffId == estimate.StaffId &&
                (resourceEstimateJson.StaffId == null ? null : (decimal?)(resourceEstimateJson.Percent / 100)) == estimate.StaffPercent &&
                (resourceEstimateJson.Percent / 100 == estimate.Percent) &&
                resourceEstimateJson.StageResourcingSummaryId == estimate.StageResourcingSummaryId);
        }

        /// <summary>
        /// Builds a placeholder line flagged IsEmpty. percent is copied as given without scaling,
        /// and this line's own hours and percent double as the group totals.
        /// </summary>
        public static ResourcingEstimateJson ConvertEmptyToJson(long projectId, long stageId, long stageResourceSummaryId, long rateId, long? staffId, DateTime startDate, DateTime endDate, long id, decimal totalHours, decimal percent, int splitCount, bool isSplit, int splitId, DateTime currentDate)
        {
            // ShowEmpty is false when endDate falls before currentDate, e.g. a line ending
            // yesterday; Hours, RateValue and staff details stay at their defaults.
            return new ResourcingEstimateJson
            {
                Id = id,
                IsEmpty = true,
                StartDate = startDate,
                EndDate = endDate,
                StartDateAsInt = startDate.DateToInt(),
                EndDateAsInt = endDate.DateToInt(),
                ProjectId = projectId,
                StageId = stageId,
                RateId = rateId,
                StaffId = staffId,
                StageResourcingSummaryId = stageResourceSummaryId,
                Percent = percent,
                WorkingDays = startDate.BusinessDaysUntil(endDate),
                TotalHours = totalHours,
                SplitCount = splitCount,
                IsSplit = isSplit,
                SplitTotalHours = totalHours,
                SplitTotalPercent = percent,
                ShowEmpty = (endDate >= currentDate),
                SplitId = splitId
            };
        }
    }
}
