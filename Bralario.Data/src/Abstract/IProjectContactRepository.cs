using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// ProjectContact repository definition.
    /// </summary>
    public interface IProjectContactRepository
    {
        /// <summary>
        /// Return a list of project contacts from a specific organisation.
        /// </summary>
        /// <param name="organisationId">The id of the Organisation.</param>
        /// <returns>IList of ProjectContacts.</returns>
        IList<ProjectContact> All(long organisationId);

        /// <summary>
        /// Returns a list of project contacts from a specific organisation and project.
        /// </summary>
        /// <param name="organisationId">The id of the Organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <returns>A list of ProjectContacts.</returns>
        IList<ProjectContact> All(long organisationId, long projectId);

        /// <summary>
        /// Returns a list of Projects from a specific organisation and manager.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="managerId">The id of the Manager Contact</param>
        /// <returns>An IList of projects.</returns>
        IList<Project> ProjectsByManager(long organisationId, long managerId);

        /// <summary>
        /// Returns a project contact from a specific organisation and project.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <returns>IList of ProjectContacts.</returns>
        IList<ProjectContact> GetByProjectId(long organisationId, long projectId);

        /// <summary>
        /// Returns a list of Contact from a specific organisation as managers for projects
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>An IList of Contact (managers).</returns>
        IList<Contact> AllManagers(long organisationId);

        /// <summary>
        /// Return a List of ProjectContactIds
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="ids">CSV list of Ids</param>
        /// <returns>A ProjectContactId type.</returns>
        List<ProjectContactId> GetPrimaryContactIds(long organisationId, List<long> ids);

        /// <summary>
        /// Return a list of ProjectContacts excluding Project Managers
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">THe id of the project.</param>
        /// <returns></returns>
        IList<ProjectContact> GellAllExcludingManagers(long organisationId, long projectId);

        /// <summary>
        /// Returns a list of Project Contacts with paging enabled. 
        /// </summary>
        /// <param name="criteria">Criteria to use for the filter</param>
        /// <returns>An IPagedList of ProjectContacts.</returns>
        IPagingList<ProjectContact> GetPaged(ProjectContactsCriteria criteria);

        /// <summary>
        /// Returns a FULLY CONSTRUCTED ProjectContact.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">THe id of the Project Contact.</param>
        /// <returns>A Fully loaded Project Contact.</returns>
        ProjectContact GetById(long organisationId, long id);

        /// <summary>
        /// Updates a Project Contact for a given Id
        /// Fully validates and excludes records that are in deletion mode.
        /// </summary>
        /// <param name="organisationId">The id of the Organisation</param>
        /// <param name="id">The id of the Project Contact to update.</param>
        /// <param name="onUpdating">Action to perform before reurning the result.</param>
        /// <returns>ProjectContact</returns>
        ProjectContact Update(long organisationId, long id, Action<ProjectContact> onUpdating);

        /// <summary>
        /// Add a Project Contact. If onCreating is non-null include it
        /// in the create parameters.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="onCreating">Optional Action to execute after creating. Primarily for use in trapping
        /// events in the create process that should also be persisted with the Project Contact.</param>
        /// <returns>Project Contact.</returns>
        ProjectContact Create(long organisationId, long projectId, Action<ProjectContact> onCreating);

        /// <summary>
        /// Create Project Contact. 
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="projectContactToCreate">Project contact to create.</param>
        /// <returns>Project Contact.</returns>
        ProjectContact CreateForImport(long organisationId, long projectId, ProjectContact projectContactToCreate);

        /// <summary>
        /// Create Project Contact. Used for data migration.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="projectContactToCreate">Project contact to create.</param>
        /// <returns>Project Contact.</returns>
        ProjectContact CreateForMigration(long organisationId, long projectId, ProjectContact projectContactToCreate);
        
        
        /// <summary>
        /// Returns an existing Project Contact based on a given project id, contact Id and ProjectContactId
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <param name="contactId"></param>
        /// <param name="personnelContactId"></param>
        /// <returns></returns>
        ProjectContact GetExsisting(long organisationId, long projectId, long contactId, long? personnelContactId);

        /// <summary>
        /// Returns a FULLY CONSTRUCTED ProjectContact.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="stageId">The id of the stage.</param>
        ProjectContact FindStageManagerById(long organisationId, long stageId);

        /// <summary>
        /// Returns a FULLY CONSTRUCTED ProjectContact.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the Project Contact.</param>
        /// <returns>A Fully loaded Project Contact.</returns>
        ProjectContact DeleteById(long organisationId, long id);

        /// <summary>
        /// Return the Staff members earliest date of creating a project. 
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="staffUserName">The Username of the staff member.</param>
        /// <returns>A nullable datetime.</returns>
        DateTime? GetFirstProjectCreateDateTime(long organisationId, string staffUserName);

        /// <summary>
        /// Returns the contacts of a project.
        /// </summary>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="excludesEmptyEmails">Whether to exclude contacts with empty emails</param>
        /// <returns>IList of ProjectContactHeaders.</returns>
        IList<ProjectContactHeader> GetContacts(long projectId, bool excludesEmptyEmails = false);

        /// <summary>
        /// Returns a project contact by contact id
        /// </summary>
        /// <param name="contactId">The id of the contact.</param>
        /// <returns>Project Contact</returns>
        ProjectContactDetail GetContactByContactId(long contactId);

        /// <summary>
        /// Returns a project contact by project id and invoice contact flag true
        /// </summary>
        /// <param name="projectId">The id of the project</param>
        /// <returns>Project Contact Detail</returns>
        ProjectContactDetail GetInvoiceContact(long projectId);

        /// <summary>
        /// Returns the ProjectContactEntry containing the delegated personnel with a given project Id.
        /// </summary>
        /// <param name="projectId">The id of the project</param>
        /// <param name="contactId">The id of the contact</param>
        /// <returns>ProjectContactEntry.</returns>
        ProjectContactEntry GetContactEntryByContactId(long projectId, long contactId);

        /// <summary>
        /// Returns the number of Project Contacts linked to a given Staff Member.
        /// </summary>
        /// <param name="organisationId">The Id of the organisation.</param>
        /// <param name="staffId">The id of the Staff Member</param>
        /// <returns>An integer.</returns>
        int CountByStaffId(long organisationId, long staffId);

        /// <summary>
        /// Create a new Project Contact.
        /// </summary>
        /// <param name="entry">The Contact to create.</param>
        /// <returns>A Project Contact</returns>
        ProjectContact Create(ProjectContactEntry entry);

        /// <summary>
        /// Deletes a project contact.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="contactId">The contact id.</param>
        void Delete(long projectId, long contactId);

        /// <summary>
        /// Delete a project contact.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the Project Contact</param>
        void DeleteContact(long organisationId, long id);

        /// <summary>
        /// Removes a project contact from an Invoice Contact
        /// </summary>
        /// <param name="projectId">The id of the project</param>
        /// <param name="contactId">The id of the contact</param>
        void RemoveFromInvoiceContact(long projectId, long contactId);

        /// <summary>
        /// Removes a project contact from invoice to use another contact then.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the Project Contact</param>
        void RemoveFromInvoiceContactById(long organisationId, long id);

        /// <summary>
        /// Updates contact role
        /// </summary>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="contactId">The id of the contact.</param>
        /// <param name="roleId">The id of the role.</param>
        /// <param name="hasPortalAccess">The flag to represent portal access.</param>
        void UpdateContactRole(long projectId, long contactId, long? roleId, bool hasPortalAccess);

        /// <summary>
        /// Updates the contact portal access.
        /// </summary>
        /// <param name="id">ProjectContact id</param>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="contactId">The id of the contact.</param>
        /// <param name="hasPortalAccess">The portal access flag.</param>
        void UpdateContactPortalAccess(long id, long organisationId, long projectId, long contactId, bool hasPortalAccess);

        /// <summary>
        /// Gets project contact total with an optional flag active.
        /// </summary>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="active">Optional null flag to search by active or inactive.</param>
        /// <returns>The total.</returns>
        long GetTotal(long projectId, bool? active = null);

        /// <summary>
        /// Updates the Contact care.
        /// </summary>
        /// <param name="id">ProjectContact id</param>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="contactId">The id of the contact.</param>
        /// <param name="isCareOf">The Care flag.</param>
        void UpdateCareOf(long id, long organisationId, long projectId, long contactId, bool isCareOf);

        /// <summary>
        /// Sets a project contact as invoice
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="id">The id of the Project Contact</param>
        /// <returns>Project Contact.</returns>
        ProjectContact SetAsInvoiceContactById(long organisationId, long projectId, long id);

        /// <summary>
        /// Sets a project contact as the primary contact.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="id">The id of the Project Contact</param>
        /// <returns>Project Contact.</returns>
        ProjectContact SetAsPrimaryContactById(long organisationId, long projectId, long id);

        /// <summary>
        /// Get the list of project contact by project AND contact Id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="contactId">The id of the contact.</param>
        /// <returns>IList of ProjectContacts.</returns>
        IList<ProjectContact> GetProjectContactRecords(long organisationId, long projectId, long contactId);

        /// <summary>
        /// Sets a project contact as the project manager.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="id">The id of the Project Contact</param>
        /// <returns>Project Contact.</returns>
        ProjectContact SetAsProjectManagerById(long organisationId, long projectId, long id);

        /// <summary>
        /// Gets portal contacts for well from given organisation from given project id
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="projectId">Project id</param>
        /// <returns>List project contact.</returns>
        IList<ProjectContact> GetPortalContacts(long organisationId, long projectId);

        /// <summary>
        /// Return a list of ProjectContacts excluding staff
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">THe id of the project.</param>
        /// <returns>List project contact.</returns>
        IList<ProjectContact> GellAllExcludingStaff(long organisationId, long projectId);

        /// <summary>
        /// Return a List of Project Contacts For a given organisation and project based on contact ids.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="contactIds">List of contact id.</param>
        /// <returns>List project contact.</returns>
        IList<ProjectContact> GetMultipleByContactId(long organisationId, long projectId, List<long> contactIds);

        /// <summary>
        /// Return a List of Project Contacts For a given organisation and project based on multiple ProjectContact Ids.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <param name="projectContactIds">List of Project Contact id.</param>
        /// <returns>List project contact.</returns>
        IList<ProjectContact> GetMultipleById(long organisationId, long projectId, List<long> projectContactIds);

        /// <summary>
        /// Gets list of Project Contacts using paged criteria. This is specifically for the portal to insure that every
        /// contact only sees each other contact once. (Not all their corresponding project contacts, one for ecach project)
        /// </summary>
        /// <param name="criteria">The critiera to filter with. The projectId (ProjectContactsCriteria.CriteriaProjectId guid is a mandatory parameter.</param>
        /// <returns>Paginated set of ProjectContacts.</returns>
        IPagingList<ProjectContact> GetForPortal(PortalContactsCriteria criteria);

        /// <summary>
        /// Gets all projects managers that are in a given project.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">The id of the project.</param>
        /// <returns>List of type ProjectContact.</returns>
        List<ProjectContact> GetManagers(long organisationId, long projectId);

        /// <summary>
        /// Get ProjectContact for which project has manager null.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns></returns>
        IQueryable<ProjectContact> GetProjectContactsForUpdatingBrokenProjectManagers(long organisationId);

        /// <summary>
        /// Duplicate a project stage manager
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="projectContactToCreate">Project contact to create.</param>
        /// <returns>Project Contact.</returns>
        ProjectContact CreateForDuplicateProjectStageManager(long organisationId, long projectId, ProjectContact projectContactToCreate);
    }
}
