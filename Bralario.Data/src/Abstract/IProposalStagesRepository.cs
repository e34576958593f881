using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for proposal stages; it supports only deletion within an organisation.
    /// </summary>
    public interface IProposalStagesRepository
    {
        /// <summary>
        /// Deletes a proposal stage
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        void Delete(long organisationId, long id);
    }
}
