using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for proposals. Create and Update take a delegate that receives the proposal being
    /// created or updated, so callers can set fields as part of the same operation. Every call is
    /// scoped by organisationId.
    /// </summary>
    public interface IProposalsRepository
    {
        /// <summary>
        /// Returns a Paging List of Proposals 
        /// </summary>
        /// <param name="criteria">The filter Criteria</param>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>IPagingList of Proposal</returns>
        IPagingList<Proposal> GetPaged(FilterCriteria criteria, long organisationId);

        /// <summary>
        /// Create a new proposal
        /// for current user
        /// with appropriate configuration for proposal stages, success criteria and roles
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        Proposal Create(long organisationId, Action<Proposal> onCreated);

        /// <summary>
        /// Updates a Proposal primarly used for status update
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        Proposal Update(long organisationId, long id, Action<Proposal> onUpdated);
        /// <summary>
        /// Delete an existing Proposal
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Returns an existing Proposal
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        Proposal GetById(long organisationId, long id);

        /// <summary>
        /// Returns an existing proposal that uses a given documentId
        /// </summary>
        /// <param name="organisationId">The Id of the current organisation</param>
        /// <param name="documentId">The Id of the file</param>
        /// <returns></returns>
        Proposal GetByDocumentId(long organisationId, long documentId);
    }
}
