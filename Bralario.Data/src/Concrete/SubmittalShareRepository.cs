/*
 * Creates, finds, checks, pages and deletes the records of a submittal shared with a contact
 * within a project. Each lookup is scoped to an organisation id. Create and delete only change the
 * context, and nothing is saved here.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;


namespace Bralario.Data.Concrete
{
    public class SubmittalShareRepository : EfRepository<IPracticeDbContext, SubmittalShare>, ISubmittalShareRepository
    {
        IPracticeDbContext _context;

        public SubmittalShareRepository(IPracticeDbContext context) : base(context)
        {
            this._context = context;
        }

        /// <summary>
        /// Expects the share to exist in this organisation.
        /// </summary>
        public void DeleteSubmittalShare(long organisationId, long id)
        {
            var share = _context.SubmittalShares.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
            _context.SubmittalShares.Remove(share);
        }

        public SubmittalShare Create(SubmittalShare submittalShare)
        {
            return _context.SubmittalShares.Add(submittalShare);
        }

        public bool HasDocumentBeenSharedWithContact(long organisationId, long submittalId, long projectId, long contactId)
        {
            // True only when one share row matches all four ids, so the same contact on another
            // project or submittal does not count.
            var record = _context.SubmittalShares.Where(o => o.OrganisationId == organisationId && o.SubmittalId == submittalId  && o.ContactId == contactId && o.ProjectId == projectId).FirstOrDefault();
            if(record != null)
            {
                return true;
            }

            return false;
        }

        public SubmittalShare GetById(long organisationId, long id)
        {
            return _context.SubmittalShares.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// The submittal shares of one project, in the order they were made.
        /// </summary>
        public IPagingList<SubmittalShare> GetPaged(long organisationId, long projectid, FilterCriteria criteria)
        {
            return _context.SubmittalShares.Where(o => o.OrganisationId == organisationId && o.ProjectId == projectid)
                .OrderBy(o => o.Id)
                .ToPagingList(criteria);
        }
    }
}
