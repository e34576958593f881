/*
 * Declares storage for timesheet tasks scoped by organisation. It covers onboarding, create and
 * update by whole entity, deletion, cached and uncached reads, listing, paging, and checks for
 * unique names and usage.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ITimesheetTaskRepository
    {
        void Onboard(long organisationId);
        TimesheetTask Create(TimesheetTask timesheetTask);
        TimesheetTask Update(TimesheetTask timesheetTask);
        void Delete(long organisationId, long id);
        TimesheetTask GetbyId(long organisationId, long id);
        TimesheetTask GetbyIdCached(long organisationId, long id);
        IList<TimesheetTask> GetAll(long organisationId, FilterCriteria criteria);
        IList<TimesheetTask> All(long organisationId);
        IPagingList<TimesheetTask> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Takes an id together with the name to test.
        /// </summary>
        bool IsUniqueName(long organisationId, long id, string name);
        bool IsUsed(long organisationId, long id);
    }
}
