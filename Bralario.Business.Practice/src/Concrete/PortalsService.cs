/*
 * Serves portal data for the current user through the unit of work, and narrows a project's portal
 * contacts according to who is viewing. External viewers are filtered by their portal access
 * level, while internal viewers see contacts whose own access level is unset, 1 or 2. The
 * welcome-message flag is stored through the identity service under the unit of work's current
 * user name.
 */
namespace Bralario.Business.Practice.Concrete
{
    using Abstract;
    using Data.Abstract;
    using Identity.Abstract;
    using Infrastructure.Abstract;
    using Bralario.Models;
    using System.Collections.Generic;
    using System.Linq;

    public class PortalsService : IPortalsService
    {
        IDatabaseUnitOfWork _db;
        IUserIdentityService _userIdentityService;

        public PortalsService(IDatabaseUnitOfWork db, IUserIdentityService userIdentityService)
        {
            _db = db;
            _userIdentityService = userIdentityService;
        }

        public List<Portal> FindActive()
        {
            return _db.Portals.FindForCurrentUser();
        }

        public List<Portal> FindAccessedPortalsByUserName(string userName)
        {
            return _db.Portals.FindAccessedPortalsByUserName(userName);
        }

        public IList<ProjectContact> GetPortalContacts(long organisationId, long projectId, int portalAccessLevel, bool externalView, long contactId, bool isPersonnel)
        {
            var projectContacts = _db.ProjectContacts.GetPortalContacts(organisationId, projectId);

            // External user
            if (externalView)
            {
                // Collaboration only
                if (portalAccessLevel == 1)
                {
                    // If we're a personnel-type user, we can see contacts we're directly responsible for OR staff contacts
                    if (isPersonnel)
                        projectContacts = projectContacts.Where(c => c.Contact.IsStaff || c.PersonnelContactId == contactId).ToList();
                    else
                        projectContacts = projectContacts.Where(c => c.Contact.IsStaff || c.ContactId == contactId).ToList();
                }
                // Standard access
                else if (portalAccessLevel == 2)
                {
                    // Level 2 viewers see staff plus contacts whose access level is unset or 2, so
                    // a contact with level 1 is hidden from them.
                    projectContacts = projectContacts.Where(c => c.Contact.IsStaff || c.PortalAccessLevel == null || c.PortalAccessLevel == 2).ToList();
                }
                else
                {
                    // Any other access level keeps only contacts with a negative Id.
                    projectContacts = projectContacts.Where(c => c.Id < 0).ToList();
                }
            }
            else
            {
                // The internal view ignores the viewer's level and contactId and drops contacts
                // with any access level other than unset, 1 or 2.
                projectContacts = projectContacts.Where(c => (c.PortalAccessLevel == null || c.PortalAccessLevel == 1 || c.PortalAccessLevel == 2)).ToList();
            }

            return projectContacts.ToList();
        }

        public void UpdatePortalWelcomeMessageDismissed(bool welcomeMessageDismissed)
        {
            _userIdentityService.UpdatePortalWelcomeMessageDismissed(_db.CurrentUser.UserName, welcomeMessageDismissed);
        }
    }
}
