/*
 * Entity Framework row for one calendar date. It stores precomputed parts such as day, week, ISO
 * week and year, quarter and month name. It also stores the first and last dates of the date's
 * week, month, quarter and year, which are held values and not computed here.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// The EF model for DateDimension
    /// </summary>
    public class DateDimension
    {
        /// <summary>
        /// Date is the primary key, so each calendar date can have at most one row.
        /// </summary>
        [Key]
        public System.DateTime Date { get; set; }

        public int Week { get; set; }

        public int DateInt { get; set; }

        public int Day { get; set; }

        public int Month { get; set; }

        public int Year { get; set; }

        public int DayOfWeek { get; set; }

        public string DayOfWeekName { get; set; }

        public int ISOWeek { get; set; }

        public int ISOYear { get; set; }

        public string MonthName { get; set; }
        public int Quarter { get; set; }
        /// <summary>
        /// Week bounds are stored in two variants, marked by the Sun and Mon suffixes.
        /// </summary>
        public System.DateTime FirstDayOfWeekSun { get; set; }
        public System.DateTime LastDayOfWeekSun { get; set; }
        public System.DateTime FirstDayOfWeekMon { get; set; }
        public System.DateTime LastDayOfWeekMon { get; set; }
        public System.DateTime FirstDayOfMonth { get; set; }
        public System.DateTime LastDayOfMonth { get; set; }
        public System.DateTime FirstDayOfQuarter { get; set; }
        public System.DateTime LastDayOfQuarter { get; set; }
        public System.DateTime FirstDayOfYear { get; set; }
        public System.DateTime LastDayOfYear { get; set; }
    }
}
