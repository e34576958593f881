using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// What a contact may see and do in a project's portal.
    /// </summary>
    public interface IPortalSecurityService
    {
        PortalSecurityMatrix FindForProjectForContact(long organisationId, long projectId, long contactId);
    }
}
