using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Timesheet entries are Transaction records.
    /// </summary>
    public interface ITimesheetsService
    {
        /// <summary>
        /// Gets Timesheets for staff for a given week.
        /// If none exist it will create a 0 hour timesheets (with no id - null) for the week
        /// </summary>
        /// <param name="date"></param>
        /// <param name="organisationId"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        IList<Transaction> GetStaffTransactionsByWeek(DateTime date, long organisationId, long staffId);

        /// <summary>
        ///    Gets Timesheets for staff for a given month.uses the ByWeek to and fixes the missing days from an unfinished week to complete the month
        /// </summary>
        /// <param name="date"></param>
        /// <param name="organisationId"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        IList<Transaction> GetStaffTransactionsByMonth(DateTime date, long organisationId, long staffId);
        /// <summary>
        /// Validates entries and returns per-entry results; a failure on one entry does not stop
        /// the others.
        /// </summary>
        List<ValidationResult<Transaction>> PrepareTimesheets(long organisationId, List<Transaction> transactions);
        List<ValidationResult<Transaction>> UpdateTimesheets(long organisationId,
            List<Transaction> transactions);
        /// <summary>
        /// Commit comes after Prepare or Update succeeds; UpdateTimersAfterCommit must follow so
        /// timers match saved entries.
        /// </summary>
        void CommitTimesheets(long organisationId, List<Transaction> transactions);
        void UpdateTimersAfterCommit(long organisationId, long staffId, List<Transaction> transactions);
        /// <summary>
        /// Days on or before the TimesheetLockDate result count as locked for editing.
        /// </summary>
        bool IsDayLocked(long organisationId, DateTime day);
        DateTime TimesheetLockDate(long organisationId);
        /// <summary>
        /// The lock date sits between fromDate and toDate, splitting editable days from locked
        /// ones.
        /// </summary>
        List<TimesheetSummary> BuildTimesheetSummary(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate, long staffId, long reportsToId);
        List<TimesheetSummary> BuildTimesheetSummaryForStaffMember(long organisationId, DateTime fromDate, DateTime lockDate, DateTime toDate, long staffId);
        WeeklyTimesheetSummary GetStaffWeekSummary(long organisationId, DateTime date, long staffId);

        /// <summary>
        /// Returns the History of a user timesheets
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        List<HistoryTimesheet> History(long organisationId, long staffId, int skip, int take);

        /// <summary>
        /// Returns the the Ids of the timesheets that do not exist in the database
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<string> GetRemovedTimesheetIds(long organisationId, List<string> ids);

        /// <summary>
        /// Gets the leaderboard for the present week
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        List<Leaderboard> Leaderboard(long organisationId);
        /// <summary>
        /// Raw summaries used to build the current week's leaderboard.
        /// </summary>
        List<TimesheetSummary> LeaderboardData(long organisationId);

        /// <summary>
        /// contactId 0 means the current user; dateAsInt 0 means the current week.
        /// </summary>
        WeeklyTimesheetJson GetTimesheetsWeek(OrganisationUser currentUser, long contactId=0, int? dateAsInt = 0);
        void SaveTimesheetsWeek(OrganisationUser currentUser, long id, WeeklyTimesheetJson model);
        /// <summary>
        /// Turns a running timer into a saved timesheet transaction.
        /// </summary>
        Transaction SaveTimerAsTimesheetEntry(long organisationId, TimerTimesheetJson timerTimesheet);
    }
}
