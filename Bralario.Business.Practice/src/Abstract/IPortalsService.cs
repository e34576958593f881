using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Portals the current user can open, and their contacts.
    /// </summary>
    public interface IPortalsService
    {
        List<Portal> FindActive();
        List<Portal> FindAccessedPortalsByUserName(string userName);
        IList<ProjectContact> GetPortalContacts(long organisationId, long projectId, int portalAccessLevel, bool externalView, long contactId, bool isPersonnel);
        void UpdatePortalWelcomeMessageDismissed(bool welcomeMessageDismissed);
    }
}
