/*
 * Declares how contacts attach to projects: creating, updating and deleting project contacts,
 * their roles, portal access and invitations. It also marks a contact as project manager, invoice
 * contact or primary contact. Paged queries take a criteria object with no separate organisation
 * id, while most other members take the organisation id first. Several writes accept an optional
 * current user id that defaults to null.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Contacts of a project: roles, portal access and invoice contacts.
    /// </summary>
    public interface IProjectContactService
    {
        void UpdatePortalLastAccessDate(long organisationId, long projectId, long contactId);
        /// <summary>
        /// GetPortalPaged also takes the current Contact. GetPaged and GetPagedAlt take only
        /// criteria.
        /// </summary>
        IPagingList<ProjectContact> GetPortalPaged(Contact currentContact, ProjectContactsCriteria criteria);
        IPagingList<ProjectContact> GetPaged(ProjectContactsCriteria criteria);
        IPagingList<ProjectContact> GetPagedAlt(ProjectContactsCriteria criteria);
        ProjectContact GetById(long organisationId, long id);
        ProjectContact Create(ProjectContact projectContact, long? CurrentUserId = null);
        ProjectContact UpdateRole(ProjectContact projectContact);
        /// <summary>
        /// Portal access is an int level, and the invitation area is optional, defaulting to null.
        /// ResendPortalInvitation takes the same area plus an optional subject.
        /// </summary>
        ProjectContact UpdatePortalAccess(long organisationId, long projectContactId, int portalAccessLevel, string InvitationArea = null);
        /// <summary>
        /// UpdateCollection takes a list and returns a list of ProjectContact.
        /// </summary>
        List<ProjectContact> UpdateCollection(List<ProjectContact> projectContacts, long? CurrentUserId = null);
        ProjectContact Update(ProjectContact projectContact, long? CurrentUserId = null);
        void ResendPortalInvitation(ProjectContact projectContact, string InvitationArea = null, string Subject= null);
        IList<ProjectContact> GetStaffForProject(long organisationId, long projectId);
        IList<ProjectContact> GetByProjectId(long organisationId, long projectId);
        /// <summary>
        /// The stage manager is returned as a Contact, not a ProjectContact.
        /// </summary>
        Contact GetStageManager(long organisationId, long projectId, long stageId);
        ProjectContact Delete(long organisationId, long id);
        IList<ProjectContact> GetAllExcludingManagers(long organisationId, long projectId);
        IList<ProjectContact> GetAllExcludingStaff(long organisationId, long projectId);
        ProjectContact GetInvoiceContact(long organisationId, long projectId);
        List<ProjectContact> GetInvoiceContacts(long organisationId, long projectId);
        /// <summary>
        /// UpdateCareOf takes the record id before the organisation id, and it returns nothing.
        /// </summary>
        void UpdateCareOf(long id, long organisationId, long projectId, long contactId, bool isCareOf);
        ProjectContact RemoveFromInvoiceContactById(long organisationId, long id);
        /// <summary>
        /// The SetAs and RemoveFrom members work by project contact id and return a ProjectContact.
        /// </summary>
        ProjectContact SetAsProjectManagerById(long organisationId, long projectId, long id);
        ProjectContact SetAsInvoiceContactById(long organisationId, long projectId, long id);
        ProjectContact SetAsPrimaryContactById(long organisationId, long projectId, long id);
        IPagingList<ProjectContact> GetForPortal(PortalContactsCriteria criteria);
        /// <summary>
        /// Ignoring an invitation returns a ProjectContactInvitation rather than a ProjectContact.
        /// </summary>
        ProjectContactInvitation IgnoreProjectContactInvite(long organisationId, long inviteId);
        IList<ProjectContact> GetMultipleByContactId(long organisationId, long projectId, List<long> contactIds);
        /// <summary>
        /// Takes a batch of project contacts and returns nothing.
        /// </summary>
        void CreateProjectContacsForImport(long organisationId, IList<ProjectContact> projectContacts);
        List<ProjectContact> GetMultipleById(long organisationId, long projectId, List<long> projectContactIds);
        /// <summary>
        /// Takes only an organisation id and returns nothing.
        /// </summary>
        void UpdateProjectContactProjectManagerDuplicate(long organisationId);
    }
}
