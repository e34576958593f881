/*
 * Stores the per-staff, per-week records of timesheets in the practice database and queries them
 * by organisation, week range and staff member. Add and Remove save immediately, unlike the other
 * repositories here, and then clear two cached views keyed by organisation id. Saving comes first,
 * so any reader that refills the cache after the clear sees the changed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Concrete
{
    public class TimesheetWeekCompleteWithMissingRepository : EfRepository<IPracticeDbContext, TimesheetWeekCompleteWithMissingRepository>, ITimesheetWeekCompleteWithMissingRepository
    {
        private IPracticeDbContext _db;

        public TimesheetWeekCompleteWithMissingRepository(IPracticeDbContext db)
            : base(db)
        {
            _db = db;
        }

        /// <summary>
        /// Calls onCreated to fill the new record, adds it, saves, and returns the entity that
        /// DbSet.Add hands back. The cache keys use item.OrganisationId, so the callback must set
        /// it. If SaveChanges throws, the caches are not cleared.
        /// </summary>
        public TimesheetWeekCompleteWithMissing Add(Action<TimesheetWeekCompleteWithMissing> onCreated)
        {
            var item = new TimesheetWeekCompleteWithMissing();

            onCreated(item);

            var timesheet = _db.TimesheetWeekCompleteWithMissing.Add(item);
            _db.SaveChanges();

            ApplicationDataCache.Clear(string.Format("timesheets_marked_complete_{0}", item.OrganisationId));
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", item.OrganisationId));

            return timesheet;
        }

        /// <summary>
        /// Mirrors Add: remove, save, then clear both organisation caches using the removed
        /// record's OrganisationId.
        /// </summary>
        public TimesheetWeekCompleteWithMissing Remove(TimesheetWeekCompleteWithMissing timesheet)
        {
            var deleted = _db.TimesheetWeekCompleteWithMissing.Remove(timesheet);
            _db.SaveChanges();

            ApplicationDataCache.Clear(string.Format("timesheets_marked_complete_{0}", timesheet.OrganisationId));
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", timesheet.OrganisationId));

            return deleted;
        }

        /// <summary>
        /// Both week bounds are inclusive. For example, fromDate 10 and toDate 12 match weeks 10,
        /// 11 and 12 for organisation id.
        /// </summary>
        public IList<TimesheetWeekCompleteWithMissing> GetByDate(long id, int fromDate, int toDate)
        {
            return _db.TimesheetWeekCompleteWithMissing.Where(s => s.OrganisationId == id)
                .Where(x => x.Week >= fromDate && x.Week <= toDate).ToList();
        }

        public IList<TimesheetWeekCompleteWithMissing> GetByDateAndStaffId(long id, int fromDate, int toDate, long staffId)
        {
            return _db.TimesheetWeekCompleteWithMissing.Where(s => s.OrganisationId == id)
                .Where(x => x.Week >= fromDate && x.Week <= toDate)
                .Where(x => x.StaffId == staffId).ToList();
        }

        /// <summary>
        /// Returns the first record for that organisation, staff member and week, or null when
        /// there is none.
        /// </summary>
        public TimesheetWeekCompleteWithMissing Find(long organisationId, long staffId, int week)
        {
            return _db.TimesheetWeekCompleteWithMissing.Where(s => s.OrganisationId == organisationId && s.StaffId == staffId && s.Week == week).FirstOrDefault();
        }
    }
}
