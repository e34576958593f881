/*
 * Declares a per-user history of RecentContact entries, read and cleared by organisationId
 * together with a SynergyLoginId.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRecentContactRepository
    {
        RecentContact GetById(long organisationId, long id);
        void AddHistory(RecentContact RecentContact);
        void ClearHistoryForOrganisation(long organisationId, long SynergyLoginId);
        IList<RecentContact> FindForCurrentUser(long organisationId, long SynergyLoginId);
        RecentContact Update(RecentContact RecentContact);
        void Delete(long organisationId, long id);
        /// <summary>
        /// Neither DeleteUser overload takes an organisationId. The compiler picks this one for a
        /// long argument and the next one for a string.
        /// </summary>
        void DeleteUser(long SynergyLoginId);
        void DeleteUser(string UserName);
        void DeleteHistoryByContactId(long OrganisationId, long ContactId);
    }
}
