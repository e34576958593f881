/*
 * Builds and summarises one staff member's timesheet week. The second constructor fixes the week's
 * start and staff details, then calls loadCapacity once per day with offsets 0 to 6. loadCapacity
 * picks the staff member's calendar for that date and sets the day's capacity and whether an entry
 * is required. Hours, expenses and penalties are never set here; callers fill them on the
 * TimesheetSummaryDay objects, which derive their own missing measures.
 * TransactionForTimesheetSummary carries one transaction row whose open flag is derived from its
 * status id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// One staff member's week, Monday to Sunday. Weekly totals are recomputed from the seven days
    /// on every read.
    /// </summary>
    public class TimesheetSummary : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Gives the staff object and every day a fresh instance, so the summed properties never
        /// meet a null day. All capacities start at 0 and no day is required.
        /// </summary>
        public TimesheetSummary() : base()
        {
            Staff = new TimesheetSummaryStaff();
            Monday = new TimesheetSummaryDay();
            Tuesday = new TimesheetSummaryDay();
            Wednesday = new TimesheetSummaryDay();
            Thursday = new TimesheetSummaryDay();
            Friday = new TimesheetSummaryDay();
            Saturday = new TimesheetSummaryDay();
            Sunday = new TimesheetSummaryDay();
        }

        /// <summary>
        /// staff must not be null and must have ContactCalendars set, because loadCapacity queries
        /// them. lockDate and lastRequiredDate bound which days can become required.
        /// </summary>
        public TimesheetSummary(
            DateTime date,
            DateTime lockDate,
            DateTime lastRequiredDate,
            Contact staff
            )
        {
            // StartDate is the first day of the week, and each day below is an offset from it: 0
            // for Monday up to 6 for Sunday.
            StartDate = date.FirstDayOfWeek();
            // Year comes from the date passed in, not from StartDate, so a week that crosses a
            // year boundary may have a Year that differs from its StartDate.
            Year = date.Year;
            // Week is StartDate in DateToInt form, the same form that loadCapacity compares
            // calendar Start values against.
            Week = StartDate.DateToInt();

            // Copies only the fields the summary needs. A missing ReportsToId becomes 0. A missing
            // employment date falls back to the date at construction time, so StartDate then
            // depends on when the summary is built.
            Staff = new TimesheetSummaryStaff()
            {
                Id = staff.Id,
                Name = staff.Name,
                Email = staff.Email,
                IsActive = staff.IsActive,
                ReportsToId = staff.ReportsToId.GetValueOrDefault(),
                StartDate=staff.DateEmployment.GetValueOrDefault(DateTime.Now).Date
            };

            // This constructor does not chain to the parameterless one, so each day is null until
            // assigned here. The assignment must come before loadCapacity, which writes through
            // the weekday property; called first, it would dereference a null day and throw.
            Monday = new TimesheetSummaryDay();
            loadCapacity(Monday, staff, StartDate, lockDate, lastRequiredDate, 0);

            Tuesday = new TimesheetSummaryDay();
            loadCapacity(Tuesday, staff, StartDate, lockDate, lastRequiredDate, 1);

            Wednesday = new TimesheetSummaryDay();
            loadCapacity(Wednesday, staff, StartDate, lockDate, lastRequiredDate, 2);

            Thursday = new TimesheetSummaryDay();
            loadCapacity(Thursday, staff, StartDate, lockDate, lastRequiredDate, 3);

            Friday = new TimesheetSummaryDay();
            loadCapacity(Friday, staff, StartDate, lockDate, lastRequiredDate, 4);

            Saturday = new TimesheetSummaryDay();
            loadCapacity(Saturday, staff, StartDate, lockDate, lastRequiredDate, 5);

            Sunday = new TimesheetSummaryDay();
            loadCapacity(Sunday, staff, StartDate, lockDate, lastRequiredDate, 6);
        }

        public override long OrganisationId { get; set; }

        public int Week { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// Adds up the day penalties. Nothing in this file sets them, so they stay 0 unless a
        /// caller assigns them.
        /// </summary>
        public decimal LeaderboardPenalty { get
            {
                return Monday.LeaderboardPenalty
                    + Tuesday.LeaderboardPenalty
                    + Wednesday.LeaderboardPenalty
                    + Thursday.LeaderboardPenalty
                    + Friday.LeaderboardPenalty
                    + Saturday.LeaderboardPenalty
                    + Sunday.LeaderboardPenalty;
            }
        }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// ToShortDateString uses the current culture's pattern, so the text differs between
        /// cultures.
        /// </summary>
        public string StartDateDisplay {
            get {
                return StartDate.ToShortDateString();
            }
        }
        public decimal PercentComplete { get; set; }

        public bool IsMarkedComplete { get; set; }

        public decimal Utilisation {
            get {
                // Re-sums the utilised hours the same way the UtilisedHours property does.
                decimal utilisedHours = new decimal();
                utilisedHours += Monday.UtilisedHours;
                utilisedHours += Tuesday.UtilisedHours;
                utilisedHours += Wednesday.UtilisedHours;
                utilisedHours += Thursday.UtilisedHours;
                utilisedHours += Friday.UtilisedHours;
                utilisedHours += Saturday.UtilisedHours;
                utilisedHours += Sunday.UtilisedHours;

                // Checking Total avoids dividing by zero. An empty week, or one with no utilised
                // hours, reports 0.
                if (Total != 0 && utilisedHours != 0) {
                    // Utilised share of the hours entered, not of capacity, as a percentage to 2
                    // places. For example, 30 utilised out of 40 entered gives 75.00.
                    return Math.Round((utilisedHours / Total) * 100, 2);
                }

                return 0;
            }
        }

        public decimal UtilisedHours {
            get {
                return 0
                    + Monday.UtilisedHours
                    + Tuesday.UtilisedHours
                    + Wednesday.UtilisedHours
                    + Thursday.UtilisedHours
                    + Friday.UtilisedHours
                    + Saturday.UtilisedHours
                    + Sunday.UtilisedHours;
            }
        }

        public decimal NonUtilisedHours {
            get {
                return 0
                    + Monday.NonUtilisedHours
                    + Tuesday.NonUtilisedHours
                    + Wednesday.NonUtilisedHours
                    + Thursday.NonUtilisedHours
                    + Friday.NonUtilisedHours
                    + Saturday.NonUtilisedHours
                    + Sunday.NonUtilisedHours;
            }
        }

        /// <summary>
        /// Capacity comes only from calendars through loadCapacity. A day with no calendar, or one
        /// before employment or after termination, adds 0.
        /// </summary>
        public decimal Capacity {
            get {
                return Monday.Capacity
                    + Tuesday.Capacity
                    + Wednesday.Capacity
                    + Thursday.Capacity
                    + Friday.Capacity
                    + Saturday.Capacity
                    + Sunday.Capacity;
            }
        }

        public TimesheetSummaryStaff Staff { get; set; }

        public TimesheetSummaryDay Monday { get; set; }
        public TimesheetSummaryDay Tuesday { get; set; }
        public TimesheetSummaryDay Wednesday { get; set; }
        public TimesheetSummaryDay Thursday { get; set; }
        public TimesheetSummaryDay Friday { get; set; }
        public TimesheetSummaryDay Saturday { get; set; }
        public TimesheetSummaryDay Sunday { get; set; }

        /// <summary>
        /// Counts hours only, utilised plus non-utilised. Expenses are summed separately in
        /// TotalCash and TotalTravel.
        /// </summary>
        public decimal Total {
            get {
                return
                    Monday.Total +
                    Tuesday.Total +
                    Wednesday.Total +
                    Thursday.Total +
                    Friday.Total +
                    Saturday.Total +
                    Sunday.Total;
            }
        }

        /// <summary>
        /// Only CashExpenses is summed here. The days' general Expenses value has no weekly total
        /// in this class.
        /// </summary>
        public decimal TotalCash {
            get {
                return
                    Monday.CashExpenses +
                    Tuesday.CashExpenses +
                    Wednesday.CashExpenses +
                    Thursday.CashExpenses +
                    Friday.CashExpenses +
                    Saturday.CashExpenses +
                    Sunday.CashExpenses;
            }
        }

        public decimal TotalTravel {
            get {
                return
                    Monday.TravelExpenses +
                    Tuesday.TravelExpenses +
                    Wednesday.TravelExpenses +
                    Thursday.TravelExpenses +
                    Friday.TravelExpenses +
                    Saturday.TravelExpenses +
                    Sunday.TravelExpenses;
            }
        }

        /// <summary>
        /// Because MissingPercent rounds to a whole number, a shortfall under half a percent is not
        /// missing. For example, 39.9 hours against 40 gives 0.25, which Math.Round takes to 0.
        /// </summary>
        public bool IsMissing {
            get {
                return MissingPercent != 0;
            }
        }

        /// <summary>
        /// Unlike MissingCount, this ignores which days are required or marked complete, and
        /// compares only the week's hours with the week's capacity.
        /// </summary>
        public decimal MissingPercent {
            get {
                // The capacity check truncates, so a capacity below 1 hour counts as none.
                // Over-entry gives 0 rather than a negative value.
                if (Convert.ToInt32(Capacity) == 0 || Total > Capacity) return 0;

                // The share of capacity not entered, as a whole percentage. For example, 30
                // entered against 40 capacity gives 25.
                return Math.Round((1 - (Total / Capacity)) * 100, 0);
            }
        }

        /// <summary>
        /// A day counts only when it is both required and missing. Days marked complete, days with
        /// no capacity and days outside the lock and last-required window are all left out.
        /// </summary>
        public int MissingCount {
            get {
                return 0
                    + (Monday.IsMissing && Monday.IsRequired ? 1 : 0)
                    + (Tuesday.IsMissing && Tuesday.IsRequired ? 1 : 0)
                    + (Wednesday.IsMissing && Wednesday.IsRequired ? 1 : 0)
                    + (Thursday.IsMissing && Thursday.IsRequired ? 1 : 0)
                    + (Friday.IsMissing && Friday.IsRequired ? 1 : 0)
                    + (Saturday.IsMissing && Saturday.IsRequired ? 1 : 0)
                    + (Sunday.IsMissing && Sunday.IsRequired ? 1 : 0);
            }
        }

        /// <summary>
        /// Counts required days whatever their hours. MissingCount applies the same test plus
        /// IsMissing, so it never exceeds this value.
        /// </summary>
        public int RequiredCount {
            get {
                return 0
                    + (Monday.IsRequired ? 1 : 0)
                    + (Tuesday.IsRequired ? 1 : 0)
                    + (Wednesday.IsRequired ? 1 : 0)
                    + (Thursday.IsRequired ? 1 : 0)
                    + (Friday.IsRequired ? 1 : 0)
                    + (Saturday.IsRequired ? 1 : 0)
                    + (Sunday.IsRequired ? 1 : 0);
            }
        }

        public bool IgnoreWeek { get; set; }

        /// <summary>
        /// Counts required, missing days from dayOfWeek through Sunday, where 0 is Monday. A value
        /// of 7 or more gives 0.
        /// </summary>
        public int MissingAfterDay(int dayOfWeek) {
            // The list order makes index 0 Monday and 6 Sunday, matching the offsets that
            // loadCapacity receives.
            var days = new List<TimesheetSummaryDay> { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday };
            var missingCount = 0;

            // Walks back from Sunday and stops after dayOfWeek, so that day is included. For
            // example, 4 checks Friday, Saturday and Sunday. A negative value drives the index
            // below 0 and the list indexer throws.
            for (var i = days.Count - 1; i >= dayOfWeek; i--)
            {
                if (days[i].IsRequired && days[i].IsMissing) { missingCount++; }
            }

            return missingCount;
        }

        /// <summary>
        /// The constructor calls this once per day. date is the week's start and dayOfWeek the
        /// offset, so every check works on date.AddDays(dayOfWeek).
        /// </summary>
        private void loadCapacity(TimesheetSummaryDay day, Contact staff, DateTime date, DateTime lockDate, DateTime lastRequriedDate, int dayOfWeek) {
            // Uses the latest calendar starting on or before the day, compared in DateToInt form.
            // If there is none, the day keeps zero capacity and is not required.
            var cal = staff.ContactCalendars.Where(c => c.Start <= date.AddDays(dayOfWeek).DateToInt()).OrderByDescending(c => c.Start).FirstOrDefault();

            if (cal != null)
            {
                day.CalendarId = cal.Id;
                // Days outside employment keep the calendar id but have no capacity and are not
                // required.
                if (staff.DateEmployment.HasValue && date.AddDays(dayOfWeek).Date < staff.DateEmployment.Value.Date) return;
                // Both checks compare whole dates with strict inequalities, so the first day of
                // employment and the termination day itself still get capacity.
                if (staff.DateTermination.HasValue && date.AddDays(dayOfWeek).Date > staff.DateTermination.Value.Date) return;

                switch (dayOfWeek) {
                    // This writes to this instance's weekday property, not to the day parameter.
                    // The constructor passes that same day object, so the two line up.
                    case 0:
                        // Capacity is copied whether or not the day is required. A locked day, or
                        // one past the last required date, still adds to the week's Capacity and
                        // MissingPercent.
                        Monday.Capacity = cal.Monday;
                        // A day is required only if it has capacity, falls after the lock date and
                        // falls on or before the last required date.
                        Monday.IsRequired = cal.Monday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 1:
                        Tuesday.Capacity = cal.Tuesday;
                        // The lock date is excluded and the last required date included. For
                        // example, with the lock on this Tuesday and the last required date on
                        // Thursday, Tuesday is not required but Wednesday and Thursday can be.
                        Tuesday.IsRequired = cal.Tuesday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 2:
                        Wednesday.Capacity = cal.Wednesday;
                        Wednesday.IsRequired = cal.Wednesday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 3:
                        Thursday.Capacity = cal.Thursday;
                        Thursday.IsRequired = cal.Thursday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 4:
                        Friday.Capacity = cal.Friday;
                        Friday.IsRequired = cal.Friday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 5:
                        Saturday.Capacity = cal.Saturday;
                        Saturday.IsRequired = cal.Saturday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 6:
                        Sunday.Capacity = cal.Sunday;
                        Sunday.IsRequired = cal.Sunday > 0 && date.AddDays(dayOfWeek).Date <= lastRequriedDate.Date && date.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                }
            }
        }
    }




    /// <summary>
    /// One day's figures. Capacity, IsRequired and CalendarId come from loadCapacity, and hours,
    /// expenses, flags and penalty are set by callers. The missing measures are recomputed on each
    /// read from Capacity, Total and IsMarkedAsComplete.
    /// </summary>
    public class TimesheetSummaryDay {
        public bool IsRequired { get; set; }
        public bool IsMissing {
            get {
                // Same as IsNotCompletelyEntered, except that a day marked complete is not counted
                // as missing.
                return Capacity > 0 && Capacity > Total && !IsMarkedAsComplete;
            }
        }

        /// <summary>
        /// True whenever entered hours fall short of a positive capacity. Over-entry, an exact
        /// match or zero capacity gives false.
        /// </summary>
        public bool IsNotCompletelyEntered {
            get {
                return Capacity > 0 && Capacity > Total;
            }
        }

        /// <summary>
        /// Hours only; none of the three expense values is included.
        /// </summary>
        public decimal Total {
            get {
                return UtilisedHours + NonUtilisedHours;
            }
        }

        public decimal UtilisedHours { get; set; }
        public decimal NonUtilisedHours { get; set; }
        public decimal Capacity { get; set; }

        /// <summary>
        /// Expenses, CashExpenses and TravelExpenses are separate settable values, and nothing here
        /// combines them.
        /// </summary>
        public decimal Expenses { get; set; }
        public decimal CashExpenses { get; set; }
        public decimal TravelExpenses { get; set; }

        public bool IsDeclined { get; set; }
        public bool IsOpen { get; set; }
        public long CalendarId { get; set; }

        public bool IsMarkedAsComplete { get; set; }
        public decimal LeaderboardPenalty { get; set; }

        /// <summary>
        /// Rounds the entered share to 2 places before subtracting from 100. The week's
        /// MissingPercent instead rounds the missing share to a whole number.
        /// </summary>
        public decimal MissingPercent {
            get {
                if (!IsMissing) return 0;
                if (Total != 0 && Capacity != 0) {
                    // For example, 6 hours entered against 8 of capacity gives 25.
                    return 100 - Math.Round((Total / Capacity) * 100, 2);
                } else if (Capacity != 0 && Total == 0) {
                    return 100;
                } else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The same measure as MissingPercent on a 0 to 1 scale, but it rounds the missing share
        /// itself to 2 places.
        /// </summary>
        public decimal MissingFraction {
            get {
                if (!IsMissing) return 0;

                if (Total != 0 && Capacity != 0) {
                    // This is the missing share. For example, 6 hours
                    // against 8 gives 0.25. The zero-total case returns 1.
                    return Math.Round((1 - (Total / Capacity)), 2);
                } else if (Capacity != 0 && Total == 0) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }

        public decimal NotEnteredFraction {
            get {
                // Gated on IsNotCompletelyEntered rather than IsMissing, so a short day that is
                // marked complete still reports its shortfall here while MissingFraction gives 0.
                if (!IsNotCompletelyEntered) return 0;

                if (Total != 0 && Capacity != 0) {
                    // The share not entered. For example, 6 hours against 8 gives 0.25. It ignores
                    // IsMarkedAsComplete.
                    return Math.Round((1 - (Total / Capacity)), 2);
                } else if (Capacity != 0 && Total == 0) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// The summary's constructor fills this from a Contact. DisplayHeaderHours and
    /// DisplayHeaderExpenses are not set in this file.
    /// </summary>
    public class TimesheetSummaryStaff {
        public long Id { get; set; }
        public long ReportsToId { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public DateTime StartDate { get; set; }
        public decimal DisplayHeaderHours { get; set; }
        public decimal DisplayHeaderExpenses { get; set; }
    }

    /// <summary>
    /// Carries one transaction's staff, date, status, type, task, units, utilised flag and cost
    /// including tax.
    /// </summary>
    public class TransactionForTimesheetSummary
    {
        public Int64? StaffId { get; set; }
        public DateTime Date { get; set; }

        public Int64 StatusId { get; set; }

        /// <summary>
        /// Computed from StatusId and marked NotMapped, so no column is expected for it. Any status
        /// other than 60, 55 or 50 counts as open, including the 0 of a new object.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsOpen { get { return (this.StatusId != 60
                        && this.StatusId != 55
                        && this.StatusId != 50); } }

        public int TransactionTypeId { get; set; }
        public bool TaskIsUtilised { get; set; }
        public Int64? TaskId { get; set; }
        public decimal Units { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal CostIncTax { get; set; }
    }
}
