/*
 * Builds weekly and daily resourcing figures for staff in one organisation from their resourcing
 * estimates. Each estimate is crossed with the date dimension to give one row per estimate per
 * weekday inside both the estimate's span and the requested span. These rows are either grouped
 * into ISO weeks (GetResourcingSummary, reused by GetStaffMaxAllocation) or summed per staff
 * member per day (GetStaffUtilisation). The daily figures are then paired with the staff member's
 * chargeable hours from GetHoursPerDay.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>,
        IResourcingEstimatesRepository
    {
        /// <summary>
        /// Returns one summary per staff member per ISO week, ordered by staff, year and week; an
        /// empty staffIds list matches nothing and gives an empty list.
        /// </summary>
        public List<ResourcingSummary> GetResourcingSummary(
            long organisationId,
            System.DateTime startDate,
            System.DateTime endDate,
            List<long> staffIds)
        {
            // Under SQL Server's default DATEFIRST of 7, WEEKDAY parts 2 to 6 are Monday to
            // Friday, so weekends are dropped.
            var dateList = new List<int>
            {
                2,
                3,
                4,
                5,
                6
            };

            // Every estimate is paired with every date row. The DateDiff/DateAdd pair from
            // DateTime.MinValue cuts the estimate's start and end back to midnight, so a date row
            // counts if it falls on any day the estimate touches. Stages that are Complete,
            // Unsuccessful or templates are skipped, as are estimates without staff or hours per
            // day.
            var result = from eachLine in Context.ResourcingEstimates
                from eachDate in Context.DateDimensions
                where eachLine.OrganisationId == organisationId
                      && eachLine.StaffHoursPerDay != null
                      && eachLine.StaffId != null
                      && eachDate.Date >= SqlFunctions.DateAdd("dd",
                          SqlFunctions.DateDiff("dd", System.DateTime.MinValue, eachLine.StartDate),
                          System.DateTime.MinValue)
                      && eachDate.Date <= SqlFunctions.DateAdd("dd",
                          SqlFunctions.DateDiff("dd", System.DateTime.MinValue, eachLine.EndDate),
                          System.DateTime.MinValue)
                      && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Complete && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Unsuccessful
                      && eachLine.Stage.IsTemplate == false
                      && eachDate.Date >= startDate && eachDate.Date <= endDate
                      && dateList.Contains(SqlFunctions.DatePart("WEEKDAY", eachDate.Date).Value)
                      && staffIds.Contains(eachLine.StaffId.Value)
                select new
                {
                    // Year is the ISO week-year: the date is shifted by 26 minus its ISO week
                    // before taking the year. An early-January day in week 53 moves back 27 days
                    // into the prior December, and a late-December day in week 1 moves forward 25
                    // days into January. StaffPercent is weighted by the stage's success factor
                    // unless the project number is "Internal".
                    eachLine.StaffId,
                    Week = SqlFunctions.DatePart("ISO_WEEK", eachDate.Date),
                    Year = SqlFunctions.DatePart("YEAR", SqlFunctions.DateAdd("day",
                        26 - SqlFunctions.DatePart("ISO_WEEK", eachDate.Date), eachDate.Date)),
                    StaffPercent =
                        eachLine.StaffPercent != null
                            ? eachLine.StaffPercent.Value *
                              (eachLine.Project.Number == "Internal"
                                  ? 1.0m
                                  : eachLine.Stage.SuccessFactor)
                            : (decimal?) null,
                    //for the hours
                    Hours = eachLine.StaffHoursPerDay != null ? eachLine.StaffHoursPerDay.Value : 0m
                };

            // Each row is one weekday, so dividing the summed percent by 5 averages it over a
            // five-day week. For example, 100% on just two days of a week gives 200 / 5 = 40, and
            // two 50% estimates over the full week give 500 / 5 = 100. A null percent counts as 0.
            return result
                .GroupBy(line => new
                {
                    line.StaffId,
                    line.Year,
                    line.Week
                })
                .Select(r => new ResourcingSummary
                {
                    StaffId = r.Key.StaffId.Value,
                    Year = r.Key.Year.Value,
                    Week = r.Key.Week.Value,
                    AllocatedPercentage = r.Sum(eachLine => eachLine.StaffPercent.HasValue ? eachLine.StaffPercent.Value : 0.0m) / 5,
                    Hours = r.Sum(line => line.Hours)
                })
                .OrderBy(line => line.StaffId)
                .ThenBy(line => line.Year)
                .ThenBy(line => line.Week)
                .ToList();
        }

        /// <summary>
        /// The staff member's highest weekly allocation percentage over the span, from the same
        /// weekly summary as GetResourcingSummary; 0 when nothing is allocated.
        /// </summary>
        public decimal GetStaffMaxAllocation(long organisationId, long staffId, System.DateTime startDate, System.DateTime endDate)
        {
            // Max on an empty decimal sequence throws, so DefaultIfEmpty turns "no weeks found"
            // into 0.
            return GetResourcingSummary(organisationId, startDate, endDate, new List<long> { staffId })
                .Select(summary => summary.AllocatedPercentage)
                .DefaultIfEmpty(0m)
                .Max();
        }

        /// <summary>
        /// Keyed by staff id: one summary per weekday on which the staff member has estimates on
        /// active, non-template stages, with the hours estimated that day and the hours the staff
        /// member can charge that day (GetHoursPerDay). Staff without estimates are left out.
        /// </summary>
        public Dictionary<long, List<ResourcingSummary>> GetStaffUtilisation(long organisationId, List<long> staffIds, System.DateTime startDate, System.DateTime endDate)
        {
            // The same weekday numbers and day rounding as GetResourcingSummary.
            var dateList = new List<int> { 2, 3, 4, 5, 6 };

            // Grouping by staff and calendar date sums the hours of all overlapping estimates into
            // one row per staff member per day. ToList runs the query here, so the loop below
            // works in memory, in staff-then-date order.
            var days = (from eachLine in Context.ResourcingEstimates
                        from eachDate in Context.DateDimensions
                        where eachLine.OrganisationId == organisationId
                              && eachLine.StaffHoursPerDay != null
                              && eachLine.StaffId != null
                              && eachDate.Date >= SqlFunctions.DateAdd("dd",
                                  SqlFunctions.DateDiff("dd", System.DateTime.MinValue, eachLine.StartDate),
                                  System.DateTime.MinValue)
                              && eachDate.Date <= SqlFunctions.DateAdd("dd",
                                  SqlFunctions.DateDiff("dd", System.DateTime.MinValue, eachLine.EndDate),
                                  System.DateTime.MinValue)
                              && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Complete && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Unsuccessful
                              && eachLine.Stage.IsTemplate == false
                              && eachDate.Date >= startDate && eachDate.Date <= endDate
                              && dateList.Contains(SqlFunctions.DatePart("WEEKDAY", eachDate.Date).Value)
                              && staffIds.Contains(eachLine.StaffId.Value)
                        group eachLine.StaffHoursPerDay.Value by new { StaffId = eachLine.StaffId.Value, eachDate.Date } into eachDay
                        select new { eachDay.Key.StaffId, eachDay.Key.Date, Hours = eachDay.Sum() })
                .OrderBy(day => day.StaffId)
                .ThenBy(day => day.Date)
                .ToList();

            // Staff with no qualifying days get no key at all, not an empty list.
            var result = new Dictionary<long, List<ResourcingSummary>>();
            foreach (var day in days)
            {
                // The first day seen for a staff member creates that staff member's list. Because
                // of the ordering, each list ends up in date order.
                if (!result.ContainsKey(day.StaffId))
                {
                    result.Add(day.StaffId, new List<ResourcingSummary>());
                }
                // Each summary covers a single day, hence NumberOfWorkDays of 1. GetHoursPerDay is
                // called once per staff-day row, with null as its second argument.
                result[day.StaffId].Add(new ResourcingSummary
                {
                    StaffId = day.StaffId,
                    Date = day.Date,
                    Hours = day.Hours,
                    NumberOfWorkDays = 1,
                    AvailableHours = GetHoursPerDay(organisationId, null, day.StaffId, day.Date)
                });
            }
            return result;
        }
    }
}
