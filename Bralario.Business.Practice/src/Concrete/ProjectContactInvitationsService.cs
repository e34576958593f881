/*
 * Manages invitations that let an outside person join a project's contacts with portal access.
 * Creating an invitation stores it, saves it and then emails it on behalf of the logged-in user,
 * while declining marks it inactive. Accepting finds or creates a contact for the invited email
 * and links it to the project through the project contact service with a role and the requested
 * portal access level. It then closes the invitation and records the created contact and personnel
 * ids on it. Lookups by id, by project and by inviter pass straight through to the repository.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ProjectContactInvitationsService : IProjectContactInvitationsService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;

        private readonly IEmailNotificationService _email;
        private readonly IUserIdentityService _userIdentityService;
        private readonly IContactsService _contactsService;
        private readonly IProjectContactService _projectContactsService;
        private readonly IRoleService _rolesService;

        public ProjectContactInvitationsService(IDatabaseUnitOfWork unitOfWork
            , IEmailNotificationService email
            , IUserIdentityService userIdentityService
            , IContactsService contactsService
            , IProjectContactService projectContactsService
            , IRoleService rolesService
        )
        {
            _unitOfWork = unitOfWork;
            _email = email;
            _userIdentityService = userIdentityService;
            _contactsService = contactsService;
            _projectContactsService = projectContactsService;
            _rolesService = rolesService;
        }

        public ProjectContactInvitation Create(long organisationId, ProjectContactInvitation projectContactInvitation, long requestedByContactId)
        {
            // The check reads the invitation's own OrganisationId, while the record is created
            // under the organisationId argument.
            if (projectContactInvitation.OrganisationId == 0)
            {
                throw new ValidationException("Organisation Id is required");
            }

            // Only the names, company, email and project are copied from the input, and the
            // inviter comes from requestedByContactId rather than from the input object.
            ProjectContactInvitation newProjectContactInvitation = _unitOfWork.ProjectContactInvitations.Create(organisationId,
                newprojectContactInvitation =>
                {
                    newprojectContactInvitation.FirstName = projectContactInvitation.FirstName;
                    newprojectContactInvitation.LastName = projectContactInvitation.LastName;
                    newprojectContactInvitation.CompanyName = projectContactInvitation.CompanyName;
                    newprojectContactInvitation.Email = projectContactInvitation.Email;
                    newprojectContactInvitation.InvitedByContactId = requestedByContactId;
                    newprojectContactInvitation.ProjectId = projectContactInvitation.ProjectId;
                }
            );
            // Saving before the email is sent means the invitation stays stored even if the
            // sending step throws.
            _unitOfWork.SaveChanges();

            if (newProjectContactInvitation != null)
            {
                // The sender identity is looked up from the current user's user name.
                SynergyIdentity loggedInUser = this._userIdentityService.GetUser(this._unitOfWork.CurrentUser.UserName);

                _email.SendEmailForProjectContactInvitation(loggedInUser, newProjectContactInvitation); 
                
            }

            return newProjectContactInvitation;
            
        }

        public ProjectContactInvitation GetById(long organisationId, long id)
        {
            return _unitOfWork.ProjectContactInvitations.GetById(organisationId, id);
        }

        public IList<ProjectContactInvitation> GetAllByProject(long organisationId, long projectId)
        {
            return _unitOfWork.ProjectContactInvitations.GetAllByProject(organisationId, projectId);
        }

        public ProjectContactInvitation DeclinePortalInvite(long organisationId, long inviteId)
        {
            
            // Declining only clears IsActive, and the record is kept and returned after saving.
            ProjectContactInvitation projectPortalInvite = _unitOfWork.ProjectContactInvitations.Update(
                organisationId,
                inviteId,
                i =>
                {
                    i.IsActive = false;
                }
                );
            _unitOfWork.SaveChanges();
            
            return projectPortalInvite;
        }

        /// <summary>
        /// Returns null when the invite does not exist. When no contact exists for its email and
        /// none can be created, the invitation is returned unchanged and stays active.
        /// </summary>
        public ProjectContactInvitation AcceptPortalInvite(long organisationId, long inviteId, int accessLevel)
        {
            ProjectContactInvitation invitation = _unitOfWork.ProjectContactInvitations.GetById(organisationId, inviteId);
            if (invitation != null)
            {
                // Contacts are matched by email within the invitation's own organisation.
                Contact contact = _contactsService.GetByEmail(invitation.OrganisationId, invitation.Email);
                if (contact == null)
                {
                    contact = _contactsService.CreateContactFromInvite(organisationId, inviteId);
                    if (contact == null)
                    {
                        return invitation;
                    }
                }

                // The role falls back from the organisation's contact default to the first active
                // role, and to role id 0 when neither exists.
                Role role = _rolesService.GetContactDefault(organisationId);
                if (role == null)
                {
                    role = _rolesService.GetActive(organisationId).FirstOrDefault();
                }
                ProjectContact projectContact = _projectContactsService.Create(new ProjectContact()
                {
                    ContactId = contact.Id, 
                    OrganisationId = organisationId, 
                    ContactRoleId = (role == null) ? 0 : role.Id, 
                    ProjectId = invitation.ProjectId, 
                    IsInvoice = false, 
                    IsPrimary = false,
                    HasPortalAccess = true,
                    PortalAccessLevel = accessLevel
                }, null);
                
                // If no project contact is created, nothing is saved here and the invitation is
                // returned as loaded, still active.
                if (projectContact != null)
                {
                    //update invitation record with created contact id and created person contact id
                    invitation = _unitOfWork.ProjectContactInvitations.Update(organisationId, inviteId, updatedInvite =>
                    {
                        // Clears the same flag that declining clears, so an accepted invite is
                        // also closed, and the stored ids link it to the contact and personnel
                        // records just created.
                        updatedInvite.IsActive = false;
                        updatedInvite.CreatedContactId = projectContact.ContactId;
                        updatedInvite.CreatedPersonnelId = projectContact.PersonnelContactId;
                    });
                    _unitOfWork.SaveChanges();
                }
            }
            
            return invitation;
        }

        public IList<ProjectContactInvitation> GetAllByProjectAndInvitedBy(long organisationId, long projectId, long invitedByContactId)
        {
            return _unitOfWork.ProjectContactInvitations.GetAllByProjectAndInvitedBy(organisationId, projectId, invitedByContactId);
        }
    }
}
