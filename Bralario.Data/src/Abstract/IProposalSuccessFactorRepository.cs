using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Interface for performing operations on Proposal Success Factors
    /// </summary>
    public interface IProposalSuccessFactorRepository
    {
        /// <summary>
        /// Onboard a new object of Proposal Success Factors for the given organisation with default data
        /// if it does not already contain any Proposal Success Factors in it
        /// </summary>
        /// <param name="organisationId"></param>
        void Onboard(long organisationId);
        
        /// <summary>
        /// Create a new object of Proposal Success Factor in the underlying data model
        /// </summary>
        /// <param name="proposalSuccessFactor"></param>
        /// <returns></returns>
        ProposalSuccessFactor Create(ProposalSuccessFactor proposalSuccessFactor);
   
        /// <summary>
        /// Update an existing object of Proposal Success Factor in the underlying data model
        /// </summary>
        /// <param name="proposalSuccessFactor"></param>
        /// <returns></returns>
        ProposalSuccessFactor Update(ProposalSuccessFactor proposalSuccessFactor);

        /// <summary>
        /// Delete an existing object of Proposal Success Factor in the underlying data model
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Get an object of Proposal Success Factor in the underlying data model
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        ProposalSuccessFactor GetbyId(long organisationId, long id);
                
        /// <summary>
        /// Retrieves a list of Paged Proposal Success Factors and applies a filter to the results
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="criteria"></param>
        /// <returns></returns>
        IPagingList<ProposalSuccessFactor> GetPaged(long organisationId, FilterCriteria criteria);

        /// <summary>
        /// Checks if a given description (excluding a record that equals the given id) exists and returns a boolen
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        bool IsUniqueDescription(long organisationId, long id, string description);
          
        /// <summary>
        /// Checks if an existing Proposal Success Factor is linked to any proposals
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        bool IsUsed(long organisationId, long id);

        /// <summary>
        /// Retrieves a list of all Proposal Success Factor for the given organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns>IList of Proposal Sucess Factors</returns>
        IList<ProposalSuccessFactor> GetAll(long organisationId);
    }
}
