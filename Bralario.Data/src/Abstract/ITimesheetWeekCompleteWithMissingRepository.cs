/*
 * Declares storage for TimesheetWeekCompleteWithMissing records: adding one through a callback,
 * removing one by entity, and finding by organisation, staff and week.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ITimesheetWeekCompleteWithMissingRepository
    {
        TimesheetWeekCompleteWithMissing Add(System.Action<TimesheetWeekCompleteWithMissing> onCreated);
        TimesheetWeekCompleteWithMissing Remove(TimesheetWeekCompleteWithMissing timesheet);
        /// <summary>
        /// The first argument is a long id, and the date range bounds are ints, not DateTime
        /// values.
        /// </summary>
        IList<TimesheetWeekCompleteWithMissing> GetByDate(long id, int fromDate, int toDate);
        IList<TimesheetWeekCompleteWithMissing> GetByDateAndStaffId(long id, int fromDate, int toDate, long staffId);
        TimesheetWeekCompleteWithMissing Find(long organisationId, long staffId, int week);

    }
}
