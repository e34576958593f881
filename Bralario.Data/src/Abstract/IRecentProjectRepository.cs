/*
 * Declares a per-user history of RecentProject entries, read and cleared by organisationId
 * together with a SynergyLoginId.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRecentProjectRepository
    {
        RecentProject GetById(long organisationId, long id);
        void AddHistory(RecentProject RecentProject);
        void ClearHistoryForOrganisation(long organisationId, long SynergyLoginId);
        IList<RecentProject> FindForCurrentUser(long organisationId, long SynergyLoginId);
        RecentProject Update(RecentProject RecentProject);
        void Delete(long organisationId, long id);
        /// <summary>
        /// Neither DeleteUser overload takes an organisationId. A long argument selects this
        /// overload and a string selects the next.
        /// </summary>
        void DeleteUser(long SynergyLoginId);
        void DeleteUser(string UserName);
        /// <summary>
        /// Takes a ProjectId rather than the id of a history entry, unlike Delete above.
        /// </summary>
        void DeleteHistoryByProjectId(long OrganisationId, long ProjectId);
    }
}
