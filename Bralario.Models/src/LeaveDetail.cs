/*
 * A whole leave request for one staff member: its date range, the staff member's default hours per
 * day, the totals of days and hours, and one LeaveDateDetail per day in LeaveDateDetails.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class LeaveDetail
    {
        public LeaveDetail()
        {
            // The 0.00M literals give these decimals a scale of two, so unset totals print as
            // "0.00". The day list starts empty so callers can add to it at once.
            StaffDefaultHoursPerDay = 0.00M;
            TotalDays = 0.00M;
            TotalHours = 0.00M;
            LeaveDateDetails = new List<LeaveDateDetail>();
        }

        public long StaffId { get; set; }
        public long LeaveId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int StartDateAsInt { get; set; }
        public int EndDateAsInt { get; set; }
        public decimal StaffDefaultHoursPerDay { get; set; }
        /// <summary>
        /// Stored values, not sums; nothing here adds up the per-day entries.
        /// </summary>
        public decimal TotalDays { get; set; }
        public decimal TotalHours { get; set; }
        public List<LeaveDateDetail> LeaveDateDetails { get; set; }
    }
}
