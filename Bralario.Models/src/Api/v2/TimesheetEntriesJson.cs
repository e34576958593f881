/*
 * Describes the data passed in and out of the version 2 timesheet API: daily entry grids for time,
 * cash and travel, weekly summary details, per-staff lists of summary weeks, and dashboard
 * statistics. Most types only hold values, and their constructors pre-create child lists or day
 * objects so readers get empty collections rather than null. The logic lives in the computed
 * members. Weekly and row totals are summed on every read. Day and week summaries derive
 * missing-time figures from Capacity and Hours. The TimesheetSummaryWeekJson constructor fills
 * each day's capacity and required flag from the staff member's contact calendars, employment
 * dates, a lock date and a last required date.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Carries one staff member's timesheet for a date, with separate row lists for time, cash and
    /// travel entries plus flags for locking, approval and what the current user may do.
    /// </summary>
    public class TimesheetEntriesJson
    {
        /// <summary>
        /// The three entry lists are created empty so that serialization and callers adding rows
        /// never meet null; FeeTypesWithRequiredTimesheetNote is not created here and stays null
        /// until assigned.
        /// </summary>
        public TimesheetEntriesJson()
        {
            Time = new List<TimeEntriesJson>();
            Cash = new List<CashEntriesJson>();
            Travel = new List<TravelEntriesJson>();
        }

        public bool HasPrimaryRate { get; set; }
        public long OriginalStaffId { get; set; }
        public long StaffId { get; set; }
        public string Staff { get; set; }
        public int DateAsInt { get; set; }
        public int NextDateAsInt { get; set; }
        public int PreviousDateAsInt { get; set; }
        public string DateDisplay { get; set; }
        public DateTime Date { get; set; }
        public bool HasOvertimeRates { get; set; }
        public long DefaultOvertimeId { get; set; }
        public string DefaultOvertime { get; set; }
        public long DefaultTaxRuleId { get; set; }
        public string DefaultTaxRule { get; set; }
        public string DefaultTaxRuleCode { get; set; }
        public long DefaultTaxFreeRuleId { get; set; }
        public string DefaultTaxFreeRule { get; set; }
        public string DefaultTaxFreeRuleCode { get; set; }
        public List<TimeEntriesJson> Time { get; set; }
        public List<CashEntriesJson> Cash { get; set; }
        public List<TravelEntriesJson> Travel { get; set; }
        public string CurrencySymbol { get; set; }
        /// <summary>
        /// One lock flag per weekday, each set independently by whoever fills this object.
        /// </summary>
        public bool LockedMonday { get; set; }
        public bool LockedTuesday { get; set; }
        public bool LockedWednesday { get; set; }
        public bool LockedThursday { get; set; }
        public bool LockedFriday { get; set; }
        public bool LockedSaturday { get; set; }
        public bool LockedSunday { get; set; }
        public int FirstDayAsInt { get; set; }
        public int LastDayAsInt { get; set; }
        public int SourceApplication { get; set; }
        public int TimesheetApprovalOption { get; set; }
        public string SubmitMessage { get; set; }
        public int ApprovalStatus { get; set; }
        public bool CanSubmit { get; set; }
        public bool CanApprove { get; set; }
        public bool CanUnlock { get; set; }
        public bool CanCopyTimesheet { get; set; }
        public bool IsLocked { get; set; }
        public bool IsApproveCashTravelOnly { get; set; }
        public bool IsSavingForTime { get; set; }
        public string DataHashForConflictCheck { get; set; }
        public long? LeaveId { get; set; }
        public bool IsTimesheetNoteRequiredForInternalProject { get; set; }
        public long InternalProjectId { get; set; }
        public List<FeeTypeJson> FeeTypesWithRequiredTimesheetNote { get; set; }
    }

    public class FeeTypeJson
    {
        public long Id { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Headline figures for a dashboard; the formatted members are recomputed from their decimals
    /// on every read.
    /// </summary>
    public class TimesheetStatisticsJson
    {
        public decimal HoursThisWeek { get; set; }
        /// <summary>
        /// The "#0.##" pattern keeps at least one integer digit and up to two decimals and drops
        /// trailing zeros: 7.50 gives "7.5", 8 gives "8" and 0.456 gives "0.46"; the decimal
        /// separator follows the current culture.
        /// </summary>
        public string HoursThisWeekFormatted => HoursThisWeek.ToString("#0.##");
        public decimal CashThisWeek { get; set; }
        /// <summary>
        /// Both currency strings come from the ToShortCurrencyFormat extension method applied to
        /// the matching decimal at read time.
        /// </summary>
        public string CashThisWeekFormatted => CashThisWeek.ToShortCurrencyFormat();
        public decimal TravelThisWeek { get; set; }
        public string TravelThisWeekFormatted => TravelThisWeek.ToShortCurrencyFormat();
        public int LeaderboardPosition { get; set; }
        public int MissingTimesheets { get; set; }
        public int DirectReports { get; set; }
        public int DeclinedTimesheets { get; set; }
        public int UncommittedTimesheets { get; set; }
        public decimal UtilisationThisMonth { get; set; }
    }

    /// <summary>
    /// One day of a summary week; Capacity and IsRequired are filled by
    /// TimesheetSummaryWeekJson.LoadCapacity when built through that constructor, while Hours and
    /// IsMarkedAsComplete come from the caller.
    /// </summary>
    public class TimesheetSummaryDayJson
    {
        public bool IsRequired { get; set; }
        /// <summary>
        /// A day is missing only when it has positive capacity, fewer hours than that capacity and
        /// has not been marked complete; IsNotCompletelyEntered is the same test without the
        /// completion override, so a day marked complete can be incomplete but never missing.
        /// </summary>
        public bool IsMissing => Capacity > 0 && Capacity > Hours && !IsMarkedAsComplete;
        public bool IsNotCompletelyEntered => Capacity > 0 && Capacity > Hours;

        /// <summary>
        /// Fraction of capacity still unentered, rounded to two places, and 0 whenever the day is
        /// fully entered or has no capacity.
        /// </summary>
        public decimal NotEnteredFraction
        {
            get
            {
                if (!IsNotCompletelyEntered)
                {
                    return 0;
                }

                // Partial entry: Capacity 8 and Hours 6 give 1 - 0.75 = 0.25; Capacity 7.5 and
                // Hours 2.5 give 1 - 0.3333…, which rounds to 0.67.
                if (Hours != 0 && Capacity != 0)
                {
                    return Math.Round(1 - Hours / Capacity, 2);
                }

                // No hours at all against positive capacity means the whole day is unentered.
                if (Capacity != 0 && Hours == 0)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Same shape as NotEnteredFraction but as a percentage and gated on IsMissing, so a day
        /// marked complete reports 0 here even when its hours fall short.
        /// </summary>
        public decimal MissingPercent
        {
            get
            {
                if (!IsMissing)
                {
                    return 0;
                }

                if (Hours != 0 && Capacity != 0)
                {
                    // The ratio is rounded before it is subtracted: Capacity 8 and Hours 3 give
                    // 37.5, so 62.5; Capacity 7.5 and Hours 2.5 give 33.33, so 66.67. Math.Round
                    // on decimal uses banker's rounding for exact midpoints.
                    return 100 - Math.Round(Hours / Capacity * 100, 2);
                }

                if (Capacity != 0 && Hours == 0)
                {
                    return 100;
                }

                return 0;
            }
        }

        public decimal Capacity { get; set; }
        public decimal Hours { get; set; }
        public decimal Expenses { get; set; }
        public bool IsMarkedAsComplete { get; set; }
        public decimal LeaderboardPenalty { get; set; }
    }

    /// <summary>
    /// Week view of one staff member's timesheet, with summary rows per category and stored per-day
    /// totals for time, cash and travel.
    /// </summary>
    public class TimesheetSummaryDetailsJson
    {
        /// <summary>
        /// Row lists start empty so the weekly view can be serialized or appended to without null
        /// checks.
        /// </summary>
        public TimesheetSummaryDetailsJson()
        {
            Time = new List<TimeSummaryJson>();
            Cash = new List<CashSummaryJson>();
            Travel = new List<TravelSummaryJson>();
        }

        public long StaffId { get; set; }
        public string StaffName { get; set; }
        public DateTime Date { get; set; }
        public int DateAsInt { get; set; }
        public int NextWeekAsInt { get; set; }
        public int PreviousWeekAsInt { get; set; }
        public int TimesheetApprovalOption { get; set; }
        public string SubmitMessage { get; set; }
        public int ApprovalStatus { get; set; }
        public bool CanSubmit { get; set; }
        public bool CanApprove { get; set; }
        public bool CanUnlock { get; set; }
        public bool IsLocked { get; set; }
        public List<TimeSummaryJson> Time { get; set; }
        public List<CashSummaryJson> Cash { get; set; }
        public List<TravelSummaryJson> Travel { get; set; }
        public decimal MondayTimeTotal { get; set; }
        public decimal TuesdayTimeTotal { get; set; }
        public decimal WednesdayTimeTotal { get; set; }
        public decimal ThursdayTimeTotal { get; set; }
        public decimal FridayTimeTotal { get; set; }
        public decimal SaturdayTimeTotal { get; set; }
        public decimal SundayTimeTotal { get; set; }

        /// <summary>
        /// Weekly totals are not stored; each read sums the seven stored day totals, so they always
        /// agree with the day fields at that moment.
        /// </summary>
        public decimal WeeklyTimeTotal => MondayTimeTotal + TuesdayTimeTotal + WednesdayTimeTotal +
                                          ThursdayTimeTotal + FridayTimeTotal + SaturdayTimeTotal +
                                          SundayTimeTotal;

        public decimal MondayCashTotal { get; set; }
        public decimal TuesdayCashTotal { get; set; }
        public decimal WednesdayCashTotal { get; set; }
        public decimal ThursdayCashTotal { get; set; }
        public decimal FridayCashTotal { get; set; }
        public decimal SaturdayCashTotal { get; set; }
        public decimal SundayCashTotal { get; set; }

        public decimal WeeklyCashTotal => MondayCashTotal + TuesdayCashTotal + WednesdayCashTotal +
                                          ThursdayCashTotal + FridayCashTotal + SaturdayCashTotal +
                                          SundayCashTotal;

        public decimal MondayTravelTotal { get; set; }
        public decimal TuesdayTravelTotal { get; set; }
        public decimal WednesdayTravelTotal { get; set; }
        public decimal ThursdayTravelTotal { get; set; }
        public decimal FridayTravelTotal { get; set; }
        public decimal SaturdayTravelTotal { get; set; }
        public decimal SundayTravelTotal { get; set; }

        public decimal WeeklyTravelTotal => MondayTravelTotal + TuesdayTravelTotal + WednesdayTravelTotal +
                                            ThursdayTravelTotal + FridayTravelTotal + SaturdayTravelTotal +
                                            SundayTravelTotal;
    }

    /// <summary>
    /// Groups staff summaries into the current user's own timesheets, direct reports and everyone.
    /// </summary>
    public class TimesheetSummaryJson
    {
        /// <summary>
        /// MyTimesheets is not created here and stays null until assigned, unlike the other two
        /// lists.
        /// </summary>
        public TimesheetSummaryJson()
        {
            MyDirectReports = new List<TimesheetSummaryStaffJson>();
            All = new List<TimesheetSummaryStaffJson>();
        }

        public DateTime LockDate { get; set; }
        public int TimesheetApprovalOption { get; set; }
        public long UserContactId { get; set; }
        public bool IsApproveAllTransactions { get; set; }
        public List<TimesheetSummaryStaffJson> MyTimesheets { get; set; }
        public List<TimesheetSummaryStaffJson> MyDirectReports { get; set; }
        public List<TimesheetSummaryStaffJson> All { get; set; }
        public bool TimesheetAutoApprove { get; set; }
    }

    /// <summary>
    /// One staff member's row in a summary; Weeks has no initializer and stays null until assigned.
    /// </summary>
    public class TimesheetSummaryStaffJson
    {
        public long ContactId { get; set; }
        public long ReportsToId { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public DateTime StartDate { get; set; }
        public decimal DisplayHeaderHours { get; set; }
        public decimal DisplayHeaderExpenses { get; set; }
        public List<TimesheetSummaryWeekJson> Weeks { get; set; }
    }

    /// <summary>
    /// One staff member's week with a summary object per weekday; totals, missing figures and
    /// counts are derived from those day objects.
    /// </summary>
    public class TimesheetSummaryWeekJson
    {
        /// <summary>
        /// Creates blank days with zero capacity that are not required, plus a suggestion that
        /// defaults to recommending approval.
        /// </summary>
        public TimesheetSummaryWeekJson()
        {
            Monday = new TimesheetSummaryDayJson();
            Tuesday = new TimesheetSummaryDayJson();
            Wednesday = new TimesheetSummaryDayJson();
            Thursday = new TimesheetSummaryDayJson();
            Friday = new TimesheetSummaryDayJson();
            Saturday = new TimesheetSummaryDayJson();
            Sunday = new TimesheetSummaryDayJson();
            TimesheetApprovalSuggestion = new TimesheetApprovalSuggestion();
        }

        /// <summary>
        /// Builds a week from a staff record and its calendars: each day object is created, then
        /// LoadCapacity fills it using offsets 0 to 6 from weekStart, with lastRequiredDate acting
        /// as the upper bound for required days. TimesheetApprovalSuggestion is not created by this
        /// constructor.
        /// </summary>
        public TimesheetSummaryWeekJson(Contact staff, DateTime weekStart, DateTime lockDate, DateTime lastRequiredDate, int approvalStatus, List<ContactCalendar> contactCalendars)
        {
            StaffId = staff.Id;
            // A staff member with no ReportsToId gets 0 here.
            ReportsToId = staff.ReportsToId.GetValueOrDefault();
            WeekStart = weekStart;
            Monday = new TimesheetSummaryDayJson();
            Tuesday = new TimesheetSummaryDayJson();
            Wednesday = new TimesheetSummaryDayJson();
            Thursday = new TimesheetSummaryDayJson();
            Friday = new TimesheetSummaryDayJson();
            Saturday = new TimesheetSummaryDayJson();
            Sunday = new TimesheetSummaryDayJson();
            ApprovalStatus = approvalStatus;
            // IsApproved is computed once from the approval status passed in; setting
            // ApprovalStatus later does not update it.
            IsApproved = ApprovalStatus == 3;
            // The day objects must exist before these calls because LoadCapacity writes into them
            // rather than returning values; a day whose checks fail keeps Capacity 0 and
            // IsRequired false.
            LoadCapacity(Monday   , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 0);
            LoadCapacity(Tuesday  , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 1);
            LoadCapacity(Wednesday, contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 2);
            LoadCapacity(Thursday , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 3);
            LoadCapacity(Friday   , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 4);
            LoadCapacity(Saturday , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 5);
            LoadCapacity(Sunday   , contactCalendars, staff, weekStart, lastRequiredDate, lockDate, 6);
        }

        public bool? IsReadOnly { get; set; }
        public DateTime WeekStart { get; set; }
        public decimal TotalHours { get; set; }
        public decimal TotalCash { get; set; }
        public decimal TotalTravel { get; set; }
        /// <summary>
        /// Recomputed on every read from the seven day capacities, so a change to any day's
        /// Capacity shows up immediately.
        /// </summary>
        public decimal TotalCapacity => Monday.Capacity + Tuesday.Capacity + Wednesday.Capacity + Thursday.Capacity + Friday.Capacity + Saturday.Capacity + Sunday.Capacity;
        public decimal Utilisation { get; set; }
        public decimal UtilisedHours { get; set; }
        public decimal NonUtilisedHours { get; set; }

        /// <summary>
        /// Share of the week's capacity not covered by hours, as a whole-number percentage.
        /// </summary>
        public decimal MissingPercent
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so a total
                // capacity of 0.5 or less counts as zero and yields 0; weeks with more hours than
                // capacity also yield 0 rather than a negative percentage.
                if (Convert.ToInt32(TotalCapacity) == 0 || TotalHours > TotalCapacity)
                {
                    return 0;
                }

                // TotalCapacity 40 and TotalHours 30 give (1 - 0.75) * 100 = 25; TotalCapacity
                // 37.5 and TotalHours 20 give 46.67, which rounds to 47.
                return Math.Round((1 - TotalHours / TotalCapacity) * 100, 0);
            }
        }

        /// <summary>
        /// True only when the week's capacity is non-zero after rounding and hours are strictly
        /// below it; hours equal to capacity count as complete.
        /// </summary>
        public bool HasMissingHours
        {
            get
            {
                // Uses the same rounded-capacity test as MissingPercent, so both agree on which
                // weeks have no capacity to miss.
                if (Convert.ToInt32(TotalCapacity) == 0 || TotalHours >= TotalCapacity)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Sum of the per-day penalties, which this class never sets; they come from whoever fills
        /// the days.
        /// </summary>
        public decimal LeaderboardPenalty => Monday.LeaderboardPenalty + Tuesday.LeaderboardPenalty + Wednesday.LeaderboardPenalty + Thursday.LeaderboardPenalty + Friday.LeaderboardPenalty + Saturday.LeaderboardPenalty + Sunday.LeaderboardPenalty;
        public long StaffId { get; set; }
        public long ReportsToId { get; set; }
        public TimesheetSummaryDayJson Monday { get; set; }
        public TimesheetSummaryDayJson Tuesday { get; set; }
        public TimesheetSummaryDayJson Wednesday { get; set; }
        public TimesheetSummaryDayJson Thursday { get; set; }
        public TimesheetSummaryDayJson Friday { get; set; }
        public TimesheetSummaryDayJson Saturday { get; set; }
        public TimesheetSummaryDayJson Sunday { get; set; }
        public string WeekStartDisplay => WeekStart.ToShortDateString();
        /// <summary>
        /// Uses the same DateToInt form that LoadCapacity compares calendar Start values against.
        /// </summary>
        public int WeekStartInt => WeekStart.DateToInt();

        /// <summary>
        /// Counts days that are both missing and required, so a short day on or before the lock
        /// date or after the last required date does not count; each day adds at most 1, giving a
        /// range of 0 to 7.
        /// </summary>
        public int MissingCount
        {
            get
            {
                var missingCount = 0;
                missingCount += Monday.IsMissing && Monday.IsRequired ? 1 : 0;
                missingCount += Tuesday.IsMissing && Tuesday.IsRequired ? 1 : 0;
                missingCount += Wednesday.IsMissing && Wednesday.IsRequired ? 1 : 0;
                missingCount += Thursday.IsMissing && Thursday.IsRequired ? 1 : 0;
                missingCount += Friday.IsMissing && Friday.IsRequired ? 1 : 0;
                missingCount += Saturday.IsMissing && Saturday.IsRequired ? 1 : 0;
                missingCount += Sunday.IsMissing && Sunday.IsRequired ? 1 : 0;

                return missingCount;
            }
        }

        /// <summary>
        /// Counts required days, 0 to 7; set against MissingCount it shows how many required days
        /// are still short.
        /// </summary>
        public int RequiredCount
        {
            get
            {
                var requiredCount = 0;
                requiredCount += Monday.IsRequired ? 1 : 0;
                requiredCount += Tuesday.IsRequired ? 1 : 0;
                requiredCount += Wednesday.IsRequired ? 1 : 0;
                requiredCount += Thursday.IsRequired ? 1 : 0;
                requiredCount += Friday.IsRequired ? 1 : 0;
                requiredCount += Saturday.IsRequired ? 1 : 0;
                requiredCount += Sunday.IsRequired ? 1 : 0;

                return requiredCount;
            }
        }

        public bool IgnoreWeek { get; set; }
        public bool IsMarkedAsComplete { get; set; }
        public int ApprovalStatus { get; set; }
        public bool IsApproved { get; set; }
        public bool IsLocked { get; set; }
        public bool IsEmpty { get; set; }
        public bool CanSubmit { get; set; }
        public bool CanRequest { get; set; }
        public bool CanApprove { get; set; }
        public bool CanUnlock { get; set; }

        /// <summary>
        /// Fills one day's Capacity and IsRequired from the contact calendar in force on that day;
        /// the weekEnd parameter receives the constructor's lastRequiredDate.
        /// </summary>
        private void LoadCapacity(TimesheetSummaryDayJson day, IList<ContactCalendar> contactCalendars, Contact staff, DateTime weekStart, DateTime weekEnd, DateTime lockDate, int dayOfWeek)
        {
            // Picks the calendar with the latest Start on or before the day, compared in DateToInt
            // form: with calendars starting at A and B and the day falling between them, A is
            // used. If two calendars share that Start, the stable ordering keeps the one earlier
            // in the list; if none has started, nothing is set.
            var contactCalendar = contactCalendars.Where(c => c.Start <= weekStart.AddDays(dayOfWeek).DateToInt()).OrderByDescending(c => c.Start).FirstOrDefault();
            if (contactCalendar != null)
            {
                // Days before employment begins or after termination keep zero capacity and are
                // not required; only the date part is compared, so the employment and termination
                // days themselves still count.
                if (staff.DateEmployment.HasValue && weekStart.AddDays(dayOfWeek).Date < staff.DateEmployment.Value.Date)
                {
                    return;
                }

                if (staff.DateTermination.HasValue && weekStart.AddDays(dayOfWeek).Date > staff.DateTermination.Value.Date)
                {
                    return;
                }

                // Each offset reads the matching weekday column of the calendar, so the Monday
                // column is applied to weekStart itself, whatever weekday that is.
                switch (dayOfWeek)
                {
                    case 0:
                        day.Capacity = contactCalendar.Monday;
                        // A day is required only if the calendar gives it positive hours, it falls
                        // on or before the last required date, and it is strictly after the lock
                        // date; a day equal to the lock date is not required.
                        day.IsRequired = contactCalendar.Monday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 1:
                        day.Capacity = contactCalendar.Tuesday;
                        day.IsRequired = contactCalendar.Tuesday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 2:
                        day.Capacity = contactCalendar.Wednesday;
                        day.IsRequired = contactCalendar.Wednesday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 3:
                        day.Capacity = contactCalendar.Thursday;
                        day.IsRequired = contactCalendar.Thursday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 4:
                        day.Capacity = contactCalendar.Friday;
                        day.IsRequired = contactCalendar.Friday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 5:
                        day.Capacity = contactCalendar.Saturday;
                        day.IsRequired = contactCalendar.Saturday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    case 6:
                        day.Capacity = contactCalendar.Sunday;
                        day.IsRequired = contactCalendar.Sunday > 0 && weekStart.AddDays(dayOfWeek).Date <= weekEnd.Date && weekStart.AddDays(dayOfWeek).Date > lockDate.Date;
                        break;
                    // An offset outside 0 to 6 leaves the day untouched.
                    default:
                        break;
                }
            }
        }
        public TimesheetApprovalSuggestion TimesheetApprovalSuggestion { get; set; }
        public string DataHashForConflictCheck { get; set; }
    }

    /// <summary>
    /// Starts out positive, recommending approval with a ready message and an empty error list;
    /// anything that finds a problem must overwrite these values.
    /// </summary>
    public class TimesheetApprovalSuggestion
    {
        public TimesheetApprovalSuggestion()
        {
            RecommendApproval = true;
            Message = "All good, ready for approval";
            ErrorList = new List<string>();
        }

        public bool RecommendApproval { get; set; }
        public string Message { get; set; }
        public List<string> ErrorList { get; set; }
    }

    /// <summary>
    /// Week summary row for time; Total sums the seven day hours on every read.
    /// </summary>
    public class TimeSummaryJson
    {
        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long OvertimeId { get; set; }
        public string Overtime { get; set; }
        public decimal Mon { get; set; }
        public string MonNote { get; set; }
        public decimal Tue { get; set; }
        public string TueNote { get; set; }
        public decimal Wed { get; set; }
        public string WedNote { get; set; }
        public decimal Thu { get; set; }
        public string ThuNote { get; set; }
        public decimal Fri { get; set; }
        public string FriNote { get; set; }
        public decimal Sat { get; set; }
        public string SatNote { get; set; }
        public decimal Sun { get; set; }
        public string SunNote { get; set; }
        public decimal Total => Mon + Tue + Wed + Thu + Fri + Sat + Sun;
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
    }

    /// <summary>
    /// Editable travel row holding day quantities, values, notes and per-day change permissions.
    /// </summary>
    public class TravelEntriesJson
    {
        /// <summary>
        /// Every day starts changeable and showing its transaction lock, so a fresh row is editable
        /// throughout until a day is explicitly restricted.
        /// </summary>
        public TravelEntriesJson()
        {
            MonCanChange = true;
            TueCanChange = true;
            WedCanChange = true;
            ThuCanChange = true;
            FriCanChange = true;
            SatCanChange = true;
            SunCanChange = true;
            MonShowTransactionLock = true;
            TueShowTransactionLock = true;
            WedShowTransactionLock = true;
            ThuShowTransactionLock = true;
            FriShowTransactionLock = true;
            SatShowTransactionLock = true;
            SunShowTransactionLock = true;
        }

        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public string Phase { get; set; }
        public long? TaskId { get; set; }
        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long RateTypeId { get; set; }
        public string RateType { get; set; }
        public string RateDisplayValue { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public decimal Mon { get; set; }
        public decimal Tue { get; set; }
        public decimal Wed { get; set; }
        public decimal Thu { get; set; }
        public decimal Fri { get; set; }
        public decimal Sat { get; set; }
        public decimal Sun { get; set; }
        public string MonNote { get; set; }
        public string TueNote { get; set; }
        public string WedNote { get; set; }
        public string ThuNote { get; set; }
        public string FriNote { get; set; }
        public string SatNote { get; set; }
        public string SunNote { get; set; }
        public decimal MonValue { get; set; }
        public decimal TueValue { get; set; }
        public decimal WedValue { get; set; }
        public decimal ThuValue { get; set; }
        public decimal FriValue { get; set; }
        public decimal SatValue { get; set; }
        public decimal SunValue { get; set; }
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
        public string Error { get; set; }
        public string ErrorMessageType { get; set; }
        /// <summary>
        /// The row counts as changeable only if all seven days are; clearing any one day's flag
        /// makes CanChange false for the whole row.
        /// </summary>
        public bool CanChange => MonCanChange && TueCanChange && WedCanChange && ThuCanChange && FriCanChange && SatCanChange && SunCanChange;
        public bool MonCanChange { get; set; }
        public bool TueCanChange { get; set; }
        public bool WedCanChange { get; set; }
        public bool ThuCanChange { get; set; }
        public bool FriCanChange { get; set; }
        public bool SatCanChange { get; set; }
        public bool SunCanChange { get; set; }
        public string MonCanChangeMessage { get; set; }
        public string TueCanChangeMessage { get; set; }
        public string WedCanChangeMessage { get; set; }
        public string ThuCanChangeMessage { get; set; }
        public string FriCanChangeMessage { get; set; }
        public string SatCanChangeMessage { get; set; }
        public string SunCanChangeMessage { get; set; }
        public bool MonShowTransactionLock { get; set; }
        public bool TueShowTransactionLock { get; set; }
        public bool WedShowTransactionLock { get; set; }
        public bool ThuShowTransactionLock { get; set; }
        public bool FriShowTransactionLock { get; set; }
        public bool SatShowTransactionLock { get; set; }
        public bool SunShowTransactionLock { get; set; }
        public long? MonTransactionCandidateId { get; set; }
        public long? TueTransactionCandidateId { get; set; }
        public long? WedTransactionCandidateId { get; set; }
        public long? ThuTransactionCandidateId { get; set; }
        public long? FriTransactionCandidateId { get; set; }
        public long? SatTransactionCandidateId { get; set; }
        public long? SunTransactionCandidateId { get; set; }
    }

    /// <summary>
    /// Travel summary row; Total sums the day quantities and TotalValue sums the separate day
    /// values, both recomputed on every read.
    /// </summary>
    public class TravelSummaryJson
    {
        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public decimal Mon { get; set; }
        public string MonNote { get; set; }
        public decimal Tue { get; set; }
        public string TueNote { get; set; }
        public decimal Wed { get; set; }
        public string WedNote { get; set; }
        public decimal Thu { get; set; }
        public string ThuNote { get; set; }
        public decimal Fri { get; set; }
        public string FriNote { get; set; }
        public decimal Sat { get; set; }
        public string SatNote { get; set; }
        public decimal Sun { get; set; }
        public string SunNote { get; set; }
        public decimal Total => Mon + Tue + Wed + Thu + Fri + Sat + Sun;
        public decimal MonValue { get; set; }
        public decimal TueValue { get; set; }
        public decimal WedValue { get; set; }
        public decimal ThuValue { get; set; }
        public decimal FriValue { get; set; }
        public decimal SatValue { get; set; }
        public decimal SunValue { get; set; }
        public decimal TotalValue => MonValue + TueValue + WedValue + ThuValue + FriValue + SatValue + SunValue;
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
    }

    /// <summary>
    /// Property names are lower-case, so serializers that keep member names emit these keys exactly
    /// as written.
    /// </summary>
    public class UserJobQueueResultData
    {
        public string name { get; set; }
        public string downloadUrl { get; set; }
        public string blobFilename { get; set; }
        public bool isInvoiceUrl { get; set; }
        public long organisationId { get; set; }
        public long autoCloseTimeSpan { get; set; }
    }
}
