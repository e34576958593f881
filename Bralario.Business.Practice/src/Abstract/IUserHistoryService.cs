using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Keeps per-login recent project and contact lists inside an organisation.
    /// </summary>
    public interface IUserHistoryService
    {
        /// <summary>
        /// Records a visit to a project for this login so it appears in recent projects.
        /// </summary>
        void AddProject(Project project, long organisationId, long SynergyLoginId, string UserName);
        void AddContact(Contact contact, long organisationId, long SynergyLoginId, string UserName);
        void ClearContactHistory(long organisationId, long SynergyLoginId);
        void ClearProjectHistory(long organisationId, long SynergyLoginId);
        /// <summary>
        /// Returns the recent contacts for this login, using the slower full query.
        /// </summary>
        IList<RecentContact> FindRecentContactsForCurrentUser(long organisationId, long SynergyLoginId);
        IList<RecentProject> FindRecentProjectsForCurrentUser(long organisationId, long SynergyLoginId);
        /// <summary>
        /// ContextType is a string naming the kind of record, for example contact or project.
        /// </summary>
        void DeleteHistoryByIdAndType(long OrganisationId, long ContextId, string ContextType);

        /// <summary>
        /// This executes a stored procedure that calls the FindRecentContactsForCurrentUser fetching the common DTO properties as well as GUID,  Org GUID, Org Name. 
        /// Use when performance is required
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="SynergyLoginId"></param>
        /// <returns></returns>
        List<RecentContactSummary> FindRecentContactsForCurrentUserFast(long organisationId, long SynergyLoginId);
    }
}
