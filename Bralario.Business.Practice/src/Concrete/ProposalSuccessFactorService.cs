/*
 * Provides organisation-scoped listing, paging, lookup, creation, update and deletion of proposal
 * success factors through the ProposalSuccessFactors repository of a shared unit of work. Create
 * and Update run Validate before touching the repository and commit with SaveChanges afterwards.
 * Delete throws when the record cannot be found and otherwise removes it and returns the entity it
 * read beforehand.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    public class ProposalSuccessFactorService : IProposalSuccessFactorService
    {
        /// <summary>
        /// Unit of work used by every method; repository calls and SaveChanges go through this one
        /// instance.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public ProposalSuccessFactorService(IDatabaseUnitOfWork db)
            : base()
        {
            this.db = db;
        }

        public IPagingList<ProposalSuccessFactor> GetPagedProposalSuccessFactors(long organisationId, FilterCriteria criteria)
        {
            return db.ProposalSuccessFactors.GetPaged(organisationId, criteria);
        }

        public ProposalSuccessFactor Get(long organisationId, long id)
        {
            return db.ProposalSuccessFactors.GetbyId(organisationId, id);
        }

        public ProposalSuccessFactor Update(ProposalSuccessFactor proposalSuccessFactor)
        {
            Validate(proposalSuccessFactor);
            var retVal = db.ProposalSuccessFactors.Update(proposalSuccessFactor);
            db.SaveChanges();
            return retVal;
        }

        /// <summary>
        /// Unlike Get and Delete, Create takes no organisation argument, so the organisation comes
        /// only from the entity, and Validate rejects it when that value is zero.
        /// </summary>
        public ProposalSuccessFactor Create(ProposalSuccessFactor proposalSuccessFactor)
        {
            Validate(proposalSuccessFactor);
            var retVal = db.ProposalSuccessFactors.Create(proposalSuccessFactor);
            db.SaveChanges();
            return retVal;
        }

        public ProposalSuccessFactor Delete(long organisationId, long id)
        {
            // Reading the record first both confirms it exists in this organisation and supplies
            // the value returned after deletion.
            var obj = db.ProposalSuccessFactors.GetbyId(organisationId, id);
             if (obj == null)
                 throw new Exception(Strings.RecordNotFound);
             // Delete and SaveChanges run only after the lookup succeeded, so a missing id throws
             // the record-not-found message and changes nothing.
             db.ProposalSuccessFactors.Delete(organisationId, id);
             db.SaveChanges();
             return obj;
        }

        private void Validate(ProposalSuccessFactor proposalSuccessFactor)
        {
            // Checks run in order and stop at the first failure: description present, organisation
            // non-zero, then description unique for that organisation and Id.
            if (string.IsNullOrEmpty(proposalSuccessFactor.Description))
                throw new System.Exception(string.Format(Strings.XYZIsRequired, Strings.Description));
            if (proposalSuccessFactor.OrganisationId == 0)
                throw new System.Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            if(!db.ProposalSuccessFactors.IsUniqueDescription(proposalSuccessFactor.OrganisationId, proposalSuccessFactor.Id, proposalSuccessFactor.Description))
                throw new System.Exception(string.Format(Strings.XYZMustBeUnique, Strings.Description));
        }
        /// <summary>
        /// Returns the full unpaged list for one organisation, in contrast to the paged query
        /// above.
        /// </summary>
        public IList<ProposalSuccessFactor> GetAll(long organisationId)
        {
            return db.ProposalSuccessFactors.GetAll(organisationId);
        }
    }
}
