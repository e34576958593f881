/*
 * Declares portal invitations for project contacts. An invitation is created with the requesting
 * contact id, read singly or all for a project, narrowed by inviting contact, and accepted or
 * declined.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Invitations of contacts to a project's portal.
    /// </summary>
    public interface IProjectContactInvitationsService
    {
        ProjectContactInvitation Create(long organisationId, ProjectContactInvitation projectContactInvitation, long requestedByContactId);
        ProjectContactInvitation GetById(long organisationId, long id);
        IList<ProjectContactInvitation> GetAllByProject(long organisationId, long projectId);
        ProjectContactInvitation DeclinePortalInvite(long organisationId, long inviteId);
        /// <summary>
        /// Accepting takes an int access level, while declining takes only ids. Both return the
        /// invitation.
        /// </summary>
        ProjectContactInvitation AcceptPortalInvite(long organisationId, long inviteId, int accessLevel);
        IList<ProjectContactInvitation> GetAllByProjectAndInvitedBy(long organisationId, long projectId, long invitedByContactId);
    }
}
