/*
 * Turns a date range into the list of ISO weeks it touches by reading days from the date dimension
 * table. It also holds decimal constants for converting between days, weeks and months.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>,
                                                 IResourcingEstimatesRepository
    {
        /// <summary>
        /// Each day in range is mapped in SQL to its ISO week and to the year of that date shifted
        /// by 26 minus the week number in days, which gives the ISO week-numbering year. For
        /// example, 30 Dec 2024 is week 1, and adding 25 days lands in 2025. Rows are grouped in
        /// memory after ToList, giving one per year and week. StartDate and EndDate span the whole
        /// week, so a week only partly in range still reaches past its ends.
        /// </summary>
        public List<ResourceWeek> GetWeekNumbersForPeriod(DateTime startDate, DateTime endDate)
        {
            // Both dates are turned into the integer form held in DateInt, so the filter compares
            // integers rather than dates.
            var startAsInt = DateTimeExtensions.DateToInt(startDate);
            var endAsInt = DateTimeExtensions.DateToInt(endDate);

            // Both bounds are inclusive. If no dates fall in range, an empty list is returned.
            return Context.DateDimensions.Where(eachDate => eachDate.DateInt >= startAsInt && eachDate.DateInt <= endAsInt)
                .Select(eachDate => new
                    {
                        Week = SqlFunctions.DatePart("ISO_WEEK", eachDate.Date),
                        Year = SqlFunctions.DatePart("YEAR", SqlFunctions.DateAdd("day", 26 - SqlFunctions.DatePart("ISO_WEEK", eachDate.Date), eachDate.Date)),
                    }).ToList()
                .GroupBy(eachResult => new { eachResult.Year, eachResult.Week, })
                .Select(eachGrouped => new ResourceWeek
                    {
                        Year = eachGrouped.Key.Year.Value, WeekNo = eachGrouped.Key.Week.Value,
                        StartDate = DateTimeExtensions.FirstDateOfWeekISO8601(eachGrouped.Key.Year.Value, eachGrouped.Key.Week.Value),
                        EndDate = DateTimeExtensions.FirstDateOfWeekISO8601(eachGrouped.Key.Year.Value, eachGrouped.Key.Week.Value).AddDays(6),
                    }).OrderBy(line => line.Year).ThenBy(line => line.WeekNo)
                .ToList();
        }
        private class HoursPerDayCacheResult
        {
            public decimal HoursPerDay { get; set; }
        }

        /// <summary>
        /// Months and weeks are fixed at 30 and 7 days for these conversions.
        /// </summary>
        private static readonly decimal DaysPerMonth = 30.0M;
        private static readonly decimal DaysPerWeek = 7.0M;
        private static readonly decimal WorkingDaysPerWeek = 5.0M;
        /// <summary>
        /// 30 / 7 gives about 4.2857 weeks per month.
        /// </summary>
        private static readonly decimal NumberOfWeeksInMonth = DaysPerMonth / DaysPerWeek;
    }
}
