/*
 * Turns weekly and per-day timesheet input for time, cash and travel into stored transactions, and
 * builds weekly views, per-week summaries and a penalty leaderboard from them. Saving runs in two
 * phases. PrepareTimesheets (reached directly or through the splitWeek helpers) matches each
 * incoming entry to an existing one by GroupId, calendar date and type, then creates, updates or
 * deletes it through the unit of work. CommitTimesheets then calls SaveChanges and posts position
 * updates. UpdateTimersAfterCommit runs last, because it needs the saved transaction ids to link
 * or unlink timer records in the table store. All methods share the injected unit of work, so
 * entity changes made by one method remain pending on it until a later SaveChanges.
 */
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.Business.Practice.Abstract;
using System.Linq;
using static Bralario.Infrastructure.WellKnownConstants;
using FeeType = Bralario.Infrastructure.WellKnownConstants.FeeType;

namespace Bralario.Business.Practice.Concrete
{

    /// <summary>
    /// Every public operation takes an organisation id and passes it to each repository call, so a
    /// single instance can serve any organisation. GetTimesheetsWeek and SaveTimesheetsWeek take it
    /// from currentUser.Id.
    /// </summary>
    public class TimesheetsService : ITimesheetsService
    {
        /// <summary>
        /// Entity repositories plus change tracking. Creates, updates and deletes made while
        /// preparing stay pending here until SaveChanges is called.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Table store that holds user timer records. Only storeIdInTimer and removeIdFromTimers
        /// touch it, and they write each timer straight away with Update rather than through
        /// SaveChanges.
        /// </summary>
        private readonly ITableUnitOfWork _table;
        /// <summary>
        /// Protected, so derived classes can reach it. No method in this class reads it.
        /// </summary>
        protected ISecurityService _security;
        private IStaffService _staffService;
        private IOvertimeService _overtimeService;
        private ITaxService _taxService;
        private IRateService _rateService;
        private ITaskService _taskService;

        /// <summary>
        /// Only stores the dependencies. Nothing is loaded or checked here, so a null argument
        /// shows up as a failure in the first method that uses that dependency.
        /// </summary>
        public TimesheetsService(IDatabaseUnitOfWork db, ITableUnitOfWork table, ISecurityService security, IStaffService staffService, IOvertimeService overtimeService, ITaxService taxService, IRateService rateService, ITaskService taskService)
        {
            _unitOfWork = db;
            _security = security;
            _table = table;
            _staffService = staffService;
            _overtimeService = overtimeService;
            _taxService = taxService;
            _rateService = rateService;
            _taskService = taskService;
        }

        public IList<Transaction> GetStaffTransactionsByWeek(DateTime date, long organisationId, long staffId)
        {
            // The week runs from FirstDayOfWeek to LastDayOfWeek of the given date. The empty user
            // name leaves staffId as the only person filter passed.
            return _unitOfWork.Transactions.GetDateRangedByUserNameOrStaffId(date.FirstDayOfWeek(), date.LastDayOfWeek(), organisationId, "", staffId);
        }

        public IList<Transaction> GetStaffTransactionsByMonth(DateTime date, long organisationId, long staffId)
        {
            // Same lookup as the weekly version, but the range runs from the first to the last day
            // of the date's month.
            return _unitOfWork.Transactions.GetDateRangedByUserNameOrStaffId(date.FirstDayOfMonth(), date.LastDayOfMonth(), organisationId, "", staffId);
        }

        /// <summary>
        /// Nothing is persisted here apart from any task rows that
        /// createAndLinkStandardTimesheetTasks has to create. Callers must run CommitTimesheets
        /// afterwards to save the pending creates, updates and deletes. The result list has one
        /// entry for each transaction that has a StaffId, in the order the staff groups are
        /// processed.
        /// </summary>
        public List<ValidationResult<Transaction>> PrepareTimesheets(long organisationId, List<Transaction> transactions)
        {
            // Called on every prepare before any entity is loaded.
            _unitOfWork.SkipYodaMemoryCheck();
            // Runs before the empty check and before the type switch, so negative task ids are
            // already replaced by real task ids when the save helpers compare and copy TaskId.
            createAndLinkStandardTimesheetTasks(organisationId, transactions);

            // An empty batch returns an empty result list. Without this check, Min and Max below
            // would throw on an empty sequence.
            if (transactions.Count == 0)
            {
                return new List<ValidationResult<Transaction>>();
            }

            // Existing entries are loaded for the span from the earliest to the latest calendar
            // date in the batch. For a seven-day batch from splitWeek*, that is exactly one week.
            var min = transactions.Min(t => t.Date.Date);
            var max = transactions.Max(t => t.Date.Date);
            var results = new List<ValidationResult<Transaction>>();
            // Transactions with no StaffId fall out here and produce no result entry at all. A
            // caller that expects one result per input should check the counts.
            var transactionsPerStaff = transactions.Where(t => t.StaffId != null).GroupBy(t => t.StaffId.Value);

            foreach (var staffTransactions in transactionsPerStaff)
            {
                var staffId = staffTransactions.Key;
                // Loaded once per staff member and shared by all of that member's entries. The
                // lookup in each save helper is therefore an in-memory search, not a query per
                // entry.
                var currentTransactions = _unitOfWork.Transactions.GetDateRangedByUserNameOrStaffId(min, max, organisationId, "", staffId).ToList();

                foreach (var t in staffTransactions)
                {
                    // Routes by the raw type id: 100 goes to saveTime, 200 to saveCash and 300 to
                    // saveTravel. Each helper catches its own exceptions and records them as
                    // results.
                    switch (t.TransactionTypeId)
                    {
                        case 100:
                            saveTime(organisationId, staffId, currentTransactions, results, t);
                            break;
                        case 200:
                            saveCash(organisationId, staffId, currentTransactions, results, t);
                            break;
                        case 300:
                            saveTravel(organisationId, staffId, currentTransactions, results, t);
                            break;
                        default:
                            // This throw sits outside the helpers' try blocks. One unsupported
                            // type aborts the whole prepare call, and the results already
                            // collected are discarded.
                            throw new ValidationException("Transaction Type Not Supported");
                    }
                }
            }

            return results;
        }
        
        /// <summary>
        /// Only ProjectId is read from the transactions. The entity changes were already made on
        /// the unit of work by PrepareTimesheets or UpdateTimesheets, and this single SaveChanges
        /// persists them all together.
        /// </summary>
        public void CommitTimesheets(long organisationId, List<Transaction> transactions)
        {
            // The second argument is true here. The other timings in this class, except
            // SaveTimesheetsWeek, construct MeasureDuration with the name alone.
            var measure = new MeasureDuration("Timesheet Commit", true);

            var projectIds = new List<long>();
            transactions.ForEach((transaction) => {
                projectIds.Add(transaction.ProjectId);
            });

            // The flag is set on the unit of work before the save. It stays set afterwards,
            // because nothing here restores the previous value.
            _unitOfWork.AsyncProjectFinancialCalculations = true;
            _unitOfWork.SaveChanges();
            measure.Progress("Saved");

            // Duplicates are removed so each project is queried at most once. Seven day-entries
            // for one project therefore give one id, not seven.
            var distinctProjectIds = projectIds.Distinct();
            // The lookup runs only after SaveChanges. One UpdatePositions API task is posted for
            // each project id it returns.
            _unitOfWork.Tasks.GetProjectWithNewTasks(organisationId, distinctProjectIds).ToList().ForEach((projectId) =>
            {
                _unitOfWork.PostApiTaskImmediate(organisationId, "Workbreakdown/UpdatePositions", new { organisationId = organisationId, projectId = projectId });
                measure.Progress("Update position");
            });
            measure.Progress("Positions Updated");

            // Cleared only for the current user's name. Other users' cached utilisation is left
            // alone, even when the entries saved belong to a different staff member.
            ApplicationDataCache.Clear($"user_timesheet_utilisation_{_unitOfWork.CurrentUser.UserName}");
        }
        
        /// <summary>
        /// Must run after CommitTimesheets. It relies on the PostSave flags set during prepare and
        /// on t.Id, which is set on created entities and copied onto deleted ones. The
        /// organisationId and staffId arguments are not read.
        /// </summary>
        public void UpdateTimersAfterCommit(long organisationId, long staffId, List<Transaction> transactions)
        {
            // TimerIds holds a comma-separated list. Each listed timer gets the transaction's id;
            // for example, "a,b" stamps timers a and b with that id.
            transactions.Where(t => t.PostSaveUpdateTimer).ToList().ForEach(t => { storeIdInTimer(t.TimerIds, t.Id); });
            // Timers whose TimesheetId matches a deleted transaction are reset to 0 and so
            // detached from it.
            transactions.Where(t => t.PostSaveRemoveTimer).ToList().ForEach(t => { removeIdFromTimers(t.Id); });
        }

        /// <summary>
        /// Delegates the whole rule to the transaction repository. GetTimesheetsWeek calls this
        /// once for each of the seven weekdays.
        /// </summary>
        public bool IsDayLocked(long organisationId, DateTime day)
        {
            return _unitOfWork.Transactions.IsDayLocked(organisationId, day);
        }

        public DateTime TimesheetLockDate(long organisationId)
        {
            // Returns the lock boundary for the organisation. Leaderboard and LeaderboardData pass
            // it on as the lockDate of the summaries.
            return _unitOfWork.Transactions.LockDate(organisationId);
        }

        /// <summary>
        /// The per-staff summary is cached for five minutes. lockDate is not part of the key, so
        /// calls that differ only in lockDate get the same cached list within that window.
        /// </summary>
        public List<TimesheetSummary> BuildTimesheetSummaryForStaffMember(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate, long staffId)
        {
            // Dates go into the key as integers from DateToInt. A different fromDate or toDate
            // therefore gives a separate cache entry.
            var key = $"timesheet_summary_per_staff{organisationId}_{staffId}_{fromDate.DateToInt()}_{toDate.DateToInt()}";
            return ApplicationDataCache.GetOrAddMinutes(key, 5, () => {
                return timesheetSummaryPerStaff(organisationId, fromDate, lockDate, toDate, staffId);
            });
        }

        public List<TimesheetSummary> BuildTimesheetSummary(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate, long staffId, long reportsToId)
        {
            // Builds summaries for every staff member first and then filters by staff and by
            // reports-to. Leaderboard and LeaderboardData pass 0 for both.
            return timesheetSummaryAllStaff(organisationId, fromDate, lockDate, toDate).FilterStaffId(staffId).FilterReportsToId(reportsToId);
        }
        /// <summary>
        /// Produces one TimesheetSummary for each staff member for each week between fromDate and
        /// toDate. fromDate moves forward seven days at a time, so from 28 days ago up to today
        /// gives five summaries per staff member (offsets 0, 7, 14, 21 and 28 days).
        /// </summary>
        private List<TimesheetSummary> timesheetSummaryAllStaff(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate)
        {
            var duration = new MeasureDuration("TimesheetService.timesheetSummaryAllStaff");

            // Today in the current user's time, date part only. The missed-entry penalty below
            // measures distance from this value.
            var today = _unitOfWork.CurrentUser.UserNow.Date;
            // Loaded once for the whole range and then searched in memory for each summary. Only
            // StaffId and Week are kept.
            var timesheetWeekCompleteWithMissingStaffs = _unitOfWork.TimesheetWeekCompleteWithMissing.GetByDate(organisationId, fromDate.ToRateIntFormat(), toDate.ToRateIntFormat()).Select(s => new { StaffId = s.StaffId, Week = s.Week });
            var allStaff = _unitOfWork.Staff.GetAllWithCalendars(organisationId).ToList();
            // One query for all staff. The range starts at the first day of fromDate's week and
            // ends at the last day of toDate's month, so it covers every week the loop visits. The
            // null staff id is cast to long? so the nullable overload is chosen.
            var transactions = _unitOfWork.Transactions.GetTimesheetsByDateRange(organisationId, fromDate.FirstDayOfWeek().Date, toDate.LastDayOfMonth().Date, (long?)null);
            var timesheetSummaries = new List<TimesheetSummary>();

            while (fromDate.Date <= toDate.Date)
            {
                foreach (var staff in allStaff)
                {
                    var timesheetSummary = new TimesheetSummary(fromDate, lockDate, toDate, staff);

                    // Weeks flagged as missing that also appear in the complete-with-missing list
                    // get every day and the week marked complete. Weeks that are not missing keep
                    // their own flags.
                    if (timesheetSummary.IsMissing && timesheetWeekCompleteWithMissingStaffs.Any(s => s.Week == timesheetSummary.Week && s.StaffId == timesheetSummary.Staff.Id))
                    {
                        timesheetSummary.Monday.IsMarkedAsComplete = true;
                        timesheetSummary.Tuesday.IsMarkedAsComplete = true;
                        timesheetSummary.Wednesday.IsMarkedAsComplete = true;
                        timesheetSummary.Thursday.IsMarkedAsComplete = true;
                        timesheetSummary.Friday.IsMarkedAsComplete = true;
                        timesheetSummary.Saturday.IsMarkedAsComplete = true;
                        timesheetSummary.Sunday.IsMarkedAsComplete = true;
                        timesheetSummary.IsMarkedComplete = true;
                    }

                    // Each summary only takes transactions inside the seven-day window that starts
                    // at the first day of fromDate's week.
                    var fromDateRange = fromDate.FirstDayOfWeek();
                    transactions.Where((tran) => tran.StaffId == staff.Id && tran.Date.Date >= fromDateRange.Date && tran.Date <= fromDateRange.AddDays(6).Date).ToList().ForEach((tran) =>
                    {
                        // Resolves the summary day from the transaction's DayOfWeek.
                        // findSummaryDay returns null only for values outside the seven days.
                        var day = findSummaryDay(timesheetSummary, tran);
                        // Open and declined are sticky flags. One open transaction, or one with
                        // status 11, marks the whole day, and nothing later in the loop clears the
                        // flag.
                        if (tran.IsOpen)
                        {
                            day.IsOpen = true;
                        }
                        if (tran.StatusId == 11)
                        {
                            day.IsDeclined = true;
                        }
                        if (tran.TransactionTypeId == (long)TransactionType.Time)
                        {
                            // Time counts as utilised only when it has a non-zero task id and
                            // TaskIsUtilised is true. Everything else, including time with no
                            // task, goes to NonUtilisedHours.
                            if (tran.TaskId.HasValue && tran.TaskId != 0 && tran.TaskIsUtilised)
                            {
                                day.UtilisedHours += tran.Units;
                            }
                            else
                            {
                                day.NonUtilisedHours += tran.Units;
                            }

                            // Calculate penalties 
                            // Calculations factor in start date, complete date, Capacty
                            var leaderboardValue1 = decimal.One;
                            // The entered units are capped at the day's capacity. With capacity 8,
                            // an entry of 10 counts as 8 and an entry of 4 stays 4. When capacity
                            // is zero the units are used uncapped.
                            var leaderboardValue2 = day.Capacity > decimal.Zero && tran.Units > day.Capacity ? day.Capacity : tran.Units;
                            // The fraction is only computed for a positive amount that falls below
                            // a positive capacity. Zero units, zero capacity, or units at or above
                            // capacity keep the fraction at 1, and that leads to no penalty.
                            if (leaderboardValue2 > decimal.Zero && day.Capacity > decimal.Zero && leaderboardValue2 < day.Capacity)
                            {
                                // Share of the day covered by this entry. 4 units against a
                                // capacity of 8 gives 0.5.
                                leaderboardValue1 = leaderboardValue2 / day.Capacity;
                            }
                            // The uncovered share of the day. In the 4-of-8 example it is 0.5; a
                            // full day gives 0.
                            var finalLeaderboardValue = decimal.One - leaderboardValue1;
                            // Penalty equals the days between the work date and the creation date,
                            // times the uncovered share. An entry of 4 of 8 hours created 3 days
                            // after its date adds 3 × 0.5 = 1.5. Abs means an entry dated ahead of
                            // its creation is penalised the same way.
                            day.LeaderboardPenalty += Math.Abs((decimal)(tran.Date.Date - tran.CreatedDate.Date).TotalDays) * finalLeaderboardValue;
                        }
                        else if (tran.TransactionTypeId == (long)TransactionType.Travel)
                        {
                            // Travel and cash both add CostIncTax to the day's total Expenses, and
                            // each also adds it to its own sub-total.
                            day.Expenses += tran.CostIncTax;
                            day.TravelExpenses += tran.CostIncTax;
                        }
                        else if (tran.TransactionTypeId == (long)TransactionType.Cash)
                        {
                            day.Expenses += tran.CostIncTax;
                            day.CashExpenses += tran.CostIncTax;
                        }
                    });

                    // Days that are not completely entered earn a further penalty: the distance in
                    // days from StartDate plus the day offset to today, times NotEnteredFraction.
                    // With a fraction of 0.25 and a day 6 days before today, the penalty grows by
                    // 1.5. Abs also counts days after today.
                    if (timesheetSummary.Monday.IsNotCompletelyEntered) { timesheetSummary.Monday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(0) - today).TotalDays) * timesheetSummary.Monday.NotEnteredFraction; }
                    if (timesheetSummary.Tuesday.IsNotCompletelyEntered) { timesheetSummary.Tuesday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(1) - today).TotalDays) * timesheetSummary.Tuesday.NotEnteredFraction; }
                    if (timesheetSummary.Wednesday.IsNotCompletelyEntered) { timesheetSummary.Wednesday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(2) - today).TotalDays) * timesheetSummary.Wednesday.NotEnteredFraction; }
                    if (timesheetSummary.Thursday.IsNotCompletelyEntered) { timesheetSummary.Thursday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(3) - today).TotalDays) * timesheetSummary.Thursday.NotEnteredFraction; }
                    if (timesheetSummary.Friday.IsNotCompletelyEntered) { timesheetSummary.Friday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(4) - today).TotalDays) * timesheetSummary.Friday.NotEnteredFraction; }
                    if (timesheetSummary.Saturday.IsNotCompletelyEntered) { timesheetSummary.Saturday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(5) - today).TotalDays) * timesheetSummary.Saturday.NotEnteredFraction; }
                    if (timesheetSummary.Sunday.IsNotCompletelyEntered) { timesheetSummary.Sunday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(6) - today).TotalDays) * timesheetSummary.Sunday.NotEnteredFraction; }

                    // One summary is added per staff member per week, whether or not it had
                    // transactions.
                    timesheetSummaries.Add(timesheetSummary);
                }

                // Moves to the same weekday in the next week. The loop ends once fromDate passes
                // toDate's date, and the time of day is ignored in that test.
                fromDate = fromDate.AddDays(7);
            }

            duration.Stop();
            return timesheetSummaries;
        }

        /// <summary>
        /// Same per-week calculation as timesheetSummaryAllStaff, restricted to one staff member.
        /// Staff and transactions are queried for that person only, so this is the version
        /// BuildTimesheetSummaryForStaffMember caches.
        /// </summary>
        private List<TimesheetSummary> timesheetSummaryPerStaff(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate, long staffId)
        {
            var duration = new MeasureDuration("TimesheetService.timesheetSummaryPerStaff");

            var today = _unitOfWork.CurrentUser.UserNow.Date;
            // Restricted to the one staff member through the by-staff overload. The Any test below
            // still matches both Week and StaffId.
            var timesheetWeekCompleteWithMissingStaffs = _unitOfWork.TimesheetWeekCompleteWithMissing.GetByDateAndStaffId(organisationId, fromDate.ToRateIntFormat(), toDate.ToRateIntFormat(), staffId).Select(s => new { StaffId = s.StaffId, Week = s.Week });
            // Loaded with calendar data, which TimesheetSummary receives through its constructor,
            // as in the all-staff version.
            var staff = _unitOfWork.Staff.GetByIdWithCalendar(organisationId, staffId);
            // Covers the first day of fromDate's week through the end of toDate's month, so every
            // loop week is inside the loaded set.
            var transactions = _unitOfWork.Transactions.GetTimesheetsByDateRange(organisationId, fromDate.FirstDayOfWeek().Date, toDate.LastDayOfMonth().Date, staffId);
            var timesheetSummaries = new List<TimesheetSummary>();

            // Runs once per week. A toDate earlier than fromDate gives an empty list.
            while (fromDate.Date <= toDate.Date)
            {
                var timesheetSummary = new TimesheetSummary(fromDate, lockDate, toDate, staff);

                // A missing week found in the complete-with-missing list is treated as fully
                // complete for every day.
                if (timesheetSummary.IsMissing && timesheetWeekCompleteWithMissingStaffs.Any(s => s.Week == timesheetSummary.Week && s.StaffId == timesheetSummary.Staff.Id))
                {
                    timesheetSummary.Monday.IsMarkedAsComplete = true;
                    timesheetSummary.Tuesday.IsMarkedAsComplete = true;
                    timesheetSummary.Wednesday.IsMarkedAsComplete = true;
                    timesheetSummary.Thursday.IsMarkedAsComplete = true;
                    timesheetSummary.Friday.IsMarkedAsComplete = true;
                    timesheetSummary.Saturday.IsMarkedAsComplete = true;
                    timesheetSummary.Sunday.IsMarkedAsComplete = true;
                    timesheetSummary.IsMarkedComplete = true;
                }

                var fromDateRange = fromDate.FirstDayOfWeek();
                // The StaffId check repeats what the query already restricted. The date filter
                // keeps only the seven days from the week's first day.
                transactions.Where((t) => t.StaffId == staffId && t.Date.Date >= fromDateRange.Date && t.Date <= fromDateRange.AddDays(6).Date).ToList().ForEach((tran) =>
                {
                    var day = findSummaryDay(timesheetSummary, tran);
                    // Once set, open and declined remain true for the day, whatever the order of
                    // the transactions.
                    if (tran.IsOpen)
                    {
                        day.IsOpen = true;
                    }
                    if (tran.StatusId == 11)
                    {
                        day.IsDeclined = true;
                    }
                    if (tran.TransactionTypeId == (long)TransactionType.Time)
                    {
                        // Utilised hours need a real task that is flagged as utilised. Time with
                        // no task or a zero task id is non-utilised.
                        if (tran.TaskId.HasValue && tran.TaskId != 0 && tran.TaskIsUtilised)
                        {
                            day.UtilisedHours += tran.Units;
                        }
                        else
                        {
                            day.NonUtilisedHours += tran.Units;
                        }

                        // Calculate penalties 
                        // Calculations factor in start date, complete date, Capacty
                        var leaderboardValue1 = decimal.One;
                        // Caps the entry at capacity when capacity is positive. 12 units against a
                        // capacity of 7.5 count as 7.5.
                        var leaderboardValue2 = day.Capacity > decimal.Zero && tran.Units > day.Capacity ? day.Capacity : tran.Units;
                        // Below-capacity entries only. A zero capacity leaves the fraction at 1,
                        // so no late-entry penalty is added for that day.
                        if (leaderboardValue2 > decimal.Zero && day.Capacity > decimal.Zero && leaderboardValue2 < day.Capacity)
                        {
                            // For example, 6 of 7.5 hours gives 0.8.
                            leaderboardValue1 = leaderboardValue2 / day.Capacity;
                        }
                        // In the 6-of-7.5 example this leaves 0.2 of the day uncovered.
                        var finalLeaderboardValue = decimal.One - leaderboardValue1;
                        // An entry of 6 of 7.5 hours created 5 days after its date adds 5 × 0.2 =
                        // 1.0 to the day's penalty.
                        day.LeaderboardPenalty += Math.Abs((decimal)(tran.Date.Date - tran.CreatedDate.Date).TotalDays) * finalLeaderboardValue;
                    }
                    else if (tran.TransactionTypeId == (long)TransactionType.Travel)
                    {
                        // Travel cost counts toward the day's total expenses and toward its travel
                        // sub-total.
                        day.Expenses += tran.CostIncTax;
                        day.TravelExpenses += tran.CostIncTax;
                    }
                    else if (tran.TransactionTypeId == (long)TransactionType.Cash)
                    {
                        // Cash cost counts toward the day's total expenses and toward its cash
                        // sub-total.
                        day.Expenses += tran.CostIncTax;
                        day.CashExpenses += tran.CostIncTax;
                    }
                });

                // The missed-entry penalty grows with the distance from today, so an unfilled day
                // from four weeks ago adds much more than one from yesterday.
                if (timesheetSummary.Monday.IsNotCompletelyEntered) { timesheetSummary.Monday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(0) - today).TotalDays) * timesheetSummary.Monday.NotEnteredFraction; }
                if (timesheetSummary.Tuesday.IsNotCompletelyEntered) { timesheetSummary.Tuesday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(1) - today).TotalDays) * timesheetSummary.Tuesday.NotEnteredFraction; }
                if (timesheetSummary.Wednesday.IsNotCompletelyEntered) { timesheetSummary.Wednesday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(2) - today).TotalDays) * timesheetSummary.Wednesday.NotEnteredFraction; }
                if (timesheetSummary.Thursday.IsNotCompletelyEntered) { timesheetSummary.Thursday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(3) - today).TotalDays) * timesheetSummary.Thursday.NotEnteredFraction; }
                if (timesheetSummary.Friday.IsNotCompletelyEntered) { timesheetSummary.Friday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(4) - today).TotalDays) * timesheetSummary.Friday.NotEnteredFraction; }
                if (timesheetSummary.Saturday.IsNotCompletelyEntered) { timesheetSummary.Saturday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(5) - today).TotalDays) * timesheetSummary.Saturday.NotEnteredFraction; }
                if (timesheetSummary.Sunday.IsNotCompletelyEntered) { timesheetSummary.Sunday.LeaderboardPenalty += (decimal)Math.Abs((timesheetSummary.StartDate.AddDays(6) - today).TotalDays) * timesheetSummary.Sunday.NotEnteredFraction; }

                // Summaries are appended in week order, because there is only one staff member.
                timesheetSummaries.Add(timesheetSummary);

                // Steps to the next week. The day of the week of fromDate is kept.
                fromDate = fromDate.AddDays(7);
            }

            duration.Stop();
            return timesheetSummaries;
        }

        /// <summary>
        /// Ranks active staff with capacity over the last 28 days by total penalty, lowest first.
        /// Each weekly summary's penalty is divided by that summary's capacity before it is summed.
        /// </summary>
        public List<Leaderboard> Leaderboard(long organisationId)
        {
            var duration = new MeasureDuration("TimesheetService.Leaderboard");

            var leaderboard = new List<Leaderboard>();
            var today = _unitOfWork.CurrentUser.UserNow.Date;

            // Covers the 28 days before today through today, with the organisation's lock date.
            // That is five weekly summaries per staff member.
            var data = BuildTimesheetSummary(organisationId, today.AddDays(-28), TimesheetLockDate(organisationId), today, 0, 0).FilterHasCapacity().FilterActiveStaff();
            data.ForEach((t) =>
            {
                // A linear search, so each staff member gets a single entry that gathers all of
                // their weekly summaries.
                var entry = leaderboard.Where((l) => l.StaffId == t.Staff.Id).FirstOrDefault();
                if (entry == null)
                {
                    entry = new Leaderboard()
                    {
                        StaffId = t.Staff.Id,
                        Name = t.Staff.Name,
                        Email = t.Staff.Email,
                        Penalties = 0m,
                        Position = 0
                    };
                    leaderboard.Add(entry);
                }

                // Only positive penalties are added. Because entries start at 0, every total is
                // zero or more.
                if (t.LeaderboardPenalty > decimal.Zero)
                {
                    // Normalised by capacity. A weekly penalty of 4 against a capacity of 40 adds
                    // 0.1.
                    entry.Penalties += t.LeaderboardPenalty / t.Capacity;
                }
            });

            // Sorted ascending, so the smallest penalty total comes first.
            leaderboard = leaderboard.OrderBy(l => l.Penalties).ToList();
            // Starts at -1, which no total can equal because totals are never negative. The first
            // entry therefore always gets position 1.
            var lastPenalty = -1m;
            var lastPosition = 0;
            for (var i = 0; i < leaderboard.Count; i++)
            {
                // Equal totals share a position and the next distinct total skips ahead. Totals 0,
                // 0, 1.2 and 3 give positions 1, 1, 3 and 4.
                if (leaderboard[i].Penalties == lastPenalty)
                {
                    leaderboard[i].Position = lastPosition;
                }
                else
                {
                    leaderboard[i].Position = i + 1;
                    lastPosition = leaderboard[i].Position;
                    lastPenalty = leaderboard[i].Penalties;
                }
            }

            duration.Stop();

            return leaderboard;
        }

        /// <summary>
        /// Returns the filtered weekly summaries that Leaderboard ranks, rather than the ranking
        /// itself. The leaderboard list built here is not part of the result.
        /// </summary>
        public List<TimesheetSummary> LeaderboardData(long organisationId)
        {
            var today = _unitOfWork.CurrentUser.UserNow.Date;

            var leaderboard = new List<Leaderboard>();
            // Same 28-day window and filters as Leaderboard, so both methods see the same
            // summaries.
            var data = BuildTimesheetSummary(organisationId, today.AddDays(-28), TimesheetLockDate(organisationId), today, 0, 0).FilterHasCapacity().FilterActiveStaff();
            data.ForEach((t) =>
            {
                var entry = leaderboard.Where((l) => l.StaffId == t.Staff.Id).FirstOrDefault();
                if (entry == null)
                {
                    entry = new Leaderboard()
                    {
                        StaffId = t.Staff.Id,
                        Name = t.Staff.Name,
                        Email = t.Staff.Email,
                        Penalties = 0m,
                        Position = 0
                    };
                    leaderboard.Add(entry);
                }

                if (t.LeaderboardPenalty > decimal.Zero)
                {
                    entry.Penalties += t.LeaderboardPenalty / t.Capacity;
                }
            });

            // The summaries are returned as filtered. Penalty totals are not attached to them.
            return data;
        }

        /// <summary>
        /// Builds the read-only weekly view for one staff member. If the staff member is not found,
        /// the name and id stay unset, but transactions are still looked up by staffId.
        /// </summary>
        public WeeklyTimesheetSummary GetStaffWeekSummary(long organisationId, DateTime date, long staffId)
        {
            var data = new WeeklyTimesheetSummary
            {
                Date = date
            };
            var staff = _unitOfWork.Staff.GetById(organisationId, staffId);
            if (staff != null)
            {
                data.Staff = staff.Name;
                data.StaffId = staff.Id;
            }
            data.Date = date;

            // Sorted by project number, then stage name, then creation time. Rows appear in the
            // order of their first transaction. Transactions of any other type are skipped.
            GetStaffTransactionsByWeek(data.Date, organisationId, staffId).ToList().OrderBy(t => t.Project.Number).ThenBy(t => t.Stage.Name).ThenBy(t => t.CreatedDate).ToList().ForEach((t) => {
                if (t.TransactionTypeId == (long)TransactionType.Time)
                {
                    convertToWeeklyTime(data, t);
                }
                else if (t.TransactionTypeId == (long)TransactionType.Cash)
                {
                    convertToWeeklyCash(data, t);
                }
                else if (t.TransactionTypeId == (long)TransactionType.Travel)
                {
                    convertToWeeklyTravel(data, t);
                }
            });

            return data;
        }

        public List<HistoryTimesheet> History(long organisationId, long staffId, int skip, int take)
        {
            // Paging is passed straight to the repository: skip rows are skipped and at most take
            // rows are returned.
            return _unitOfWork.Transactions.History(organisationId, staffId, skip, take).ToList();
        }

        public List<string> GetRemovedTimesheetIds(long organisationId, List<string> ids)
        {
            // The repository decides which of the given ids count as removed. This method only
            // forwards the list and the organisation.
            return _unitOfWork.Transactions.GetRemovedTimesheetIds(organisationId, ids);
        }

        /// <summary>
        /// Saves one timer as a single time entry through the normal prepare and commit path.
        /// Missing stage or project ids are filled from the timer's task, and a zero rate falls
        /// back to the staff member's default rate.
        /// </summary>
        public Transaction SaveTimerAsTimesheetEntry(long organisationId, TimerTimesheetJson timerTimesheet)
        {
            if (timerTimesheet.StageId == 0 || timerTimesheet.ProjectId == 0)
            {
                // Looked up only when a stage or project id is zero. Both are then taken from the
                // task unless they were already given.
                var task = _taskService.GetById(organisationId, timerTimesheet.TaskId);
                if (timerTimesheet.StageId == 0) { timerTimesheet.StageId = task.StageId; }
                if (timerTimesheet.ProjectId == 0) { timerTimesheet.ProjectId = task.ProjectId; }
            }


            var transaction = timerTimesheet.TransactionFromJson();
            // Always 100, so PrepareTimesheets routes this entry to saveTime.
            transaction.TransactionTypeId = 100;
            var contact = _staffService.GetById(organisationId, timerTimesheet.Staff_Id);
            // Only a zero RateId triggers the fallback. A staff member with no default rate leaves
            // the rate unset.
            if (timerTimesheet.RateId == 0)
            {
                var primaryStaffRate = contact.StaffRates.Where(r => r.IsDefault).FirstOrDefault();
                if (primaryStaffRate != null)
                {
                    transaction.Rate = primaryStaffRate.Rate;
                    transaction.RateId = primaryStaffRate.RateId;
                }
            }

            var transactions = new List<Transaction>() { transaction };
            // Exactly one transaction goes in, so the first result is the only one. Its item is
            // the matched or newly created entity.
            var result = PrepareTimesheets(organisationId, transactions).FirstOrDefault();
            if (result.IsValid)
            {
                // Commit runs only when the single result is valid. An invalid result saves
                // nothing further and ends in the exception below.
                CommitTimesheets(organisationId, transactions);

                return result.Item;
            }
            else
            {
                // Throws a plain Exception carrying the message from saveTime.
                throw new Exception(result.Message);
            }
        }

        /// <summary>
        /// Maps a transaction's date to the matching day object of the summary. Every DayOfWeek
        /// value has a case, so the null return is reached only for values outside the enum's seven
        /// days.
        /// </summary>
        private TimesheetSummaryDay findSummaryDay(TimesheetSummary timesheetSummary, TransactionForTimesheetSummary transaction)
        {
            switch (transaction.Date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return timesheetSummary.Monday;
                case DayOfWeek.Tuesday:
                    return timesheetSummary.Tuesday;
                case DayOfWeek.Wednesday:
                    return timesheetSummary.Wednesday;
                case DayOfWeek.Thursday:
                    return timesheetSummary.Thursday;
                case DayOfWeek.Friday:
                    return timesheetSummary.Friday;
                case DayOfWeek.Saturday:
                    return timesheetSummary.Saturday;
                case DayOfWeek.Sunday:
                    return timesheetSummary.Sunday;
            }
            return null;
        }

        /// <summary>
        /// Decides whether an existing time entry needs an update. Any difference in the compared
        /// fields counts as a change. Office projects skip the rate and overtime comparison, so
        /// changing only those on an office project updates nothing.
        /// </summary>
        private bool didTimeChange(Transaction current, Transaction t)
        {
            // Reads current.Project, so the existing transaction must have its project loaded.
            if (current.Project.IsOfficeProject)
            {
                // A note difference is ignored when the stored entry has status 55 or 60. A null
                // incoming ExternalId is ignored too, so a caller that omits it does not trigger
                // an update.
                if (current.ProjectId == t.ProjectId &&
                    current.StageId == t.StageId &&
                    current.TaskId == t.TaskId &&
                    (current.Note == t.Note || current.StatusId == 55 || current.StatusId == 60) &&
                    current.Units == t.Units &&
                    (current.ExternalId == t.ExternalId || t.ExternalId == null))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Same comparison as the office branch, plus RateId and OvertimeId. A new rate
                // alone is enough to trigger an update.
                if (current.ProjectId == t.ProjectId &&
                    current.StageId == t.StageId &&
                    current.TaskId == t.TaskId &&
                    current.RateId == t.RateId &&
                    current.OvertimeId == t.OvertimeId &&
                    (current.Note == t.Note || current.StatusId == 55 || current.StatusId == 60) &&
                    current.Units == t.Units &&
                    (current.ExternalId == t.ExternalId || t.ExternalId == null))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Change test for cash entries. The stored EnteredTaxRuleId is compared with the incoming
        /// TaxRuleId, and the amount is compared as CostIncTax rather than Units. ExternalId is not
        /// compared.
        /// </summary>
        private bool didCashChange(Transaction current, Transaction t)
        {
            if (current.ProjectId == t.ProjectId &&
                current.StageId == t.StageId &&
                current.ExpenseTypeId == t.ExpenseTypeId &&
                current.EnteredTaxRuleId == t.TaxRuleId &&
                current.RateId == t.RateId &&
                (current.Note == t.Note || current.StatusId == 55 || current.StatusId == 60) &&
                current.CostIncTax == t.CostIncTax)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Change test for travel entries. Travel compares Units, TaskId and ExternalId, and, like
        /// cash, compares the stored EnteredTaxRuleId with the incoming TaxRuleId.
        /// </summary>
        private bool didTravelChange(Transaction current, Transaction t)
        {
            if (current.ProjectId == t.ProjectId &&
                current.StageId == t.StageId &&
                current.ExpenseTypeId == t.ExpenseTypeId &&
                current.RateId == t.RateId &&
                current.TaskId == t.TaskId &&
                current.EnteredTaxRuleId == t.TaxRuleId &&
                (current.Note == t.Note || current.StatusId == 55 || current.StatusId == 60) &&
                current.Units == t.Units &&
                (current.ExternalId == t.ExternalId || t.ExternalId == null))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// A negative TaskId -n on an incoming entry refers to standard timesheet task n. That id
        /// is replaced with the id of the stage task linked to n. If no such stage task exists, one
        /// is created from the standard task and saved at once.
        /// </summary>
        private void createAndLinkStandardTimesheetTasks(long organisationId, List<Transaction> transactions)
        {
            // Keyed by the negative id. Later transactions in the same batch with that id reuse
            // the mapping without another lookup.
            var mappedTasks = new Dictionary<long, long>();

            transactions.ForEach((transaction) =>
            {
                // A null TaskId reads as 0 and is left alone, as is any positive id.
                var taskId = transaction.TaskId.GetValueOrDefault(0);
                if (taskId < 0)
                {
                    if (mappedTasks.ContainsKey(taskId))
                    {
                        transaction.TaskId = mappedTasks[taskId];
                    }
                    else
                    {
                        // -1 * taskId turns the negative id back into the standard task id, so -7
                        // looks up standard task 7 within this stage.
                        var standardTask = _unitOfWork.Tasks.GetByTimesheetTaskAndStageId(organisationId, transaction.StageId, -1 * taskId);
                        if (standardTask != null)
                        {
                            mappedTasks.Add(taskId, standardTask.Id);
                            transaction.TaskId = standardTask.Id;
                        }
                        else
                        {
                            var newSort = 0L;
                            var standardTaskParent = _unitOfWork.TimesheetTasks.GetbyId(organisationId, -1 * taskId);
                            var stage = _unitOfWork.Stages.GetById(organisationId, transaction.StageId);
                            // If either the standard task or the stage is missing, nothing is
                            // created and the transaction keeps its negative TaskId.
                            if (standardTaskParent != null && stage != null)
                            {
                                // The new task goes after the last existing task in sort order.
                                // Sorts 1, 2 and 5 give 6. An empty stage starts at 1.
                                var lastProjectTask = stage.Tasks.OrderBy(t => t.Sort).LastOrDefault();
                                if (lastProjectTask == null)
                                {
                                    newSort = 1;
                                }
                                else
                                {
                                    newSort = lastProjectTask.Sort + 1;
                                }

                                // Name, active flag, utilised flag and colour are copied from the
                                // standard task. TimesheetTaskId records which standard task this
                                // one came from, so the lookup above finds it next time.
                                var task = _unitOfWork.Tasks.Create(organisationId, stage, newTask =>
                                {
                                    newTask.TimesheetTaskId = standardTaskParent.Id;
                                    newTask.ProjectId = transaction.ProjectId;
                                    newTask.OfficeId = stage.OfficeId;
                                    newTask.StageId = transaction.StageId;
                                    newTask.Name = standardTaskParent.Name;
                                    newTask.IsActive = standardTaskParent.IsActive;
                                    newTask.IsUtilised = standardTaskParent.IsUtilised;
                                    newTask.Color = standardTaskParent.Color;
                                    newTask.Sort = newSort;
                                });
                                
                                // API tasks are suppressed only for this save. The previous
                                // setting is put back afterwards, so the caller's setting is
                                // unchanged.
                                var before = _unitOfWork.SuppressAPITasks;
                                _unitOfWork.SuppressAPITasks = true;
                                // This save also writes any other changes already pending on the
                                // unit of work, not only the new task.
                                _unitOfWork.SaveChanges();
                                _unitOfWork.SuppressAPITasks = before;

                                // The id used here is the one the new task has after the save
                                // above.
                                mappedTasks.Add(taskId, task.Id);
                                transaction.TaskId = task.Id;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Matches the incoming time entry to the stored one with the same GroupId, calendar date
        /// and time type. Depending on whether a match exists and whether units are positive, it
        /// updates, deletes, creates or does nothing. Every path, including a failure, adds exactly
        /// one result.
        /// </summary>
        private void saveTime(long organisationId, long staffId, List<Transaction> currentTransactions, List<ValidationResult<Transaction>> results, Transaction t)
        {
            try
            {
                // If several stored entries match, only the first is used.
                var current = currentTransactions.Where((c) => c.GroupId == t.GroupId && c.Date.Date == t.Date.Date && c.TransactionTypeId == (long)TransactionType.Time).FirstOrDefault();
                // An existing entry with positive units is updated only when didTimeChange finds a
                // difference, so resaving an unchanged week writes nothing.
                if (current != null && t.Units > 0)
                {
                    if (didTimeChange(current, t))
                    {
                        _unitOfWork.Transactions.Update(organisationId, current.Id, false, (update) =>
                        {
                            update.ProjectId = t.ProjectId;
                            update.StageId = t.StageId;
                            update.TaskId = t.TaskId;
                            // A zero rate or overtime id means the stored value is kept rather
                            // than cleared.
                            if (t.RateId != 0) { update.RateId = t.RateId; }
                            if (t.OvertimeId != 0) { update.OvertimeId = t.OvertimeId; }
                            update.Note = t.Note;
                            update.Units = t.Units;
                            update.ExternalId = t.ExternalId;
                            // Compares the stored stage with the new one. Only a stage change can
                            // move the entry into or out of write-off status.
                            if (current.StageId != update.StageId)
                            {
                                updateTransactionStatus(current, update);
                            }

                            // New timer ids are appended to the stored list. Stored "a,b" plus
                            // incoming "c" becomes "a,b,c".
                            if (current.TimerIds != null)
                            {
                                update.TimerIds = $"{current.TimerIds},{t.TimerIds}";
                            }
                            else
                            {
                                update.TimerIds = t.TimerIds;
                            }
                        }, false, false, null);

                        if (t.TimerIds != null)
                        {
                            // Tells UpdateTimersAfterCommit to stamp the listed timers with this
                            // entry's id after the commit.
                            t.PostSaveUpdateTimer = true;
                        }
                    }
                }
                else if (current != null && t.Units <= 0)
                {
                    _unitOfWork.Transactions.Delete(organisationId, current.Id);

                    if (current.TimerIds != null)
                    {
                        // The id and timers of the deleted row are copied onto the incoming
                        // object. UpdateTimersAfterCommit can then detach those timers even though
                        // the row is gone.
                        t.Id = current.Id;
                        t.TimerIds = current.TimerIds;
                        t.PostSaveRemoveTimer = true;
                    }
                }
                else if (current == null && t.Units > 0)
                {
                    // t is replaced by the created entity, so the result below carries the new
                    // transaction rather than the input.
                    t = _unitOfWork.Transactions.Create(organisationId, (created) =>
                    {
                        created.ProjectId = t.ProjectId;
                        // The type is fixed at 100 whatever the input said.
                        created.TransactionTypeId = 100;
                        created.GroupId = t.GroupId;
                        created.StaffId = staffId;
                        created.Date = t.Date;
                        created.Note = t.Note;
                        created.StageId = t.StageId;
                        created.TaskId = t.TaskId;
                        if (t.RateId != 0) { created.RateId = t.RateId; }
                        if (t.OvertimeId != 0) { created.OvertimeId = t.OvertimeId; }
                        created.Units = t.Units;
                        if (t.TimerIds != null)
                        {
                            created.TimerIds = t.TimerIds;
                        }
                        created.ExternalId = t.ExternalId;
                        created.SourceApplication = t.SourceApplication;
                    });
                    // Flagged on the created entity, which is the object returned in results and
                    // read later by splitWeekTime.
                    if (t.TimerIds != null)
                    {
                        t.PostSaveUpdateTimer = true;
                    }
                }

                // An empty message marks success. The case with no stored entry and no units still
                // reaches here and is reported as a success.
                results.Add(new ValidationResult<Transaction>(t, "", t.ExternalId));
            }
            catch (Exception e)
            {
                // Errors are captured per entry, so other days and other rows still get processed.
                results.Add(new ValidationResult<Transaction>(t, e.Message, t.ExternalId));
            }
        }

        /// <summary>
        /// Updates stored entries by id instead of matching by group and date. Date and StaffId may
        /// also change. Positive units update the entry and anything else deletes it. Like
        /// PrepareTimesheets, it does not save; CommitTimesheets must follow.
        /// </summary>
        public List<ValidationResult<Transaction>> UpdateTimesheets(long organisationId, List<Transaction> transactions)
        {
            var results = new List<ValidationResult<Transaction>>();
            // All targets are loaded in one query. Ids that are not found produce an error result
            // and are skipped.
            var currentTransactions = _unitOfWork.Transactions.GetMultipleById(organisationId, transactions.Select(t => t.Id).ToList(), true, true).ToList();
            Transaction existingTransaction = null;
            foreach (var transaction in transactions)
            {
                try
                {
                    existingTransaction = currentTransactions.FirstOrDefault(t => t.Id == transaction.Id);
                    if (existingTransaction == null)
                    {
                        results.Add(new ValidationResult<Transaction>(transaction, $"No transaction found with Transaction ID: {transaction.Id}", transaction.ExternalId));
                        continue;
                    }

                    // Unlike saveTime, there is no change check. Every entry with positive units
                    // is rewritten.
                    if (transaction.Units > 0)
                    {
                        _unitOfWork.Transactions.Update(organisationId, transaction.Id, false, (update) =>
                        {
                            update.Date = transaction.Date;
                            update.ProjectId = transaction.ProjectId;
                            update.StageId = transaction.StageId;
                            update.TaskId = transaction.TaskId;
                            if (transaction.RateId != 0) { update.RateId = transaction.RateId; }
                            if (transaction.OvertimeId != 0) { update.OvertimeId = transaction.OvertimeId; }
                            update.Note = transaction.Note;
                            update.Units = transaction.Units;
                            update.ExternalId = transaction.ExternalId;
                            update.StaffId = transaction.StaffId;
                            // A stage change can flip the entry's write-off status through
                            // updateTransactionStatus.
                            if (existingTransaction.StageId != update.StageId)
                            {
                                updateTransactionStatus(existingTransaction, update);
                            }

                            if (existingTransaction.TimerIds != null)
                            {
                                // Incoming timer ids are appended to the stored list, as in
                                // saveTime.
                                update.TimerIds = $"{existingTransaction.TimerIds},{transaction.TimerIds}";
                            }
                            else
                            {
                                update.TimerIds = transaction.TimerIds;
                            }
                        }, false, false, null);

                        if (transaction.TimerIds != null)
                        {
                            transaction.PostSaveUpdateTimer = true;
                        }
                    }
                    else
                    {
                        // Zero or negative units delete the stored entry.
                        _unitOfWork.Transactions.Delete(organisationId, existingTransaction.Id);

                        if (existingTransaction.TimerIds != null)
                        {
                            // The stored id and timer list are copied so UpdateTimersAfterCommit
                            // can detach the timers after the commit.
                            transaction.Id = existingTransaction.Id;
                            transaction.TimerIds = existingTransaction.TimerIds;
                            transaction.PostSaveRemoveTimer = true;
                        }
                    }

                    // On success the result carries the stored entity. On failure it carries the
                    // incoming one.
                    results.Add(new ValidationResult<Transaction>(existingTransaction, "", transaction.ExternalId));
                }
                catch (Exception e)
                {
                    //Revert the transaction that failed and then continue the loop
                    _unitOfWork.MarkEntityAsUnmodified(existingTransaction);
                    // The entity is first reverted with MarkEntityAsUnmodified, so a half-applied
                    // update is not saved by the later commit. The loop then continues with the
                    // next entry.
                    results.Add(new ValidationResult<Transaction>(transaction, e.Message, transaction.ExternalId));
                }
            }
            return results;
        }

        /// <summary>
        /// Each comma-separated id is looked up in the table store. Found timers get the timesheet
        /// id and are written back at once, and ids with no timer are skipped.
        /// </summary>
        private void storeIdInTimer(string timerIds, long timesheetId)
        {
            var timerIdList = timerIds.Split(',').ToList();
            timerIdList.ForEach((timerIdString) =>
            {
                var timer = _table.UserTimers.GetById(timerIdString);
                if (timer != null)
                {
                    timer.TimesheetId = timesheetId;
                    _table.UserTimers.Update(timer);
                }
            });
        }

        private void removeIdFromTimers(long id)
        {
            // Searches only the current user's timers. Each timer pointing at the given
            // transaction id is reset to 0.
            var timerList = _table.UserTimers.GetAllTimersForUser(_unitOfWork.CurrentUser.UserName).Where(s => s.TimesheetId == id).ToList();
            timerList.ForEach((timer) =>
            {
                timer.TimesheetId = 0;
                _table.UserTimers.Update(timer);
            });
        }

        /// <summary>
        /// Cash counterpart of saveTime. Presence is judged by CostIncTax instead of Units, and
        /// Units is forced to at least 1 on both create and update.
        /// </summary>
        private void saveCash(long organisationId, long staffId, List<Transaction> currentTransactions, List<ValidationResult<Transaction>> results, Transaction t)
        {
            try
            {
                // Matched by GroupId, calendar date and cash type. The first match wins.
                var current = currentTransactions.Where((c) => c.GroupId == t.GroupId && c.Date.Date == t.Date.Date && c.TransactionTypeId == (long)TransactionType.Cash).FirstOrDefault();
                // A positive amount with a stored entry updates it, but only when didCashChange
                // finds a difference.
                if (current != null && t.CostIncTax > 0)
                {
                    if (didCashChange(current, t))
                    {
                        _unitOfWork.Transactions.Update(organisationId, current.Id, false, (update) =>
                        {
                            update.ProjectId = t.ProjectId;
                            update.StageId = t.StageId;
                            update.ExpenseTypeId = t.ExpenseTypeId;
                            // The incoming TaxRuleId is stored as both the entered and the applied
                            // tax rule.
                            update.EnteredTaxRuleId = t.TaxRuleId;
                            update.TaxRuleId = t.TaxRuleId;
                            if (t.RateId != 0) { update.RateId = t.RateId; }
                            update.Note = t.Note;
                            update.CostIncTax = t.CostIncTax;
                            // Units are overwritten only by a positive incoming value. If the
                            // stored value ends up at or below zero, it becomes 1, so a zero-unit
                            // entry from splitWeekCash still saves as 1.
                            if (t.Units > 0)
                            {
                                update.Units = t.Units;
                            }

                            if (update.Units <= 0)
                            {
                                update.Units = 1;
                            }
                            if (current.StageId != update.StageId)
                            {
                                updateTransactionStatus(current, update);
                            }
                            update.ExternalId = t.ExternalId;
                        }, false, false, null);
                    }
                }
                else if (current != null && t.CostIncTax <= 0)
                {
                    _unitOfWork.Transactions.Delete(organisationId, current.Id);
                }
                else if (current == null && t.CostIncTax > 0)
                {
                    _unitOfWork.Transactions.Create(organisationId, (created) =>
                    {
                        created.ProjectId = t.ProjectId;
                        created.TransactionTypeId = 200;
                        created.GroupId = t.GroupId;
                        created.StaffId = staffId;
                        created.Date = t.Date;
                        created.Note = t.Note;
                        created.StageId = t.StageId;
                        created.ExpenseTypeId = t.ExpenseTypeId;
                        created.EnteredTaxRuleId = t.TaxRuleId;
                        created.TaxRuleId = t.TaxRuleId;
                        if (t.RateId != 0) { created.RateId = t.RateId; }
                        created.CostIncTax = t.CostIncTax;
                        // Units of 0 or less become 1. The value from splitWeekCash is always 0,
                        // so new cash entries always get 1.
                        created.Units = t.Units <= 0 ? 1 : t.Units;
                        created.ExternalId = t.ExternalId;
                        created.SourceApplication = t.SourceApplication;
                    });
                }

                // Success results carry the input object, not the created entity, because t is not
                // replaced here.
                results.Add(new ValidationResult<Transaction>(t, "", t.ExternalId));
            }
            catch (Exception e)
            {
                results.Add(new ValidationResult<Transaction>(t, e.Message, t.ExternalId));
            }
        }

        /// <summary>
        /// Travel counterpart of saveTime. Presence is judged by Units, the change test is
        /// didTravelChange, and the task id is carried through.
        /// </summary>
        private void saveTravel(long organisationId, long staffId, List<Transaction> currentTransactions, List<ValidationResult<Transaction>> results, Transaction t)
        {
            try
            {
                // Matched by GroupId, calendar date and travel type. The first match wins.
                var current = currentTransactions.Where((c) => c.GroupId == t.GroupId && c.Date.Date == t.Date.Date && c.TransactionTypeId == (long)TransactionType.Travel).FirstOrDefault();
                if (current != null && t.Units > 0)
                {
                    // An unchanged entry is skipped, so resaving the same week leaves stored
                    // travel untouched.
                    if (didTravelChange(current, t))
                    {
                        _unitOfWork.Transactions.Update(organisationId, current.Id, false, (update) =>
                        {
                            update.ProjectId = t.ProjectId;
                            update.StageId = t.StageId;
                            update.ExpenseTypeId = t.ExpenseTypeId;
                            // A zero rate keeps the stored rate on update. The create branch below
                            // copies RateId as given, even when it is 0.
                            if (t.RateId != 0) { update.RateId = t.RateId; }
                            update.TaskId = t.TaskId;
                            update.EnteredTaxRuleId = t.TaxRuleId;
                            update.TaxRuleId = t.TaxRuleId;
                            update.ExternalId = t.ExternalId;
                            update.Note = t.Note;
                            update.Units = t.Units;
                            // A stage change can flip the write-off status, as in the other save
                            // helpers.
                            if (current.StageId != update.StageId)
                            {
                                updateTransactionStatus(current, update);
                            }
                        }, false, false, null);
                    }
                }
                else if (current != null && t.Units <= 0)
                {
                    // Zero or negative units delete the stored travel entry.
                    _unitOfWork.Transactions.Delete(organisationId, current.Id);
                }
                else if (current == null && t.Units > 0)
                {
                    _unitOfWork.Transactions.Create(organisationId, (created) =>
                    {
                        created.ProjectId = t.ProjectId;
                        created.TransactionTypeId = 300;
                        created.GroupId = t.GroupId;
                        created.StaffId = staffId;
                        created.Date = t.Date;
                        created.Note = t.Note;
                        created.StageId = t.StageId;
                        created.ExpenseTypeId = t.ExpenseTypeId;
                        // Copied without the zero check used on update.
                        created.RateId = t.RateId;
                        created.EnteredTaxRuleId = t.TaxRuleId;
                        created.TaxRuleId = t.TaxRuleId;
                        created.Units = t.Units;
                        created.ExternalId = t.ExternalId;
                        created.TaskId = t.TaskId;
                        created.SourceApplication = t.SourceApplication;
                    });
                }

                // The result carries the input object, as in saveCash.
                results.Add(new ValidationResult<Transaction>(t, "", t.ExternalId));
            }
            catch (Exception e)
            {
                results.Add(new ValidationResult<Transaction>(t, e.Message, t.ExternalId));
            }
        }

        #region Weekly Timesheet

        /// <summary>
        /// Converts transactions to time summaries for weekly display
        /// </summary>
        /// <param name="data">data where the times will be added</param>
        /// <param name="t">transaction data for the time</param>
        private void convertToWeeklyTime(WeeklyTimesheetSummary data, Transaction t)
        {
            // A transaction with no GroupId gets a fresh GUID. It therefore always becomes its own
            // row and never merges with another.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Transactions that share a GroupId collapse into one row, and each adds its units to
            // its own weekday. Two Monday entries of 2 and 3 give Mon = 5.
            var time = data.Time.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (time == null)
            {
                // Project and Stage are read without null checks, so both must be loaded. Rate,
                // task and overtime fall back to 0 and an empty string.
                time = new TimeSummary
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    TaskId = t.Task != null ? t.Task.Id : 0,
                    Task = t.Task != null ? t.Task.Name : "",
                    Note = t.Note,
                    StatusId = t.StatusId,
                    OvertimeId = t.Overtime != null ? t.Overtime.Id : 0,
                    Overtime = t.Overtime != null ? t.Overtime.Name : ""
                };
                data.Time.Add(time);
            }

            // Only one of these seven tests can match a given date.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                time.Mon += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                time.Tue += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                time.Wed += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                time.Thu += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                time.Fri += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                time.Sat += t.Units;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                time.Sun += t.Units;
            }
        }

        /// <summary>
        /// Converts transactions to Cash summaries for weekly display
        /// </summary>
        /// <param name="data">data where the cashes will be added</param>
        /// <param name="t">transaction data for the Cash</param>
        private void convertToWeeklyCash(WeeklyTimesheetSummary data, Transaction t)
        {
            // A GUID is assigned so the entry forms its own row.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Grouped by GroupId. Amounts are summed from CostIncTax, so the row shows totals
            // including tax.
            var Cash = data.Cash.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (Cash == null)
            {
                // The tax rule shown is EnteredTaxRule, the rule entered by the user, not TaxRule.
                Cash = new CashSummary
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    ExpenseTypeId = t.ExpenseType != null ? t.ExpenseType.Id : 0,
                    ExpenseType = t.ExpenseType != null ? t.ExpenseType.Name : "",
                    TaxRuleId = t.EnteredTaxRule != null ? t.EnteredTaxRule.Id : 0,
                    TaxRule = t.EnteredTaxRule != null ? t.EnteredTaxRule.Description : "",
                    Note = t.Note,
                    StatusId = t.StatusId
                };
                data.Cash.Add(Cash);
            }

            // Each day's cash total is the sum of CostIncTax for that weekday in the group.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                Cash.Mon += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                Cash.Tue += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                Cash.Wed += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                Cash.Thu += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                Cash.Fri += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                Cash.Sat += t.CostIncTax;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                Cash.Sun += t.CostIncTax;
            }
        }

        /// <summary>
        /// Converts transactions to Travel summaries for weekly display
        /// </summary>
        /// <param name="data">data where the travels will be added</param>
        /// <param name="t">transaction data for the Travel</param>
        private void convertToWeeklyTravel(WeeklyTimesheetSummary data, Transaction t)
        {
            // A GUID is assigned so an ungrouped travel entry still gets a row.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Grouped by GroupId. Each day keeps both summed units and summed Cost.
            var Travel = data.Travel.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (Travel == null)
            {
                Travel = new TravelSummary
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    ExpenseTypeId = t.ExpenseType != null ? t.ExpenseType.Id : 0,
                    ExpenseType = t.ExpenseType != null ? t.ExpenseType.Name : "",
                    Note = t.Note,
                    StatusId = t.StatusId
                };
                data.Travel.Add(Travel);
            }

            // Units and Cost are summed separately. Two Monday trips of 10 and 5 units costing 8
            // and 4 give Mon = 15 and MonValue = 12.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                Travel.Mon += t.Units;
                Travel.MonValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                Travel.Tue += t.Units;
                Travel.TueValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                Travel.Wed += t.Units;
                Travel.WedValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                Travel.Thu += t.Units;
                Travel.ThuValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                Travel.Fri += t.Units;
                Travel.FriValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                Travel.Sat += t.Units;
                Travel.SatValue += t.Cost;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                Travel.Sun += t.Units;
                Travel.SunValue += t.Cost;
            }
        }

        /// <summary>
        /// Changes status only when the stage moves across the write-off boundary. Leaving a
        /// write-off stage resets the write-off details and sets Draft. Entering one sets Actioned
        /// and records write-off details with a null argument. Moves between two write-off stages,
        /// or between two other stages, leave the status alone.
        /// </summary>
        private void updateTransactionStatus(Transaction current, Transaction updated)
        {
            // Looks up the new stage using the updated entity's own organisation id. current.Stage
            // must already be loaded for the comparison below.
            var stage = _unitOfWork.Stages.GetById(updated.OrganisationId, updated.StageId);
            if (current.Stage.FeeTypeId == (long)FeeType.WriteOff && stage.FeeTypeId != (long)FeeType.WriteOff)
            {
                updated.StatusId = TransactionStatus.Draft;
                _unitOfWork.Transactions.ResetTransactionWriteOffDetails(updated);
            }
            else if (stage.FeeTypeId == (long)FeeType.WriteOff && current.Stage.FeeTypeId != (long)FeeType.WriteOff)
            {
                updated.StatusId = TransactionStatus.Actioned;
                _unitOfWork.Transactions.SetTransactionWriteOffDetails(updated, null);
            }
        }

        private decimal convertTimerDurationToUnits(decimal duration)
        {
            // Divides by 3600 and rounds to two decimal places. 5400 gives 1.5 and 1000 gives
            // 0.28. Decimal Math.Round uses banker's rounding by default, so exact midpoints go to
            // the even digit.
            return Math.Round((duration / new decimal(3600)), 2);
        }

        /// <summary>
        /// Builds the editable week view for one staff member: who it is, which week, previous and
        /// next week, which days are locked, default overtime and tax rules, and grouped rows.
        /// currentUser.Id is passed wherever an organisation id is expected. The method can create
        /// a tax-exempt rule as a side effect.
        /// </summary>
        public WeeklyTimesheetJson GetTimesheetsWeek(OrganisationUser currentUser, long contactId = 0, int? dateAsInt = 0)
        {
            var data = new WeeklyTimesheetJson();
            // A contact id of 0 means the current user's own contact.
            if (contactId == 0)
            {
                contactId = currentUser.ContactId;
            }
            // True only when the contact exists and has a default staff rate.
            data.HasPrimaryRate = false;
            var contact = _staffService.GetById(currentUser.Id, contactId);
            if (contact != null)
            {
                var primaryStaffRate = contact.StaffRates.Where(s => s.IsDefault).FirstOrDefault();
                if (primaryStaffRate != null)
                {
                    data.HasPrimaryRate = true;
                }
            }
            
            data.StaffId = contactId;
            var staff = _unitOfWork.Staff.GetById(currentUser.Id, contactId);
            // Falls back to the current user's full name when no staff record is found.
            data.Staff = staff != null ? staff.Name : currentUser.FullName;
            // Both null and 0 mean the current week. The default argument of 0 therefore opens on
            // the week that contains the user's today.
            data.Date = DateOrCurrentFirstDayOfTheWeek(dateAsInt);
            data.DateAsInt = data.Date.DateToInt();
            // Navigation values are plus and minus seven days from the week's first day, as date
            // integers.
            data.NextDateAsInt = data.Date.AddDays(7).DateToInt();
            data.PreviousDateAsInt = data.Date.AddDays(-7).DateToInt();
            data.DateDisplay = data.Date.ToString("ddd d, MMM yyyy");
            // The currency symbol comes from RegionInfo built from the current thread's UI culture
            // LCID.
            data.CurrencySymbol = new System.Globalization.RegionInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.LCID).CurrencySymbol;

            var firstDay = data.Date.FirstDayOfWeek();
            // Each day is checked separately through IsDayLocked, so a week can be partly locked.
            data.LockedMonday = IsDayLocked(currentUser.Id, firstDay);
            data.LockedTuesday = IsDayLocked(currentUser.Id, firstDay.AddDays(1));
            data.LockedWednesday = IsDayLocked(currentUser.Id, firstDay.AddDays(2));
            data.LockedThursday = IsDayLocked(currentUser.Id, firstDay.AddDays(3));
            data.LockedFriday = IsDayLocked(currentUser.Id, firstDay.AddDays(4));
            data.LockedSaturday = IsDayLocked(currentUser.Id, firstDay.AddDays(5));
            data.LockedSunday = IsDayLocked(currentUser.Id, firstDay.AddDays(6));

            data.FirstDayAsInt = data.Date.FirstDayOfWeek().DateToInt();
            data.LastDayAsInt = data.Date.LastDayOfWeek().DateToInt();

            // Always false in this method. Only the default overtime is filled in.
            data.HasOvertimeRates = false;
            // Only set when a default overtime exists. Otherwise the default overtime fields stay
            // unset.
            var overtime = _overtimeService.GetDefault(currentUser.Id);
            if (overtime != null)
            {
                data.DefaultOvertimeId = overtime.Id;
                data.DefaultOvertime = overtime.Name;
            }

            // First tax rule that is both default and active. If there is none, the default tax
            // fields stay unset.
            var primaryTaxRule = _taxService.FindAll(currentUser.Id).Where(t => t.IsDefault == true && t.IsActive == true).FirstOrDefault();
            if (primaryTaxRule != null)
            {
                data.DefaultTaxRule = primaryTaxRule.Description;
                data.DefaultTaxRuleCode = primaryTaxRule.Code;
                data.DefaultTaxRuleId = primaryTaxRule.Id;
            }

            // try and find a Tax Exempt rule that is active
            var taxExemptRule  = _taxService.FindAll(currentUser.Id).Where(t => t.TaxLines.All(line => line.Rate == 0) && t.IsActive == true).FirstOrDefault();
            // A rule counts as tax-exempt when every tax line has rate 0. All is true on an empty
            // list, so an active rule with no lines also qualifies.
            if (taxExemptRule != null)
            {
                data.DefaultTaxFreeRule = taxExemptRule.Description;
                data.DefaultTaxFreeRuleCode = taxExemptRule.Code;
                data.DefaultTaxFreeRuleId = taxExemptRule.Id;
            }
            else // otherwise create a Tax Exempt rule
            {
                // since we cant update active on non modifyable tax rule we cant flag it as active anywhere now. Instead we will force creation of a new rule
                taxExemptRule = _taxService.CreateTaxExemptRule(currentUser.Id);
                // If no active exempt rule was found, a new one is created on every call.
                data.DefaultTaxFreeRule = taxExemptRule.Description;
                data.DefaultTaxFreeRuleCode = taxExemptRule.Code;
                data.DefaultTaxFreeRuleId = taxExemptRule.Id;
            }

            // Transactions are loaded for the staff member's week and sorted by project number,
            // stage name and creation time. The last transaction in this order supplies each day's
            // note and change flags.
            GetStaffTransactionsByWeek(firstDay, currentUser.Id, data.StaffId).ToList().OrderBy(t => t.Project.Number).ThenBy(t => t.Stage.Name).ThenBy(t => t.CreatedDate).ToList().ForEach((t) =>
            {
                if (t.TransactionTypeId == (long)TransactionType.Time)
                {
                    convertToWeeklyTime(data, t);
                }
                else if (t.TransactionTypeId == (long)TransactionType.Cash)
                {
                    convertToWeeklyCash(data, t);
                }
                else if (t.TransactionTypeId == (long)TransactionType.Travel)
                {
                    convertToWeeklyTravel(data, t);
                }
            });

            return data;
        }

        /// <summary>
        /// Get the current date or specified date
        /// </summary>
        /// <returns></returns>
        protected DateTime DateOrCurrentFirstDayOfTheWeek(int? date = null)
        {
            // A null or zero date means the current user's today. Any other value is turned into a
            // date with IntToDate. Either way the result is moved to the first day of its week.
            DateTime firstDay;
            if (date.GetValueOrDefault() == 0)
            {
                firstDay = _unitOfWork.CurrentUser.UserNow.FirstDayOfWeek();
            }
            else
            {
                firstDay = date.Value.IntToDate().FirstDayOfWeek();
            }
            return firstDay;
        }

        /// <summary>
        /// Converts transactions to time summaries for weekly display
        /// </summary>
        /// <param name="data">data where the times will be added</param>
        /// <param name="t">transaction data for the time</param>
        private void convertToWeeklyTime(WeeklyTimesheetJson data, Transaction t)
        {
            // A GUID is assigned when GroupId is empty. The same object is changed, so the
            // transaction keeps the new id.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Rows are keyed by GroupId. Later transactions in the group add their units to the
            // same row.
            var time = data.Time.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (time == null)
            {
                // Phase is filled only when the stage has a PhaseId, and then Phase must be
                // loaded. Rate, task and overtime fall back to 0 and an empty string.
                time = new Time
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    Phase = t.Stage.PhaseId == null ? "" : t.Stage.Phase.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    TaskId = t.Task != null ? t.Task.Id : 0,
                    Task = t.Task != null ? t.Task.Name : "",
                    StatusId = t.StatusId,
                    OvertimeId = t.Overtime != null ? t.Overtime.Id : 0,
                    Overtime = t.Overtime != null ? t.Overtime.Name : ""
                };
                data.Time.Add(time);
            }

            // Units add up, but Note, CanChange and CanChangeMessage are overwritten. With two
            // Monday entries in a group, the row shows their summed units and the second entry's
            // note and change flags.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                time.Mon += t.Units;
                time.MonNote = t.Note;
                time.MonCanChange = t.CanChange;
                time.MonCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                time.Tue += t.Units;
                time.TueNote = t.Note;
                time.TueCanChange = t.CanChange;
                time.TueCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                time.Wed += t.Units;
                time.WedNote = t.Note;
                time.WedCanChange = t.CanChange;
                time.WedCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                time.Thu += t.Units;
                time.ThuNote = t.Note;
                time.ThuCanChange = t.CanChange;
                time.ThuCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                time.Fri += t.Units;
                time.FriNote = t.Note;
                time.FriCanChange = t.CanChange;
                time.FriCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                time.Sat += t.Units;
                time.SatNote = t.Note;
                time.SatCanChange = t.CanChange;
                time.SatCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                time.Sun += t.Units;
                time.SunNote = t.Note;
                time.SunCanChange = t.CanChange;
                time.SunCanChangeMessage = t.CanChangeMessage;
            }
        }

        /// <summary>
        /// Converts transactions to Cash summaries for weekly display
        /// </summary>
        /// <param name="data">data where the cashes will be added</param>
        /// <param name="t">transaction data for the Cash</param>
        private void convertToWeeklyCash(WeeklyTimesheetJson data, Transaction t)
        {
            // An empty GroupId gets a new GUID, which starts a row of its own.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Rows are keyed by GroupId, and the first transaction of a group sets its descriptive
            // fields.
            var cash = data.Cash.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (cash == null)
            {
                cash = new Cash
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    Phase = t.Stage.PhaseId == null ? "" : t.Stage.Phase.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    ExpenseTypeId = t.ExpenseType != null ? t.ExpenseType.Id : 0,
                    ExpenseType = t.ExpenseType != null ? t.ExpenseType.Name : "",
                    TaxRuleId = t.EnteredTaxRule != null ? t.EnteredTaxRule.Id : 0,
                    TaxRule = t.EnteredTaxRule != null ? t.EnteredTaxRule.Description : "",
                    StatusId = t.StatusId
                };
                // The rate type is looked up through the rate service only when a rate is loaded.
                // Its name is left unset if the lookup returns null.
                if (t.Rate != null)
                {
                    cash.RateTypeId = t.Rate.TypeId;
                    var rateType = _rateService.GetRateTypeById(cash.RateTypeId);
                    if (rateType != null)
                    {
                        cash.RateType = rateType.Name;
                    }
                }
                // The display value is taken from RateVariation when one is present.
                if (t.RateVariation != null)
                {
                    cash.RateDisplayValue = t.RateVariation.DisplayValue;
                }
                data.Cash.Add(cash);
            }

            // CostIncTax is summed per day. Note and the change flags come from the last
            // transaction on that day.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                cash.Mon += t.CostIncTax;
                cash.MonNote = t.Note;
                cash.MonCanChange = t.CanChange;
                cash.MonCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                cash.Tue += t.CostIncTax;
                cash.TueNote = t.Note;
                cash.TueCanChange = t.CanChange;
                cash.TueCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                cash.Wed += t.CostIncTax;
                cash.WedNote = t.Note;
                cash.WedCanChange = t.CanChange;
                cash.WedCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                cash.Thu += t.CostIncTax;
                cash.ThuNote = t.Note;
                cash.ThuCanChange = t.CanChange;
                cash.ThuCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                cash.Fri += t.CostIncTax;
                cash.FriNote = t.Note;
                cash.FriCanChange = t.CanChange;
                cash.FriCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                cash.Sat += t.CostIncTax;
                cash.SatNote = t.Note;
                cash.SatCanChange = t.CanChange;
                cash.SatCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                cash.Sun += t.CostIncTax;
                cash.SunNote = t.Note;
                cash.SunCanChange = t.CanChange;
                cash.SunCanChangeMessage = t.CanChangeMessage;
            }
        }

        /// <summary>
        /// Converts transactions to Travel summaries for weekly display
        /// </summary>
        /// <param name="data">data where the travels will be added</param>
        /// <param name="t">transaction data for the Travel</param>
        private void convertToWeeklyTravel(WeeklyTimesheetJson data, Transaction t)
        {
            // An empty GroupId gets a new GUID, which starts a row of its own.
            if (String.IsNullOrEmpty(t.GroupId))
            {
                t.GroupId = Guid.NewGuid().ToString();
            }
            // Rows are keyed by GroupId. Unlike cash, the tax rule shown is TaxRule, with
            // TaxRuleId copied directly.
            var travel = data.Travel.Where(o => o.GroupId == t.GroupId).FirstOrDefault();
            if (travel == null)
            {
                travel = new Travel
                {
                    GroupId = t.GroupId,
                    ProjectId = t.ProjectId,
                    Project = t.Project.Name,
                    ProjectNumber = t.Project.Number,
                    StageId = t.StageId,
                    Stage = t.Stage.Name,
                    Phase = t.Stage.PhaseId == null ? "" : t.Stage.Phase.Name,
                    RateId = t.Rate != null ? t.Rate.Id : 0,
                    Rate = t.Rate != null ? t.Rate.Name : "",
                    TaxRule = t.TaxRule != null ? t.TaxRule.Description : "",
                    TaxRuleId = t.TaxRuleId,
                    ExpenseTypeId = t.ExpenseType != null ? t.ExpenseType.Id : 0,
                    ExpenseType = t.ExpenseType != null ? t.ExpenseType.Name : "",
                    StatusId = t.StatusId
                };
                data.Travel.Add(travel);
            }

            // Units and Cost are summed per day, while Note and the change flags come from the
            // day's last transaction.
            if (t.Date.DayOfWeek == DayOfWeek.Monday)
            {
                travel.Mon += t.Units;
                travel.MonNote = t.Note;
                travel.MonValue += t.Cost;
                travel.MonCanChange = t.CanChange;
                travel.MonCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Tuesday)
            {
                travel.Tue += t.Units;
                travel.TueNote = t.Note;
                travel.TueValue += t.Cost;
                travel.TueCanChange = t.CanChange;
                travel.TueCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                travel.Wed += t.Units;
                travel.WedNote = t.Note;
                travel.WedValue += t.Cost;
                travel.WedCanChange = t.CanChange;
                travel.WedCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Thursday)
            {
                travel.Thu += t.Units;
                travel.ThuNote = t.Note;
                travel.ThuValue += t.Cost;
                travel.ThuCanChange = t.CanChange;
                travel.ThuCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Friday)
            {
                travel.Fri += t.Units;
                travel.FriNote = t.Note;
                travel.FriValue += t.Cost;
                travel.FriCanChange = t.CanChange;
                travel.FriCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                travel.Sat += t.Units;
                travel.SatNote = t.Note;
                travel.SatValue += t.Cost;
                travel.SatCanChange = t.CanChange;
                travel.SatCanChangeMessage = t.CanChangeMessage;
            }
            if (t.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                travel.Sun += t.Units;
                travel.SunNote = t.Note;
                travel.SunValue += t.Cost;
                travel.SunCanChange = t.CanChange;
                travel.SunCanChangeMessage = t.CanChangeMessage;
            }
        }

        /// <summary>
        /// Save Weekly Timesheet
        /// </summary>
        /// <param name="currentUser"></param>
        /// <param name="id">id of person who is having timesheets saved</param>
        /// <param name="model">the timesheet data</param>
        public void SaveTimesheetsWeek(OrganisationUser currentUser, long id, WeeklyTimesheetJson model)
        {
            // Every row is split into seven day entries and prepared. If any row reports an error,
            // the method throws before committing. Otherwise it commits all prepared entries and
            // then updates timer links. A failed save still leaves any changes made while
            // preparing pending on the unit of work.
            var timing = new MeasureDuration("Timesheet Week Save", true);
            var transactionsToUpdate = new List<Transaction>();
            var timersToUpdate = new List<Transaction>();

            // An id of 0 saves the current user's own contact.
            if (id == 0)
            {
                id = currentUser.ContactId;
            }

            // Time rows are the only ones whose entries can need timer linking afterwards, so only
            // their results are gathered here.
            model.Time.ForEach((t) =>
            {
                timersToUpdate.AddRange(splitWeekTime(id, model, transactionsToUpdate, t, currentUser));
            });
            model.Cash.ForEach((c) =>
            {
                splitWeekCash(id, model, transactionsToUpdate, c, currentUser);
            });
            model.Travel.ForEach((c) =>
            {
                splitWeekTravel(id, model, transactionsToUpdate, c, currentUser);
            });

            // The first error of each row is kept in its Error field. One failing row stops the
            // whole week from being committed.
            if (model.Time.Where(o => !String.IsNullOrEmpty(o.Error)).Count() > 0 || model.Cash.Where(o => !String.IsNullOrEmpty(o.Error)).Count() > 0
                || model.Travel.Where(o => !String.IsNullOrEmpty(o.Error)).Count() > 0)
            {
                timing.Stop();
                throw new InvalidOperationException("Model errors found");
            }

            timing.Progress("Prepared");
            // The organisation id is currentUser.Id, as in GetTimesheetsWeek. Only the ProjectId
            // of these entries is read.
            CommitTimesheets(currentUser.Id, transactionsToUpdate);
            timing.Progress("Committed");
            // Runs after the commit so created entries have ids to store on their timers.
            UpdateTimersAfterCommit(currentUser.Id, id, timersToUpdate);
            timing.Progress("Timers Updated");
            timing.Stop();
        }

        /// <summary>
        /// Turns one weekly travel row into seven day entries and prepares them together. The row's
        /// first error goes into travel.Error and all seven entries are added for commit. A given
        /// TaskId that is not found throws, and nothing catches it, so the whole save stops.
        /// </summary>
        private void splitWeekTravel(long id, WeeklyTimesheetJson model, List<Transaction> transactionsToUpdate, Travel travel, OrganisationUser currentUser)
        {
            // A new row gets a GUID, so its seven days share one GroupId and match each other on
            // later saves.
            if (String.IsNullOrEmpty(travel.GroupId))
            {
                travel.GroupId = Guid.NewGuid().ToString();
            }
            if (travel.TaskId.HasValue)
            {
                var task = _taskService.GetById(currentUser.Id, travel.TaskId.Value);
                if (task == null)
                {
                    throw new Exception("Invalid Task Id");
                }
            }

            // Monday's entry sets every shared field. The date is the first day of the week from
            // model.DateAsInt.
            Transaction monTran = new Transaction
            {
                TransactionTypeId = 300,
                GroupId = travel.GroupId,
                ProjectId = travel.ProjectId,
                StageId = travel.StageId,
                StaffId = id,
                ExpenseTypeId = travel.ExpenseTypeId,
                TaxRuleId = travel.TaxRuleId,
                RateId = travel.RateId,
                Note = travel.MonNote,
                StatusId = travel.StatusId,
                Date = model.DateAsInt.IntToDate().FirstDayOfWeek(),
                Units = travel.Mon,
                TaskId = travel.TaskId,
                SourceApplication = model.SourceApplication
            };
            // Each other day is a copy of Monday with its own offset, units and note. Tuesday is
            // the first day plus 1 and Sunday plus 6.
            Transaction tueTran = monTran.CopyToNew<Transaction>();
            tueTran.Units = travel.Tue;
            tueTran.Date = tueTran.Date.AddDays(1);
            tueTran.Note = travel.TueNote;
            Transaction wedTran = monTran.CopyToNew<Transaction>();
            wedTran.Units = travel.Wed;
            wedTran.Date = wedTran.Date.AddDays(2);
            wedTran.Note = travel.WedNote;
            Transaction thuTran = monTran.CopyToNew<Transaction>();
            thuTran.Units = travel.Thu;
            thuTran.Date = thuTran.Date.AddDays(3);
            thuTran.Note = travel.ThuNote;
            Transaction friTran = monTran.CopyToNew<Transaction>();
            friTran.Units = travel.Fri;
            friTran.Date = friTran.Date.AddDays(4);
            friTran.Note = travel.FriNote;
            Transaction satTran = monTran.CopyToNew<Transaction>();
            satTran.Units = travel.Sat;
            satTran.Date = satTran.Date.AddDays(5);
            satTran.Note = travel.SatNote;
            Transaction sunTran = monTran.CopyToNew<Transaction>();
            sunTran.Units = travel.Sun;
            sunTran.Date = sunTran.Date.AddDays(6);
            sunTran.Note = travel.SunNote;
            // All seven days are sent, including zero ones. A zero day with a stored entry deletes
            // that entry, and a zero day with none does nothing.
            var batch = new List<Transaction>();
            batch.Add(monTran);
            batch.Add(tueTran);
            batch.Add(wedTran);
            batch.Add(thuTran);
            batch.Add(friTran);
            batch.Add(satTran);
            batch.Add(sunTran);
            // Prepared as one batch, so the stored entries for the whole week are loaded once.
            var confirmedTransactions = PrepareTimesheets(currentUser.Id, batch);
            // Only the first failing day's message is kept. A null message means every day
            // succeeded.
            travel.Error = confirmedTransactions.Where(v => !v.IsValid).Select(e => e.Message).FirstOrDefault();
            transactionsToUpdate.AddRange(batch);
        }
        /// <summary>
        /// Splits one weekly cash row into seven day entries whose amounts are CostIncTax. Units is
        /// 0 here, and saveCash raises it to 1 when it writes an entry.
        /// </summary>
        private void splitWeekCash(long id, WeeklyTimesheetJson model, List<Transaction> transactionsToUpdate, Cash cash, OrganisationUser currentUser)
        {
            // A new row gets a GUID so its seven days share one GroupId.
            if (String.IsNullOrEmpty(cash.GroupId))
            {
                cash.GroupId = Guid.NewGuid().ToString();
            }

            // Monday carries all the shared fields. The other days copy it and change only the
            // date, amount and note.
            Transaction monTran = new Transaction
            {
                TransactionTypeId = 200,
                GroupId = cash.GroupId,
                ProjectId = cash.ProjectId,
                StageId = cash.StageId,
                StaffId = id,
                ExpenseTypeId = cash.ExpenseTypeId,
                RateId = cash.RateId,
                TaxRuleId = cash.TaxRuleId,
                Note = cash.MonNote,
                StatusId = cash.StatusId,
                Date = model.DateAsInt.IntToDate().FirstDayOfWeek(),
                CostIncTax = cash.Mon,
                Units = 0,
                SourceApplication = model.SourceApplication
            };
            // Tuesday through Sunday are offset by 1 to 6 days from Monday.
            Transaction tueTran = monTran.CopyToNew<Transaction>();
            tueTran.CostIncTax = cash.Tue;
            tueTran.Date = tueTran.Date.AddDays(1);
            tueTran.Note = cash.TueNote;
            Transaction wedTran = monTran.CopyToNew<Transaction>();
            wedTran.CostIncTax = cash.Wed;
            wedTran.Date = wedTran.Date.AddDays(2);
            wedTran.Note = cash.WedNote;
            Transaction thuTran = monTran.CopyToNew<Transaction>();
            thuTran.CostIncTax = cash.Thu;
            thuTran.Date = thuTran.Date.AddDays(3);
            thuTran.Note = cash.ThuNote;
            Transaction friTran = monTran.CopyToNew<Transaction>();
            friTran.CostIncTax = cash.Fri;
            friTran.Date = friTran.Date.AddDays(4);
            friTran.Note = cash.FriNote;
            Transaction satTran = monTran.CopyToNew<Transaction>();
            satTran.CostIncTax = cash.Sat;
            satTran.Date = satTran.Date.AddDays(5);
            satTran.Note = cash.SatNote;
            Transaction sunTran = monTran.CopyToNew<Transaction>();
            sunTran.CostIncTax = cash.Sun;
            sunTran.Date = sunTran.Date.AddDays(6);
            sunTran.Note = cash.SunNote;
            var batch = new List<Transaction>();
            batch.Add(monTran);
            batch.Add(tueTran);
            batch.Add(wedTran);
            batch.Add(thuTran);
            batch.Add(friTran);
            batch.Add(satTran);
            batch.Add(sunTran);
            // Days with zero or negative amounts delete any stored entry for that day and group.
            var confirmedTransactions = PrepareTimesheets(currentUser.Id, batch);
            // The row error is the first failure message, or null when all days passed.
            cash.Error = confirmedTransactions.Where(v => !v.IsValid).Select(e => e.Message).FirstOrDefault();
            transactionsToUpdate.AddRange(batch);
        }
        /// <summary>
        /// Splits one weekly time row into seven day entries and prepares them. Besides recording
        /// the row error, it returns the entries that need timer work after the commit. Every day
        /// carries the row's TimerIds, so a timer list is linked to every day the row touches.
        /// </summary>
        private List<Transaction> splitWeekTime(long id, WeeklyTimesheetJson model, List<Transaction> transactionsToUpdate, Time time, OrganisationUser currentUser)
        {
            // A new row gets a GUID so its seven days share one GroupId.
            if (String.IsNullOrEmpty(time.GroupId))
            {
                time.GroupId = Guid.NewGuid().ToString();
            }

            // Monday carries the shared fields, including TimerIds and OvertimeId. The other days
            // are copies offset by 1 to 6 days with their own units and notes.
            Transaction monTran = new Transaction
            {
                TransactionTypeId = 100,
                GroupId = time.GroupId,
                ProjectId = time.ProjectId,
                StageId = time.StageId,
                StaffId = id,
                TaskId = time.TaskId,
                RateId = time.RateId,
                Note = time.MonNote,
                StatusId = time.StatusId,
                OvertimeId = time.OvertimeId,
                Date = model.DateAsInt.IntToDate().FirstDayOfWeek(),
                Units = time.Mon,
                TimerIds = time.TimerIds,
                SourceApplication = model.SourceApplication
            };
            // Each day keeps Monday's TimerIds, so a row's timers are linked to every day that
            // saves units.
            Transaction tueTran = monTran.CopyToNew<Transaction>();
            tueTran.Units = time.Tue;
            tueTran.Date = tueTran.Date.AddDays(1);
            tueTran.Note = time.TueNote;
            Transaction wedTran = monTran.CopyToNew<Transaction>();
            wedTran.Units = time.Wed;
            wedTran.Date = wedTran.Date.AddDays(2);
            wedTran.Note = time.WedNote;
            Transaction thuTran = monTran.CopyToNew<Transaction>();
            thuTran.Units = time.Thu;
            thuTran.Date = thuTran.Date.AddDays(3);
            thuTran.Note = time.ThuNote;
            Transaction friTran = monTran.CopyToNew<Transaction>();
            friTran.Units = time.Fri;
            friTran.Date = friTran.Date.AddDays(4);
            friTran.Note = time.FriNote;
            Transaction satTran = monTran.CopyToNew<Transaction>();
            satTran.Units = time.Sat;
            satTran.Date = satTran.Date.AddDays(5);
            satTran.Note = time.SatNote;
            Transaction sunTran = monTran.CopyToNew<Transaction>();
            sunTran.Units = time.Sun;
            sunTran.Date = sunTran.Date.AddDays(6);
            sunTran.Note = time.SunNote;
            var batch = new List<Transaction>();
            batch.Add(monTran);
            batch.Add(tueTran);
            batch.Add(wedTran);
            batch.Add(thuTran);
            batch.Add(friTran);
            batch.Add(satTran);
            batch.Add(sunTran);
            // Results hold the created entity for new days and the input for updated or deleted
            // ones. Either way the PostSave flags are on the returned item.
            var confirmedTransactions = PrepareTimesheets(currentUser.Id, batch);
            // Only the first failing day's message is kept.
            time.Error = confirmedTransactions.Where(v => !v.IsValid).Select(e => e.Message).FirstOrDefault();
            transactionsToUpdate.AddRange(batch);
            // Returns just the items flagged for linking or unlinking. UpdateTimersAfterCommit
            // acts on these after CommitTimesheets has saved them.
            return confirmedTransactions.Where(v => v.Item.PostSaveRemoveTimer || v.Item.PostSaveUpdateTimer).Select(v => v.Item).ToList();
        }
        #endregion

    }
}
