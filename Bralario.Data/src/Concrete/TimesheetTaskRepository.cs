/*
 * Manages timesheet task records through an Entity Framework context, with every lookup scoped by
 * organisation id. GetAll and GetPaged go through FilterQuery, which adds organisation,
 * active-state and name-search filters and always sorts by name. Create, Update, Delete and
 * Onboard only change entities tracked by the context, and nothing here calls a save. A
 * per-instance list caches one organisation's tasks at a time for GetbyIdCached. Onboard seeds
 * eighteen default tasks, each active and utilised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class TimesheetTaskRepository : EfRepository<IPracticeDbContext, TimesheetTask>,
                                           ITimesheetTaskRepository
    {
        /// <summary>
        /// Holds the tasks of the organisation in _cacheOrganisationId and is loaded lazily on
        /// first use. Create, Update and Delete do not touch it, so it shows the tasks as they were
        /// when it was loaded.
        /// </summary>
        private List<TimesheetTask> _cache;
        /// <summary>
        /// Starts at 0, so a first call for organisation 0 skips the reset and still loads, because
        /// _cache is null.
        /// </summary>
        private long _cacheOrganisationId;

        public TimesheetTaskRepository(IPracticeDbContext context)
            : base(context)
        {
        }

        public List<TimesheetTask> Cache(long organisationId)
        {
            // Only one organisation is held at a time. For example, Cache(5) then Cache(7) reloads
            // for 7, and a later Cache(5) queries the database again.
            if (_cacheOrganisationId != organisationId)
            {
                _cache = null;
                _cacheOrganisationId = organisationId;
            }
            if (_cache == null)
            {
                _cache = Context.TimesheetTasks.AsQueryable()
                    .Where(c => c.OrganisationId == organisationId).ToList();
            }

            return _cache;
        }

        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - TimesheetTaskRepository.Onboard - step 1");
            var timesheetTasks = new List<TimesheetTask>();
            // The defaults are only added to the context's set, so they reach the store when the
            // context is saved.
            timesheetTasks.AddRange(getDefaultTimeseetTasks(organisationId));
            timesheetTasks.ForEach(c => { Context.TimesheetTasks.Add(c); });

            TraceLogger.LogTrace("OnBoarding - TimesheetTaskRepository.Onboard - step 2");
        }

        public TimesheetTask Create(TimesheetTask timesheetTask)
        {
            return Context.TimesheetTasks.Add(timesheetTask);
        }

        public TimesheetTask Update(TimesheetTask timesheetTask)
        {
            // Matching on both organisation and id means an id from another organisation gives
            // KeyNotFoundException. SingleOrDefault also throws if more than one row matches.
            var server =
                Context.TimesheetTasks.SingleOrDefault(x => x.OrganisationId == timesheetTask.OrganisationId &&
                                                            x.Id == timesheetTask.Id);
            if (server == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // Only Name, Color, IsActive and IsUtilised are copied onto the tracked entity; every
            // other field of the passed task is ignored.
            server.Name = timesheetTask.Name;
            server.Color = timesheetTask.Color;
            server.IsActive = timesheetTask.IsActive;
            server.IsUtilised = timesheetTask.IsUtilised;
            return server;
        }

        public void Delete(long organisationId, long id)
        {
            // A missing task is skipped silently rather than reported.
            var timesheetTask = Context.TimesheetTasks.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (timesheetTask != null)
            {
                Context.TimesheetTasks.Remove(timesheetTask);
            }
        }

        public TimesheetTask GetbyId(long organisationId, long id)
        {
            return Context.TimesheetTasks
                .Where(a => a.OrganisationId == organisationId && a.Id == id)
                .FirstOrDefault();
        }

        public TimesheetTask GetbyIdCached(long organisationId, long id)
        {
            // Reads from the cached list, which reloads first if the cache holds a different
            // organisation.
            return Cache(organisationId).Where(t => t.Id == id).FirstOrDefault();
        }

        public IList<TimesheetTask> GetAll(long organisationId, FilterCriteria criteria)
        {
            var query = ReadQuery<TimesheetTask>();
            return FilterQuery(query, organisationId, criteria).ToList();
        }

        public IList<TimesheetTask> All(long organisationId)
        {
            // Unlike GetAll, this applies no active-state filter, so it returns active and
            // inactive tasks together.
            return Context.TimesheetTasks.Where(o => o.OrganisationId == organisationId).OrderBy(o => o.Name).ToList();
        }

        public IPagingList<TimesheetTask> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = ReadQuery<TimesheetTask>();
            return FilterQuery(query, organisationId,
                criteria).ToPagingList(criteria);
        }

        public bool IsUniqueName(long organisationId, long id, string name)
        {
            // The task's own id is excluded, so saving a task under its current name still counts
            // as unique.
            return ReadQuery<TimesheetTask>().Where(
                c => c.OrganisationId == organisationId && c.Name == name &&
                     c.Id != id).FirstOrDefault() == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            // Counts Tasks in the same organisation that reference this timesheet task; a single
            // reference makes it true.
            var query = Context.Tasks.AsQueryable().Where(a => a.TimesheetTaskId == id && a.OrganisationId == organisationId);
            return query.Count() > 0;
        }

        /// <summary>
        /// Names come from the localised Strings resources. Id is left unset on each new task.
        /// </summary>
        private IList<TimesheetTask> getDefaultTimeseetTasks(long organisationId)
        {
            var tasks = new List<TimesheetTask>();
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.CADPlanPreparation});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Calculations});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.ClientLiaison});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Design});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Drafting});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Inspection});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Meeting});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.PhoneCall});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.ProjectManagement});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.QA});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Redesign});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Report});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Research});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.ReviewChecking});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.SiteVisit});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Specifications});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Submissions});
            tasks.Add(new TimesheetTask {OrganisationId = organisationId, IsActive = true,
                IsUtilised = true, Name = Strings.Travel});
            return tasks;
        }

        private IQueryable<TimesheetTask> FilterQuery(IQueryable<TimesheetTask> query,
            long organisationId, FilterCriteria criteria)
        {
            query = query.Where(x => x.OrganisationId == organisationId);
            if (criteria != null)
            {
                // A null ActiveId is treated as 1, so by default only active tasks are shown, and
                // 0 shows only inactive ones. Any other value, such as 2, matches neither branch
                // and leaves both kinds in.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = query.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = query.Where(x => x.IsActive == false);
                }
                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    // Lower-casing both sides gives a case-insensitive substring match. For
                    // example, "DES" matches both "Design" and "Redesign".
                    query = query.Where(d => d.Name.ToLower().Contains(criteria.Search.ToLower()));
                }
            }
            // Name ordering is applied even when criteria is null, after only the organisation
            // filter.
            return query.OrderBy(x => x.Name);
        }
    }
}
