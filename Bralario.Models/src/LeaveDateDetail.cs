/*
 * One day's share of a leave request: the date and weekday, the days and hours it counts for,
 * whether it falls on a public holiday and which one, and whether it was adjusted.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;

namespace Bralario.Models
{
    public class LeaveDateDetail
    {
        public LeaveDateDetail()
        {
            // Writing 0.00M instead of leaving the default keeps a decimal scale of two, so an
            // untouched value formats as "0.00" rather than "0".
            NumOfHours = 0.00M;
            NumOfDays = 0.00M;
            IsAdjusted = false;
            IsPublicHoliday = false;
        }

        public string WeekDay { get; set; }
        public DateTime Date { get; set; }
        public decimal NumOfDays { get; set; }
        public decimal NumOfHours { get; set; }
        public bool IsPublicHoliday { get; set; }
        public bool IsAdjusted { get; set; }
        public string PublicHolidayCalendarName { get; set; }
        public string PublicHolidayName { get; set; }
        public decimal? StaffCalendarHours { get; set; }
    }
}
