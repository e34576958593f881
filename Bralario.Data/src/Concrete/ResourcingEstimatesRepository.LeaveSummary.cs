/*
 * Totals each staff member's allocated percentage and hours per ISO week from an organisation's
 * "Internal" resourcing estimates, as one SQL Server query. Each estimate is cross-joined with the
 * date dimension, giving one row per covered weekday, then grouped by staff, ISO year and week.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        /// <summary>
        /// Each estimate's own dates are truncated to midnight before comparison, so a time part
        /// cannot drop its last day.
        /// </summary>
        public List<ResourcingSummary> GetLeaveSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {

            // DATEPART weekday numbers, which are Monday to Friday under SQL Server's default
            // DATEFIRST of 7.
            var dateList = new List<int> { 2, 3, 4, 5, 6 };

            // Year shifts the date by 26 minus its ISO week to land in the ISO week-year; for
            // example, 31 December in week 1 moves 25 days into January.
            var preResult = Context.ResourcingEstimates.SelectMany(eachLine => Context.DateDimensions, (eachLine, eachDate) => new { eachLine, eachDate })
                      .Where(line => line.eachLine.OrganisationId == organisationId && line.eachLine.Project.Number == "Internal" && line.eachLine.StaffHoursPerDay != null && line.eachLine.StaffId != null && line.eachDate.Date >= SqlFunctions.DateAdd("dd", SqlFunctions.DateDiff("dd", DateTime.MinValue, line.eachLine.StartDate), DateTime.MinValue) && line.eachDate.Date <= SqlFunctions.DateAdd("dd", SqlFunctions.DateDiff("dd", DateTime.MinValue, line.eachLine.EndDate), DateTime.MinValue) && line.eachDate.Date >= startDate && line.eachDate.Date <= endDate && dateList.Contains(SqlFunctions.DatePart("WEEKDAY", line.eachDate.Date).Value) && staffIds.Contains(line.eachLine.StaffId.Value))
                      .Select(eachResult => new { eachResult.eachLine.StaffId, Week = SqlFunctions.DatePart("ISO_WEEK", eachResult.eachDate.Date), Year = SqlFunctions.DatePart("YEAR", SqlFunctions.DateAdd("day", 26 - SqlFunctions.DatePart("ISO_WEEK", eachResult.eachDate.Date), eachResult.eachDate.Date)), StaffPercent = eachResult.eachLine.StaffPercent.HasValue ? eachResult.eachLine.StaffPercent.Value * (eachResult.eachLine.Project.Number == "Internal" ? 1 : eachResult.eachLine.Stage.SuccessFactor) : (decimal?)null, Hours = eachResult.eachLine.StaffHoursPerDay.HasValue ? eachResult.eachLine.StaffHoursPerDay.Value : 0 }).GroupBy(eachResult => new { eachResult.StaffId, eachResult.Year, eachResult.Week });
                      
            // Daily percentages are summed, with null counting as 0, and then divided by five, so
            // 100 on two weekdays gives 40.
            var result = from each in preResult select new ResourcingSummary() { StaffId = each.Key.StaffId.Value, Year = each.Key.Year.Value, Week = each.Key.Week.Value, AllocatedPercentage = each.Select(line => line.StaffPercent.HasValue ? line.StaffPercent.Value : 0).Sum() / 5, Hours = each.Sum(line => line.Hours) };
            return result.OrderBy(line => line.StaffId).ThenBy(line => line.Year).ThenBy(line => line.Week).ToList();

        }
    }
}
