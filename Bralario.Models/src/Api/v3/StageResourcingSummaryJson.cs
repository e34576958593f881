    /*
     * Turns stage resourcing summaries into flat API rows, one row per split of each summary. A
     * summary's PercentUtilisation is cut into whole-unit splits, and each row gets its share of
     * the allocated hours. Resourcing estimates and weekly hours are then attached to the row with
     * the matching summary id and split id, and a new split row is created when no row matches.
     * Later passes fill split line hours, recompute row totals from the attached estimates and
     * sort the result. StageResourcingSummaryResponseJson wraps the rows with an error flag and a
     * message.
     */
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bralario.Infrastructure;
    using Bralario.Models.Api.v2;
    using Bralario.Models.Common;


    namespace Bralario.Models.Api.v3

    {
        /// <summary>
        /// One row per split of a stage resourcing summary, with its estimates and weekly hours
        /// attached.
        /// </summary>
        public class StageResourcingSummaryJson
        {
            const int ThumbnailSize = 80;

            public StageResourcingSummaryJson()
            {
                Resources = new List<ResourcingEstimateJson>();
                WeeklyHours = new List<ResourcingEstimateWeeklyDataJson>();
            }

            public long Id { get; set; }

            public long ProjectId { get; set; }

            public long StageId { get; set; }

            public int SplitId { get; set; }

            public long RateId { get; set; }

            public bool IsSplit { get; set; }

            public int SplitCount { get; set; }

            public string RateNameAbbreviation { get; set; }

            public decimal Percent { get; set; }

            public decimal Hours { get; set; }

            public bool IsCustom { get; set; }

            public long? StaffId { get; set; }

            public string StaffImageUrl { get; set; }

            public string StaffName { get; set; }

            public string StaffEmail { get; set; }

            public decimal TotalHours { get; set; }

            public decimal TotalStageStaffHours { get; set; }


            public bool IsOverAllocated { get; set; }

            public decimal RateValue { get; set; }
            public int DetailCount { get; set; }
            public List<ResourcingEstimateJson> Resources { get; set; }
            public List<ResourcingEstimateWeeklyDataJson> WeeklyHours { get; set; }
            public decimal SplitTotalPercent { get; set; }
            public decimal SplitTotalHours { get; set; }
            public string NextUnavailabilityTooltip { get; set; }

            /// <summary>
            /// Rows for all summaries share one list, and every lookup by summary Id searches that
            /// whole list, so rows from an earlier summary with the same Id would also match.
            /// </summary>
            public static List<StageResourcingSummaryJson> ConvertToJson (IList<StageResourceSummaryDTO> stageResourceSummaries, Bralario.Models.Configuration configuration, List<Bralario.Models.Leave> staffNextUnavailability = null, CultureInfo cultureInfo = null)
            {
                var estimates = new List<StageResourcingSummaryJson> ();

                // Without a culture, tooltip dates use the en-AU short date pattern.
                if (cultureInfo == null)
                {
                    cultureInfo = new CultureInfo ("en-AU");
                }

                foreach (var stageResourceSummary in stageResourceSummaries)
                {
                    // PercentUtilisation works as a count of splits, where 1 is one full split;
                    // numSplits keeps the original value for the early-break test after the
                    // working copy is reduced.
                    var PercentUtilisation = stageResourceSummary.PercentUtilisation;

                    var numSplits = PercentUtilisation;

                    var resourcingForSplits = new List<StageResourcingSummaryJson>();

                    string nextUnavailabilityToolTip = null;
                    // Only the first leave entry whose ContactId equals the summary's StaffId is
                    // used, shown as its start and end dates joined by a dash; without a match the
                    // tooltip stays null.
                    if (staffNextUnavailability != null)
                    {
                        var nextLeave = staffNextUnavailability.FirstOrDefault(l => l.ContactId == stageResourceSummary.StaffId);
                        if (nextLeave != null)
                        {
                            nextUnavailabilityToolTip = nextLeave.StartDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern) + " - " + nextLeave.EndDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
                        }
                    }

                    // A zero value gets one placeholder row with split 1 and no hours, and the
                    // loop below then adds nothing. RateValue stays 0 on this row, which affects
                    // the final sort.
                    if (PercentUtilisation == 0)

                    {
                        estimates.Add(new StageResourcingSummaryJson { 
                            Id = stageResourceSummary.Id, ProjectId = stageResourceSummary.ProjectId, StageId = stageResourceSummary.StageId,
                            RateId = stageResourceSummary.RateId,
                            Percent = 0,
                            Hours = 0,
                            RateNameAbbreviation = stageResourceSummary.RateName,
                            StaffId = stageResourceSummary.StaffId,
                            TotalHours = 0,
                            StaffName = stageResourceSummary.StaffName,
                            StaffEmail = stageResourceSummary.StaffEmail,
                            SplitId = 1,
                            IsOverAllocated = stageResourceSummary.IsOverAllocated,
                            TotalStageStaffHours = stageResourceSummary.TotalStageStaffHours,
                            NextUnavailabilityTooltip = nextUnavailabilityToolTip
                        });
                    }

                    int splitId = 1;

                    // isSplit is true only when more than one split is needed; a single split may
                    // run up to 5% over before splitting.
                    bool isSplit = PercentUtilisation > (decimal)1.05;

                    // The cap limits the loop to at most 100 split rows; the hour shares below
                    // still divide by the uncapped original value.
                    if (PercentUtilisation > 100)

                    {
                        PercentUtilisation = 100;
                    }

                    while (PercentUtilisation > 0)

                    {
                        // A leftover below 0.05 is dropped when there was more than one split,
                        // because the previous split already absorbed it: for 2.03 the first split
                        // is 100% and the second is 103%, which leaves 0.03 and ends the loop.
                        if (numSplits > 1 && PercentUtilisation < (decimal)0.05)
                        {
                            break;
                        }

                        var remainUnder5 = false;

                        // A remaining value of at most 1.05 makes this the last split, which takes
                        // the whole remainder instead of a flat 100%.
                        if (PercentUtilisation <= (decimal)1.05)
                        {
                            remainUnder5 = true;
                        }

                        // SplitId = split id per stage, not split per row

                        // If calculation is resource staff, not split,
                        // If Staff is allocated, Split Id is always 1

                        if (stageResourceSummary.StaffId.HasValue)
                        {
                            // A named staff member always gets a single unsplit row that carries
                            // the full percentage, because the loop breaks right after adding it.
                            isSplit = false;
                            remainUnder5 = true;
                        }
                        // Full splits get 100% and AllocatedHours divided by the original
                        // utilisation, and the last split gets the remainder's share. For 2.5 and
                        // 50 hours this gives two rows of 100% and 20 hours, then one of 50% and
                        // 10 hours, totalling 50. Every row carries the summary totals in
                        // SplitTotalHours and SplitTotalPercent.
                        resourcingForSplits.Add(new StageResourcingSummaryJson
                        {
                            Id = stageResourceSummary.Id,
                            ProjectId = stageResourceSummary.ProjectId,
                            StageId = stageResourceSummary.StageId,
                            RateId = stageResourceSummary.RateId,
                            Percent = (!remainUnder5 ? 100 : Math.Round(PercentUtilisation * 100, 2)),
                            Hours = !remainUnder5 ? stageResourceSummary.AllocatedHours * 1 / stageResourceSummary.PercentUtilisation : stageResourceSummary.AllocatedHours * PercentUtilisation / stageResourceSummary.PercentUtilisation,
                            RateNameAbbreviation = stageResourceSummary.RateName,
                            StaffId = stageResourceSummary.StaffId,
                            StaffName = stageResourceSummary.StaffName,
                            StaffEmail = stageResourceSummary.StaffEmail,
                            TotalHours = !remainUnder5
                                      ? stageResourceSummary.AllocatedHours * 1 / stageResourceSummary.PercentUtilisation
                                      : stageResourceSummary.AllocatedHours * PercentUtilisation / stageResourceSummary.PercentUtilisation,
                            SplitId = splitId,
                            IsSplit = isSplit,
                            IsOverAllocated = stageResourceSummary.IsOverAllocated,
                            TotalStageStaffHours = stageResourceSummary.TotalStageStaffHours,
                            RateValue = stageResourceSummary.RateValue,
                            SplitTotalHours = stageResourceSummary.AllocatedHours,
                            SplitTotalPercent = stageResourceSummary.PercentUtilisation * 100,
                            NextUnavailabilityTooltip = nextUnavailabilityToolTip
                        });

                        if (stageResourceSummary.StaffId.HasValue)
                        {
                            break;
                        }

                        // Each pass removes one full split from the remainder and numbers the next
                        // row.
                        PercentUtilisation -= 1;
                        splitId++;
                    }

                    estimates.AddRange(resourcingForSplits);

                    // Each converted estimate joins the row with the same summary Id and SplitId.
                    // New split rows are added to the list, so later items for that split find
                    // them.
                    if (stageResourceSummary.ResourcingEstimates != null && stageResourceSummary.ResourcingEstimates.Count > 0)
                    {
                        foreach (var estimateSummary in stageResourceSummary.ResourcingEstimates)
                        {
                            var resourcingEstimates = ResourcingEstimateJson.ConvertToJson(estimateSummary, configuration);

                            foreach (var item in resourcingEstimates)
                            {
                                var estimate = estimates.Where(summary => summary.Id == item.StageResourcingSummaryId && summary.SplitId == item.SplitId).FirstOrDefault();
                                if (estimate != null)
                                {
                                    estimate.Resources.Add(item);
                                }
                                else
                                {
                                    //Insert new split
                                    var summary = estimates.Where(s => s.Id == item.StageResourcingSummaryId).FirstOrDefault();
                                    // An estimate for a split the loop did not create clones the
                                    // first row of that summary and marks that row as split. The
                                    // clone gets its own SplitId and fresh lists that hold only
                                    // this item.
                                    if (summary != null)
                                    {
                                        summary.IsSplit = true;

                                        var newSplit = summary.CopyToNew<StageResourcingSummaryJson>();
                                        newSplit.SplitId = item.SplitId;
                                        newSplit.Resources = new List<ResourcingEstimateJson>() { item };
                                        newSplit.WeeklyHours = new List<ResourcingEstimateWeeklyDataJson>();
                                        estimates.Add(newSplit);
                                    }
                                }
                            }

                        }
                    }

                    if (stageResourceSummary.ResourceEstimateWeeklyData != null && stageResourceSummary.ResourceEstimateWeeklyData.Count > 0)
                    {
                        // Weekly entries are sorted by year, then week number, before they are
                        // handed out, so each row's WeeklyHours list ends up in date order.
                        // Unmatched splits get a clone of the first row, as with estimates.
                        var weeklyHours = ResourcingEstimateWeeklyDataJson.ConvertToJson(stageResourceSummary.ResourceEstimateWeeklyData);

                        // order by year and then week number
                        weeklyHours = weeklyHours.OrderBy((item) => item.Year).ThenBy((item) => item.WeekNo).ToList();

                        foreach (var item in weeklyHours)
                        {
                            var estimate = estimates.Where(summary => summary.Id == item.StageResourcingSummaryId && summary.SplitId == item.SplitId).FirstOrDefault();
                            if (estimate != null)
                            {
                                estimate.WeeklyHours.Add(item);
                            }
                            else
                            {
                                //Insert new split
                                var summary = estimates.Where(s => s.Id == item.StageResourcingSummaryId).FirstOrDefault();
                                if (summary != null)
                                {
                                    summary.IsSplit = true;

                                    var newSplit = summary.CopyToNew<StageResourcingSummaryJson>();
                                    newSplit.SplitId = item.SplitId;
                                    newSplit.Resources = new List<ResourcingEstimateJson>();
                                    newSplit.WeeklyHours = new List<ResourcingEstimateWeeklyDataJson>() { item };
                                    estimates.Add(newSplit);
                                }
                            }
                        }
                    }


                    // Only the first row with this summary Id is given SplitCount, the number of
                    // rows that share that Id.
                    var currentEstimate = estimates.Where(summary => summary.Id == stageResourceSummary.Id).FirstOrDefault();
                    if (currentEstimate != null)
                    {
                        currentEstimate.SplitCount = estimates.Where(summary => summary.Id == stageResourceSummary.Id).Count();
                        if (currentEstimate.SplitCount > 1)
                        {
                            //order split by percent descending
                            foreach (var estimate in currentEstimate.Resources)
                            {
                                // Ordering by Percent happens only within each row's matches, and
                                // rows stay in list order, so the collected hours follow split
                                // order.
                                var usedSplits = estimates.Where(summary => summary.Id == stageResourceSummary.Id).SelectMany(summary => summary.Resources.Where(est => est.Id == estimate.Id).OrderByDescending(est => est.Percent)).ToList();
                                foreach (var used in usedSplits)
                                {
                                    // Each split's TotalHours for the same estimate Id is appended
                                    // to SplitLineHours on the first row's matching estimate; only
                                    // estimates present on the first row get this list.
                                    estimates.Where(summary => summary.Id == stageResourceSummary.Id).FirstOrDefault().Resources.Where(est => est.Id == estimate.Id).FirstOrDefault().SplitLineHours.Add(used.TotalHours);
                                }
                            }

                        }

                    }

                }

                // Rows with attached estimates replace their Hours and TotalHours with the sums
                // over those estimates, which overrides the split shares computed above.
                foreach (var item in estimates)
                {
                    if (item.Resources.Count > 0)
                    {
                        item.TotalHours = item.Resources.Sum(r => r.TotalHours);
                        item.Hours = item.Resources.Sum(r => r.Hours);
                        item.Percent = item.Percent;
                    }

                    if (item.WeeklyHours.Count > 0)
                    {
                        // Drops weekly entries whose SplitId differs from the row's own split.
                        item.WeeklyHours = item.WeeklyHours.Where(h => h.SplitId == item.SplitId).ToList();
                    }
                }

                // Highest RateValue comes first, then rate name. Sorting StaffId descending puts
                // rows with staff before rows with a null StaffId. LINQ ordering is stable, so the
                // splits of one summary keep their order.
                return estimates.OrderByDescending(r => r.RateValue).ThenBy(r => r.RateNameAbbreviation).ThenByDescending(r => r.StaffId)
                                           .ThenBy(r => r.StaffName)
                                           .ThenBy(r => r.Id).ToList();
            }

        }

        public class StageResourcingSummaryResponseJson
        {
            /// <summary>
            /// The constructor fills both members, so a new response never has a null row list or a
            /// null weekly data object.
            /// </summary>
            public StageResourcingSummaryResponseJson()
            {
                StageResourcingSummaryJson = new List<StageResourcingSummaryJson>();
                UpdateResourcingWeeklyDataJson = new UpdateResourcingWeeklyDataJson();
            }
            public List<StageResourcingSummaryJson> StageResourcingSummaryJson { get; set; }
            public UpdateResourcingWeeklyDataJson UpdateResourcingWeeklyDataJson { get; set; }
            public bool IsError { get; set; }
            public string Message { get; set; }
        }

    }
