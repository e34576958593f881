/*
 * Declares adding and removing week-complete records; removal identifies a record by organisation,
 * staff member and an int date.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITimesheetWeekCompleteWithMissingService
    {
        TimesheetWeekCompleteWithMissing Add(TimesheetWeekCompleteWithMissing timesheetCompleted);
        TimesheetWeekCompleteWithMissing Remove(long organisationId, long staffId, int date);
    }
}
