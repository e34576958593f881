/*
 * Manages submittals for each organisation and project. Create numbers each new submittal and
 * starts it as an active draft, and status changes move it between draft (1), submitted (2) and
 * other status ids. Deletion also removes the submittal's shares and documents. Paged listings
 * show only active, non-draft submittals filtered by status and title, while GetMySubmittal lists
 * the current user's own submittals, drafts included. Every change is made on tracked entities and
 * is written only when the caller saves the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class SubmittalRepository : EfRepository<IPracticeDbContext, Submittal>, ISubmittalRepository
    {
        private IPracticeDbContext _context;

        public SubmittalRepository(IPracticeDbContext context)
            : base(context)
        {
            this._context = context;
        }

        public void DeleteSubmittal(long organisationId, long submittalId)
        {

            // Shares and documents of the submittal are removed with it, so saving leaves no child
            // rows pointing to it; they are removed even when the submittal row itself is not
            // found.
            foreach (var share in _context.SubmittalShares.Where(x => x.OrganisationId == organisationId && x.SubmittalId == submittalId).ToList())
            {
                _context.SubmittalShares.Remove(share);
            }

            foreach (var document in _context.SubmittalDocuments.Where(x => x.OrganisationId == organisationId && x.SubmittalId == submittalId).ToList())
            {
                _context.SubmittalDocuments.Remove(document);
            }

            var docToRemove = _context.Submittals.Where(o => o.OrganisationId == organisationId && o.Id == submittalId).FirstOrDefault();
            if (docToRemove != null)
            {
                _context.Submittals.Remove(docToRemove);
            }
        }

        public Submittal Create(Submittal submittal)
        {
            // Number is one more than the organisation's current submittal count, with inactive
            // and draft rows counted too: 4 existing rows give the new one Number 5.
            int count = _context.Submittals.Where(o => o.OrganisationId == submittal.OrganisationId).Count() + 1;
            submittal.Number = count;
            submittal.StatusId = 1; // Draft
            submittal.SetKey = Guid.NewGuid();
            submittal.IsActive = true;
            return _context.Submittals.Add(submittal);
        }

        public IPagingList<Submittal> GetPaged(long organisationId, long projectId, FilterCriteria criteria)
        {
            var query = _context.Submittals.Include(o => o.SubmittalDocuments).Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.IsActive == true && o.StatusId != 1);

            // A missing ActiveId, or 1, shows submitted ones (status 2), since drafts are already
            // excluded; any other value shows exactly that status, so 3 shows only status 3.
            if(criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(o => o.StatusId == 2);
            }
            else
            {
                query = query.Where(x => x.StatusId == criteria.ActiveId);
            }
            
            // Title match is a substring search.
            if (criteria != null && criteria.Search != null)
            {
                query = query.Where(d => d.Title.Contains(criteria.Search));
            }

            // Newest created first, with Id breaking ties so page boundaries stay stable.
            return query.OrderByDescending(o => o.CreatedDate).ThenByDescending(o => o.Id).ToPagingList(criteria);
        }

        public Submittal GetById(long organisationId, long id)
        {
            return _context.Submittals.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        public Submittal SetAsSubmitted(long organisationId, long id)
        {
            // Returns null and changes nothing when the submittal does not belong to this
            // organisation.
            var submittal = _context.Submittals.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
            if (submittal != null)
            {
                submittal.StatusId = 2;// Submitted
                submittal.UpdatedDate = DateTime.UtcNow;
            }

            return submittal;
        }

        /// <summary>
        /// Unlike SetAsSubmitted, this expects the submittal to exist.
        /// </summary>
        public Submittal SetAsDraft(long organisationId, long id)
        {
            var submittal = _context.Submittals.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();

            submittal.StatusId = 1;// Draft
            submittal.UpdatedDate = DateTime.UtcNow;

            return submittal;
        }

        public IList<Submittal> GetMySubmittal(long organisationId, long projectId, int takeTop = 10)
        {
            // Only the current user's own submittals, excluding status 4 and inactive ones, latest
            // updated first, and at most takeTop of them (10 by default).
            var items = _context.Submittals
                .Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.StatusId != 4 && o.IsActive == true && o.CreatedBy == _context.CurrentUser.UserName)
                .OrderByDescending(o => o.UpdatedDate).ThenByDescending(o => o.Id).Take(takeTop).ToList();

            return items;
        }

        public long GetProjectSubmittalCount(long organisationId, long projectId)
        {
            // Counts the same set that GetPaged shows by default: active and submitted.
            return _context.Submittals.Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.IsActive == true && o.StatusId == 2).Count();
        }

        /// <summary>
        /// Loads the submittal with its shares and To entries so onUpdated can change them too;
        /// onUpdated receives null if no submittal matches.
        /// </summary>
        public Submittal Update(long organisationId, long id, Action<Submittal> onUpdated)
        {
            var submittal = _context.Submittals
                .Where(o => o.OrganisationId == organisationId && o.Id == id)
                .Include(p => p.SubmittalShares)
                .Include(p => p.To)
                .FirstOrDefault();

            onUpdated(submittal);
            return submittal;
        }

        /// <summary>
        /// Sets whatever status id is given, without checking it, and stamps UpdatedDate in UTC.
        /// </summary>
        public Submittal UpdateStatus(long organisationId, long id, long submittalStatusId)
        {
            var submittal = _context.Submittals
                .Where(o => o.OrganisationId == organisationId && o.Id == id)
                .FirstOrDefault();
            submittal.StatusId = submittalStatusId;
            submittal.UpdatedDate = DateTime.UtcNow;
            return submittal;
        }
    }
}
