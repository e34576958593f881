/*
 * Reads and records stage status changes, always scoped to one organisation through the injected
 * practice database context. Each query filters on the organisation id, and Create stamps that id
 * onto the new entity before adding it.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Projects;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class StageStatusChangeRepository : IStageStatusChangeRepository
    {
        private IPracticeDbContext _context;

        public StageStatusChangeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public StageStatusChange GetById(long organisationId, long id)
        {
            // Matching the organisation as well as the id means a record from another organisation
            // yields null, not that record.
            return _context.StageStatusChange.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
        }

        public StageStatusChange Create(long organisationId, StageStatusChange StageStatusChange)
        {
            StageStatusChange.OrganisationId = organisationId;
            return _context.StageStatusChange.Add(StageStatusChange);
        }

        public IPagingList<StageStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria)
        {
            // Both date bounds are inclusive; ordering newest first with Id as tie-break keeps
            // page order stable when dates match.
            IQueryable<StageStatusChange> query = _context.StageStatusChange.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.CreatedDate >= criteria.DateRange.From && i.CreatedDate <= criteria.DateRange.To)
                .Include(i => i.Project).Include(i => i.Stage)
                .OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);
            // Zero means no filter, so ProjectId 0 returns changes for every project.
            if (criteria.ProjectId != 0)
            {
                query = query.Where(x => x.ProjectId == criteria.ProjectId);
            }
            if (criteria.StageId != 0)
            {
                query = query.Where(x => x.StageId == criteria.StageId);
            }
            return query.ToPagingList(criteria, true);
        }
    }
}
