/*
 * Manages proposal success factors per organisation, where each record pairs a whole-number
 * percentage (Factor) with its fractional form (Decimal) and a description. Create and Update both
 * derive Decimal from Factor, and Onboard seeds through Create, so every record written by this
 * class carries a matching Decimal. All methods share one injected context. Lookups are scoped by
 * organisation id, and writes are only staged, since no method here calls a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Infrastructure;


namespace Bralario.Data.Concrete
{
    public class ProposalSuccessFactorRepository : IProposalSuccessFactorRepository
    {
        /// <summary>
        /// Set once by the constructor and used by every member to reach the ProposalSuccessFactors
        /// set.
        /// </summary>
        private IPracticeDbContext _context;

        public ProposalSuccessFactorRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - ProposalSuccessFactorRepository.Onboard - step 1");
            // Five active factors at 0, 25, 50, 75 and 100, each with a localised description from
            // the Strings resources.
            var proposalSuccessFactors = new List<ProposalSuccessFactor>()
            {
                new ProposalSuccessFactor()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Factor = 0,
                    Description = Strings.LeadZeroPercent
                },new ProposalSuccessFactor()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Factor = 25,
                    Description = Strings.BidTwnetyFivePercent
                },new ProposalSuccessFactor()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Factor = 50,
                    Description = Strings.ShortListedFiftyPercent
                },new ProposalSuccessFactor()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Factor = 75,
                    Description = Strings.NegotiationSeventyFivePercent
                },new ProposalSuccessFactor()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Factor = 100,
                    Description = Strings.EngagedOneHundredPercent
                }
            };
            foreach (var item in proposalSuccessFactors)
            {
                // Goes through Create rather than adding to the set directly, so each seeded item
                // gets its Decimal, for example 75 becomes 0.75.
                Create(item);
            }
            TraceLogger.LogTrace("OnBoarding - ProposalSuccessFactorRepository.Onboard - step 2");
        }
        public ProposalSuccessFactor Create(ProposalSuccessFactor proposalSuccessFactor)
        {
            // Decimal is always recomputed from Factor, overwriting any value the caller set;
            // Factor 25 gives 25 / 100 = 0.25.
            proposalSuccessFactor.Decimal = decimal.Divide(proposalSuccessFactor.Factor, 100);
            return _context.ProposalSuccessFactors.Add(proposalSuccessFactor);
        }

        public ProposalSuccessFactor Update(ProposalSuccessFactor proposalSuccessFactor)
        {
            // Organisation and id must both match, otherwise KeyNotFoundException is raised.
            var item = _context.ProposalSuccessFactors.SingleOrDefault(x => x.OrganisationId == proposalSuccessFactor.OrganisationId && x.Id == proposalSuccessFactor.Id);
            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            item.Description = proposalSuccessFactor.Description;
            item.IsActive = proposalSuccessFactor.IsActive;
            item.Factor = proposalSuccessFactor.Factor;
            // The derived value is written both to the argument and to the tracked entity, so the
            // returned object carries the same Decimal as the stored one; Factor 50 gives 0.5 on
            // both.
            proposalSuccessFactor.Decimal = decimal.Divide(proposalSuccessFactor.Factor, 100);
            item.Decimal = proposalSuccessFactor.Decimal;

            return proposalSuccessFactor;
        }

        public void Delete(long organisationId, long id)
        {
            // Deleting a missing record, or one from another organisation, does nothing.
            var item = _context.ProposalSuccessFactors.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (item != null)
            {
                _context.ProposalSuccessFactors.Remove(item);
            }
        }

        public ProposalSuccessFactor GetbyId(long organisationId, long id)
        {
            var entity = _context.ProposalSuccessFactors.AsQueryable().FirstOrDefault(i => i.OrganisationId == organisationId && i.Id == id);
            if (entity != null)
            {
                // Returns a new copy of all six fields, detached from the entity found on the
                // context.
                return new ProposalSuccessFactor()
                {
                    Id = entity.Id,
                    OrganisationId = entity.OrganisationId,
                    IsActive = entity.IsActive,
                    Description = entity.Description,
                    Factor = entity.Factor,
                    Decimal = entity.Decimal,
                };
            }
            return null;
        }
        public IPagingList<ProposalSuccessFactor> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.ProposalSuccessFactors.AsQueryable().Where(c => c.OrganisationId == organisationId);
            // Whitespace-only search text adds no filter.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as 1 and is compared with ActiveFilter.Active; any value
            // matching neither flag applies no active filter.
            if (criteria.ActiveId.GetValueOrDefault(1) == (int)ActiveFilter.Active)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == (int)ActiveFilter.InActive)
            {
                query = query.Where(x => x.IsActive == false);
            }
            // Ordered by Factor rather than Description, so pages list the seeded stages from 0 up
            // to 100.
            query = query.OrderBy(x => x.Factor);
            return query.ToPagingList(criteria, true);
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // The record with the given id is excluded, so saving a record under its own
            // description passes the check.
            var entity = _context.ProposalSuccessFactors.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault();
            return entity == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns inactive factors too, in no set order, and runs the query at once into a list.
        /// </summary>
        public IList<ProposalSuccessFactor> GetAll(long organisationId)
        {
            return _context.ProposalSuccessFactors.
                   Where(a =>
                   a.OrganisationId == organisationId).ToList();
        }
    }
}
