/*
 * Declares create, update, delete and read operations for timesheet tasks within an organisation.
 * GetAll filters by criteria, All takes only the organisation id, and GetPaged returns a paging
 * list.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITimesheetTaskService
    {
        TimesheetTask Create(TimesheetTask timesheetTask);
        TimesheetTask Update(TimesheetTask timesheetTask);
        void Delete(long organisationId, long id);
        TimesheetTask GetbyId(long organisationId, long id);
        IList<TimesheetTask> GetAll(long organisationId, FilterCriteria criteria);
        IList<TimesheetTask> All(long organisationId);
        IPagingList<TimesheetTask> GetPaged(long organisationId, FilterCriteria criteria);
    }
}
