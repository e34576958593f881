/*
 * Reads and changes proposals one organisation at a time, and every query filters on
 * OrganisationId. Create and Update hand the entity to a callback supplied by the caller and then
 * return it. Add and Remove only stage changes in the context, so the caller still has to save it.
 * The read methods go through ReadQuery and include the project, contacts, address, template and
 * stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class ProposalsRepository : EfRepository<IPracticeDbContext, Proposal>, IProposalsRepository
    {
        private readonly IPracticeDbContext _db;
        private readonly IDatabaseUnitOfWork unitOfWork;

        public ProposalsRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            _db = context;
            this.unitOfWork = unitOfWork;
        }

        public Proposal Create(long organisationId, Action<Proposal> onCreated)
        {
            // The empty stage list lets the callback add stages without creating the collection
            // first. The callback runs before Add, so whatever it sets is already in place when
            // the proposal is attached.
            var proposal = new Proposal
            {
                OrganisationId = organisationId,
                ProposalStages = new List<ProposalStage>()
            };

            onCreated(proposal);

            Context.Proposals.Add(proposal);

            return proposal;
        }

        public Proposal Update(long organisationId, long id, Action<Proposal> onUpdated)
        {
            // Stages and each stage's Stage are loaded so the callback can change them in place.
            // When nothing matches, onUpdated is called with null and null is returned.
            var proposal = Context
                .Proposals
                .Where(p => p.OrganisationId == organisationId && p.Id == id)
                .Include(p => p.ProposalStages)
                .Include("ProposalStages.Stage")
                .FirstOrDefault();

            onUpdated(proposal);

            return proposal;
        }

        public Proposal GetByDocumentId(long organisationId, long documentId)
        {
            return ReadQuery<Proposal>()
                .Where(p => p.OrganisationId == organisationId && p.DocumentId == documentId)
                .FirstOrDefault();
        }

        public IPagingList<Proposal> GetPaged(FilterCriteria criteria, long organisationId)
        {
            // eagerly load all the relevant tables up-front, if we use Include() on searchFilter those entity keys that are foreign, aren't loaded eagerly. Hence cant call .Project after paging to fetch further entities.
            var searchFilter = ReadQuery<Proposal>()
                .Where(p => p.OrganisationId == organisationId)
                .Include(p => p.Project)
                .Include(p => p.ToContact)
                .Include(p => p.AttentionContact)
                .Include(p => p.DearContact)
                .Include(p => p.Address)
                .Include(p => p.WordTemplate)
                .Include(p => p.ProposalStages);

            // A null or empty search leaves the filter unchanged. Otherwise a proposal matches
            // when its project's name or number contains the text, e.g. the search 12 finds number
            // P-120.
            if (criteria != null && !string.IsNullOrEmpty(criteria.Search))
            {
                searchFilter = searchFilter.Where(x => x.Project.Name.Contains(criteria.Search) || x.Project.Number.Contains(criteria.Search));
            }
            // sorting can be overridden by PagingCriteria.OrderByField
            if (!string.IsNullOrEmpty(((PagingCriteria)criteria).OrderByField))
            {
                // do a ToList to execute the query before ordering
                var all = searchFilter.ToList();
                searchFilter = searchFilter.OrderByField(((PagingCriteria)criteria).OrderByField, ((PagingCriteria)criteria).OrderByFieldAscending);
            }
            else
            {
                // Sorts newest first by CreatedDate, with Id descending as a tie-break so
                // proposals with equal dates keep a fixed order across pages: ids 7 and 9 with the
                // same date list 9 then 7.
                searchFilter = searchFilter.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);
            }

            var finalFilter = searchFilter.ToPagingList(criteria, true);

            return finalFilter;
        }

        public Proposal GetById(long organisationId, long id)
        {
            var proposalQuery = ReadQuery<Proposal>()
                .Where(p => p.OrganisationId == organisationId && p.Id == id)
                .Include(p => p.Project)
                .Include(p => p.ToContact)
                .Include(p => p.AttentionContact)
                .Include(p => p.DearContact)
                .Include(p => p.Address)
                .Include(p => p.WordTemplate)
                .Include(p => p.ProposalStages);

            // Returns null when no proposal of this organisation has the id. Unlike Update, the
            // stages' Stage navigation is not included.
            var proposal = proposalQuery.FirstOrDefault();

            return proposal;
        }

        public void Delete(long organisationId, long id)
        {
            var proposal = _db.Proposals
                .Where(p => p.OrganisationId == organisationId && p.Id == id)
                .Include(p => p.ProposalStages)
                .FirstOrDefault();

            if (proposal != null)
            {
                // Each stage is removed before the proposal itself. ToList takes a copy, so the
                // loop does not walk the navigation collection while entities are being removed
                // from the context.
                proposal.ProposalStages.ToList().ForEach(proposalStage =>
                {
                    _db.ProposalStages.Remove(proposalStage);
                });

                _db.Proposals.Remove(proposal);
            }
        }
    }
}
