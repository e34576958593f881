/*
 * Reads and adds project status change records, and every query filters by organisation id so a
 * caller only sees that organisation's rows. GetPaged builds one date-bounded query ordered newest
 * first, may narrow it to a single project, and then pages it. Create stamps the organisation
 * before adding the entity; no save call is made here, so persisting is left to whoever owns the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Projects;

namespace Bralario.Data.Concrete
{
    public class ProjectStatusChangeRepository : IProjectStatusChangeRepository
    {
        private IPracticeDbContext _context;

        public ProjectStatusChangeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Both ids must match, so an id that belongs to another organisation gives null rather
        /// than another organisation's row.
        /// </summary>
        public ProjectStatusChange GetById(long organisationId, long id)
        {
            return _context.ProjectStatusChange
                .AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Overwrites any organisation id already on the entity, so the argument always wins over
        /// what the caller set.
        /// </summary>
        public ProjectStatusChange Create(long organisationId, ProjectStatusChange projectStatusChange)
        {
            projectStatusChange.OrganisationId = organisationId;

            return _context.ProjectStatusChange.Add(projectStatusChange);
        }

        public IPagingList<ProjectStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria)
        {
            // Both date bounds are inclusive; the secondary Id ordering keeps page contents stable
            // when several changes share a CreatedDate.
            IQueryable<ProjectStatusChange> statusChanges =
                _context.ProjectStatusChange
                    .AsQueryable()
                    .Where(i => i.OrganisationId == organisationId && i.CreatedDate >= criteria.DateRange.From
                                  && i.CreatedDate <= criteria.DateRange.To)
                    .Include(i => i.Project)
                    .OrderByDescending(x => x.CreatedDate)
                    .ThenByDescending(x => x.Id)
                    .AsQueryable();


            // A ProjectId of zero means no project filter, so every project in the date range is
            // returned.
            if (criteria.ProjectId != default(int))
            {
                statusChanges = statusChanges
                    .Where(x => x.ProjectId == criteria.ProjectId);
            }

            return statusChanges.ToPagingList(criteria, true);
        }

        public IEnumerable<ProjectStatusChange> GetAllForExport(long organisationId)
        {
            // Loads every row for the organisation into memory with no date or project limit.
            return _context.ProjectStatusChange.AsQueryable().Where(x => x.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Inclusive on both dates; a project with several changes in the range appears once.
        /// </summary>
        public List<long> GetDistinctProjectIdsByDateRange(long organisationId, DateTime dateFrom, DateTime dateTo)
        {
            return _context.ProjectStatusChange.Where(status =>
                    status.OrganisationId == organisationId && status.CreatedDate >= dateFrom &&
                    status.CreatedDate <= dateTo)
                .Select(status => status.ProjectId).Distinct().ToList();
        }
    }
}
