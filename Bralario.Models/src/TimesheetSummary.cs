/*
 * Filters lists of timesheet summaries by staff, manager, date range, capacity and staff activity,
 * and defines a weekly per-staff holder of time, cash and travel summaries. The filters are
 * extension methods that can be chained. Each filter builds a new list, though a zero id in
 * FilterStaffId or FilterReportsToId returns the input list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models {
    public static class TimesheetSummaryExtensions {
        public static List<TimesheetSummary> FilterStaffId(
            this List<TimesheetSummary> list, long staffId
        ) {
            if (staffId == 0) return list;

            return list.Where(p => p.Staff.Id == staffId).ToList();
        }

        public static List<TimesheetSummary> FilterReportsToId(
            this List<TimesheetSummary> list, long reportsToId
        ) {
            if (reportsToId == 0) return list;

            return list.Where(p => p.Staff.ReportsToId == reportsToId).ToList();
        }

        public static List<TimesheetSummary> FilterDateRange(
            this List<TimesheetSummary> list, DateTime from, DateTime to
        ) {
            if (list == null) return null;

            from = from.FirstDayOfWeek().Date;
            to = to.FirstDayOfWeek().Date;

            // Both ends are week starts, so the span is a whole number of weeks: from and to in
            // the same week give 0 days and 1 week, while two weeks apart give 14 days and 3
            // weeks.
            var weeks = (int) Math.Floor(((to - from).TotalDays + 7) / 7);
            var results = list.Where(
                t => t.StartDate.Date >= from && t.StartDate.Date <= to
            ).ToList();

            // The number of matches must equal the weeks spanned, so a range with a missing or
            // extra summary returns an empty list rather than a partial one.
            if (results.Count != weeks) return new List<TimesheetSummary>();

            return results;
        }

        public static List<TimesheetSummary> FilterHasCapacity(
            this List<TimesheetSummary> list
        ) {
            return list.Where(p => p.Capacity != decimal.Zero).ToList();
        }

        public static List<TimesheetSummary> FilterActiveStaff(
            this List<TimesheetSummary> list
        ) {
            return list.Where(p => p.Staff.IsActive).ToList();
        }
    }

    public class WeeklyTimesheetSummary {
        public WeeklyTimesheetSummary() {
            // Lists start empty so callers can add entries without null checks.
            Time = new List<TimeSummary>();
            Cash = new List<CashSummary>();
            Travel = new List<TravelSummary>();
        }

        public long StaffId { get; set; }
        public string Staff { get; set; }
        public DateTime Date { get; set; }
        public List<TimeSummary> Time { get; set; }
        public List<CashSummary> Cash { get; set; }
        public List<TravelSummary> Travel { get; set; }
    }
}
