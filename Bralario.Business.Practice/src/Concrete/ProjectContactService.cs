/*
 * Manages the links between contacts and projects. It creates, updates, deletes and lists those
 * links, fills in their display fields and records changes as project audit entries. Writes go
 * through the database unit of work, and many methods call SaveChanges before adding the audit row
 * through the table unit of work. Reads pass each entity through FillDetails to set display names,
 * positions and role labels. Changes to portal access stamp the change date and user; for
 * non-staff people they can also send a portal invitation through ResendPortalInvitation, which
 * audits the send. Portal listings narrow results by the viewer's contact type, either in memory
 * or by setting fields on the criteria passed to the repository.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.L10n;
using Bralario.Identity.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Keeps no state of its own beyond the injected services. Every method works on the
    /// organisation id it is passed or that the entity carries.
    /// </summary>
    public class ProjectContactService : IProjectContactService
    {
        /// <summary>
        /// Gives access to project contacts, contacts, roles, projects, invoices, staff,
        /// organisations and invitations. Write methods here end their changes with its
        /// SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Used only by ResendPortalInvitation to send the invitation email.
        /// </summary>
        private IEmailNotificationService _emailNotificationService;

        /// <summary>
        /// Resolves the current user's full name for audit rows, and looks up identity users by
        /// user name or email.
        /// </summary>
        private IUserIdentityService _userIdentityService;

        /// <summary>
        /// Used only by BuildContactAuditString to load the contact whose name goes into audit
        /// text.
        /// </summary>
        private IContactsService _contactService;
        /// <summary>
        /// Used only by GetPaged and GetPagedAlt, to load contact tags for the socialAndTags view.
        /// </summary>
        private ITagService _tagService;

        /// <summary>
        /// Used here only for ProjectAudits.Add. Every audit row carries the current user's name
        /// and full name.
        /// </summary>
        private ITableUnitOfWork _tableUnitOfWork;


        public ProjectContactService(IDatabaseUnitOfWork unitOfWork, IEmailNotificationService emailNotificationService,
            IUserIdentityService userIdentityService, IContactsService contactService, ITagService tagService,
            ITableUnitOfWork tableUnitOfWork)
        {
            _unitOfWork = unitOfWork;
            _emailNotificationService = emailNotificationService;
            _userIdentityService = userIdentityService;
            _contactService = contactService;
            _tagService = tagService;
            _tableUnitOfWork = tableUnitOfWork;
        }

        /// <summary>
        /// Stamps the current UTC time on every link of the project where the contact is either the
        /// main contact or the personnel contact. One person can therefore update several rows, and
        /// a single SaveChanges covers them all.
        /// </summary>
        public void UpdatePortalLastAccessDate(long organisationId, long projectId, long contactId)
        {
            // Loads all links for the project and filters them in memory, matching the id against
            // both ContactId and PersonnelContactId.
            var list =
                _unitOfWork.ProjectContacts.GetByProjectId(organisationId, projectId)
                    .Where(p => p.ContactId == contactId || p.PersonnelContactId == contactId)


                    .ToList();
            list.ForEach(p =>
            {
                _unitOfWork.ProjectContacts.Update(organisationId, p.Id,
                    update =>
                    {
                        update.LastPortalAccessDate = DateTime.UtcNow;
                    });
            });
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Runs GetPaged, then filters its page in memory by who is viewing. Staff entries always
        /// survive. A company or individual viewer keeps only non-staff rows for itself or for
        /// contacts whose parent is the viewer. A Personnel viewer keeps only non-staff rows for
        /// its own parent contact.
        /// </summary>
        public IPagingList<ProjectContact> GetPortalPaged(Contact currentContact, ProjectContactsCriteria criteria)
        {
            var result = GetPaged(criteria);

            // Copies the page into an array first, so the same Items list can be cleared and
            // refilled while the copy is looped over.
            var value = new ProjectContact[result.Items.Count];
            result.Items.CopyTo(value, 0);

            result.Items.Clear();

            foreach (var contact in value)
            {
                // Worked case: viewer is a company with id 7. A non-staff row for contact 12 whose
                // parent is 7 is kept, while a non-staff row for contact 15 whose parent is 9 is
                // skipped.
                if (currentContact.ContactTypeId == (long)ContactTypeEnum.ContactCompany ||
                    currentContact.ContactTypeId == (long)ContactTypeEnum.ContactIndivisual)
                {
                    //if Manager or Organisational Company logged in
                    //then contacts should display all Organisational Persons
                    //and Organisational person's Corporate

                    if (!contact.Contact.IsStaff && contact.ContactId != currentContact.Id && contact.Contact.ParentContactId != currentContact.Id) continue;
                }

                // A Personnel viewer with parent 7 keeps only the non-staff row whose contact id
                // is 7, so its own row and its colleagues' rows are dropped.
                if (currentContact.ContactTypeId == (int)ContactTypeEnum.Personnel
                    && !contact.Contact.IsStaff)
                {
                    //if Corporate Person logged in
                    //then only his/her parent contact is shown
                    if (contact.Contact.Id != currentContact.ParentContactId) continue;
                }

                result.Items.Add(contact);
            }

            return result;
        }


        /// <summary>
        /// Fetches one page from the repository and fills display details on each item. For the
        /// socialAndTags view it also loads every contact tag in the organisation once, then
        /// attaches to each row the tags whose ParentId matches its personnel contact, joined into
        /// one list string.
        /// </summary>
        public IPagingList<ProjectContact> GetPaged(ProjectContactsCriteria criteria)
        {
            IList<Tag> allTags = null;
            var projectContacts = _unitOfWork.ProjectContacts.GetPaged(criteria);
            // Tags are loaded once before the loop rather than per row. For any other view allTags
            // stays null and the tag step is skipped.
            if (criteria.ViewName == "socialAndTags")
                allTags = _tagService.AllForOrganisationAndParentType(criteria.OrganisationId,
                    (int)WellKnownConstants.TagParentType.Contact);
            foreach (var projectContact in projectContacts.Items)
            {
                FillDetails(projectContact);
                // Assumes PersonnelContact is loaded for every row in this view, because its Tags
                // property is written without a null check.
                if (criteria.ViewName == "socialAndTags")
                    projectContact.PersonnelContact.Tags =
                        allTags.Where(a => a.ParentId == projectContact.PersonnelContactId)
                            .Select(b => b.Text)
                            .ToCVSList();
            }
            return projectContacts;
        }

        /// <summary>
        /// Follows the same steps as GetPaged: one repository page, FillDetails on each item, and
        /// personnel tags attached for the socialAndTags view.
        /// </summary>
        public IPagingList<ProjectContact> GetPagedAlt(ProjectContactsCriteria criteria)
        {
            IList<Tag> allTags = null;
            var projectContacts = _unitOfWork.ProjectContacts.GetPaged(criteria);
            if (criteria.ViewName == "socialAndTags")
                allTags = _tagService.AllForOrganisationAndParentType(criteria.OrganisationId,
                    (int)WellKnownConstants.TagParentType.Contact);
            foreach (var projectContact in projectContacts.Items)
            {
                FillDetails(projectContact);
                if (criteria.ViewName == "socialAndTags")
                    projectContact.PersonnelContact.Tags =
                        allTags.Where(a => a.ParentId == projectContact.PersonnelContactId)
                            .Select(b => b.Text)
                            .ToCVSList();
            }
            return projectContacts;
        }

        /// <summary>
        /// Returns null when no link matches the organisation and id. Otherwise it returns the
        /// entity with its display fields filled in.
        /// </summary>
        public ProjectContact GetById(long organisationId, long id)
        {
            var projectContact = _unitOfWork.ProjectContacts.GetById(organisationId, id);
            if(projectContact != null)
                FillDetails(projectContact);
            return projectContact;
        }

        /// <summary>
        /// Adds a contact to a project, or refreshes the link if one already exists for the same
        /// organisation, project, contact and personnel ids. For a new link the personnel id
        /// defaults to the contact, and a Personnel contact is moved under its parent. Contact
        /// roles are recorded for non-staff contacts. After saving, it writes an audit row, and for
        /// non-staff links with portal access it runs AddNotification and sends an invitation.
        /// </summary>
        public ProjectContact Create(ProjectContact projectContact, long? CurrentUserId = null)
        {
            // Loaded without the organisation id. Its IsStaff, OrganisationId and Id drive staff
            // handling, role assignment and the default personnel id below.
            var contact = _unitOfWork.Contacts.GetById(projectContact.ContactId);

            var existing = _unitOfWork.ProjectContacts.GetExsisting(projectContact.OrganisationId,
                projectContact.ProjectId, projectContact.ContactId, projectContact.PersonnelContactId);
            if (existing == null)
            {
                // A missing or zero personnel id is replaced by the contact itself, so each later
                // step can treat the contact as its own personnel.
                if (projectContact.PersonnelContactId.GetValueOrDefault(0) == 0)
                {
                    projectContact.PersonnelContactId = contact.Id;
                }
                var staffContact = _unitOfWork.Contacts.GetById(projectContact.OrganisationId,
                    (long) projectContact.PersonnelContactId);


                // Worked case: the incoming ContactId is 42 and person 42 is a Personnel contact
                // whose parent is 7. ContactId becomes 7 and PersonnelContactId stays 42, so the
                // company is the main contact with the person under it.
                if (staffContact != null && staffContact.ContactTypeId == (int) ContactTypeEnum.Personnel)
                {
                    // if personnel contact is corporate set primary contact to parent
                    projectContact.ContactId = (long) staffContact.ParentContactId;
                }

                // Checks for an existing link a second time, because ContactId may have changed
                // above. A link matching the reassigned pair is reactivated instead of duplicated.
                var projectContactCreated = _unitOfWork.ProjectContacts.GetExsisting(projectContact.OrganisationId, projectContact.ProjectId, projectContact.ContactId, projectContact.PersonnelContactId);
                if(projectContactCreated == null)
                { 
                projectContactCreated = _unitOfWork.ProjectContacts.Create(projectContact.OrganisationId,
                    projectContact.ProjectId,
                    p =>
                    {
                        p.ContactId = projectContact.ContactId;
                        p.ContactRoleId = projectContact.ContactRoleId;
                        p.IsPrimary = projectContact.IsPrimary;
                        p.IsInvoice = projectContact.IsInvoice;
                        p.IsCareOf = projectContact.IsCareOf;

                        p.PortalAccessLevel = projectContact.PortalAccessLevel;
                        p.HasPortalAccess = projectContact.HasPortalAccess;
                        // The change date and user are stamped only when the starting level is
                        // above zero.
                        if (p.PortalAccessLevel > 0)
                        {
                            p.PortalAccessLastChangedDate = DateTime.UtcNow;
                            p.PortalAccessLastChangedBy = CurrentUserId;
                        }


                        // Only a positive personnel id is copied; after the defaulting above it
                        // normally holds the contact's id or an explicit person.
                        if (projectContact.PersonnelContactId.HasValue)
                        {
                            if (projectContact.PersonnelContactId.Value > 0)
                            {
                                p.PersonnelContactId = projectContact.PersonnelContactId;
                            }
                        }
                        // New links always start active and with no recorded portal visit.
                        p.DefaultJVPercentage = projectContact.DefaultJVPercentage;
                        p.IsActive = true;
                        p.LastPortalAccessDate = null;
                    });

                //new staff should be allowed to see the evertything
                if (contact.IsStaff)
                {
                    // Staff contacts are given portal access at the AccessProjectAndTasks level,
                    // whatever the incoming values were.
                    projectContactCreated.HasPortalAccess = true;
                    projectContactCreated.PortalAccessLevel = (int)PortalAccessLevelKind.AccessProjectAndTasks;
                }
            }
                else
                {
                    // A matching link found on the second lookup is only reactivated; its other
                    // fields are left as they are.
                    projectContactCreated.IsActive = true;
                }

                // Roles are recorded only for non-staff contacts. The role goes on the main
                // contact when the personnel id is absent or equals the contact id, and otherwise
                // on the personnel contact.
                if (!contact.IsStaff)
                {
                    if (projectContact.ContactRoleId.HasValue && (!projectContact.PersonnelContactId.HasValue || projectContact.ContactId == (long)projectContact.PersonnelContactId))
                        _unitOfWork.Contacts.AddRoleIfNotExist(contact.OrganisationId, projectContact.ContactId, projectContact.ContactRoleId.Value);
                    else if (projectContact.ContactRoleId.HasValue && projectContact.ContactId != (long)projectContact.PersonnelContactId)
                        _unitOfWork.Contacts.AddRoleIfNotExist(contact.OrganisationId, (long)projectContact.PersonnelContactId, projectContact.ContactRoleId.Value);
                }

                // Saved before the reload and the audit, so GetById sees the new row and the audit
                // names a stored link.
                _unitOfWork.SaveChanges();
                var result = GetById(projectContact.OrganisationId, projectContactCreated.Id);
                // The audit string is built from the created link's personnel id. The cast throws
                // if that id is null.
                var contactString = BuildContactAuditString(projectContact.OrganisationId, (long)projectContactCreated.PersonnelContactId);
                _tableUnitOfWork.ProjectAudits.Add(contact.OrganisationId, projectContactCreated.ProjectId,
                    _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), Strings.XYZWasAddedToProjectContacts.FormatString(contactString));

                //Add Notification To User And Send Email
                if (projectContactCreated.HasPortalAccess && projectContactCreated.Contact != null)
                {
                    if (!projectContactCreated.Contact.IsStaff)
                    {
                        this.AddNotification(projectContactCreated);
                        this.ResendPortalInvitation(projectContactCreated);
                    }
                }

                return result;
            }
            else
            {
                // Compared before the update so that only an actual level change stamps the change
                // date and user.
                var portalAccessChanged = existing.PortalAccessLevel != projectContact.PortalAccessLevel;
                if (projectContact.PersonnelContactId.GetValueOrDefault(0) == 0)
                {
                    projectContact.PersonnelContactId = contact.Id;
                }
                // Existing-link path: copies role, invoice, primary, JV percentage and portal
                // fields, sets HasPortalAccess from whether the level is above zero, and
                // reactivates the link.
                var updatedRecord = _unitOfWork.ProjectContacts.Update(existing.OrganisationId, existing.Id, p =>
                {
                    existing.ContactRoleId = projectContact.ContactRoleId;
                    existing.IsInvoice = projectContact.IsInvoice;
                    existing.IsPrimary = projectContact.IsPrimary;
                    existing.DefaultJVPercentage = projectContact.DefaultJVPercentage;
                    existing.PortalAccessLevel = projectContact.PortalAccessLevel;
                    existing.HasPortalAccess = projectContact.PortalAccessLevel > 0;
                    if (portalAccessChanged)
                    {
                        p.PortalAccessLastChangedDate = DateTime.UtcNow;
                        p.PortalAccessLastChangedBy = CurrentUserId;
                    }

                    existing.IsActive = true;

                });
                _unitOfWork.SaveChanges();
                // The invitation is resent on every call where the updated link has portal access
                // and a non-staff contact, whether or not the level changed.
                if (updatedRecord.HasPortalAccess && updatedRecord.Contact != null)
                {
                    if (!updatedRecord.Contact.IsStaff)
                    {
                        this.ResendPortalInvitation(updatedRecord);
                        this.AddNotification(updatedRecord);
                    }
                }
                return updatedRecord;
            }
        }

        /// <summary>
        /// Sets a new role on the link and also adds that role to the main contact if the contact
        /// lacks it. It then audits using the role name from the updated entity. ContactRoleId and
        /// PersonnelContactId must both have values, because each is cast to long.
        /// </summary>
        public ProjectContact UpdateRole(ProjectContact projectContact)
        {
            var updated = _unitOfWork.ProjectContacts.Update(projectContact.OrganisationId, projectContact.Id,
                p =>
                {
                    p.ContactRoleId = projectContact.ContactRoleId;
                });

            _unitOfWork.Contacts.AddRoleIfNotExist(projectContact.OrganisationId, projectContact.ContactId,
                (long)projectContact.ContactRoleId);

            _unitOfWork.SaveChanges();


            var contactString = BuildContactAuditString(projectContact.OrganisationId, (long)projectContact.PersonnelContactId);

            // Reads the role name through the updated entity's ContactRole navigation, so that
            // role must be loaded there.
            var auditMessage = Strings.ABCRoleHasBeenSetToXYZ.FormatString(updated.ContactRole.Name, contactString); 
            _tableUnitOfWork.ProjectAudits.Add(projectContact.OrganisationId, projectContact.ProjectId,
                _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditMessage);

            return GetById(projectContact.OrganisationId, projectContact.Id);
        }

        /// <summary>
        /// Sets one link's portal access level and derives HasPortalAccess as any level above
        /// NoAccess. An audit row is added only when access flips between granted and removed.
        /// After saving, an invitation is sent when access flips and the new level is
        /// AccessProjectAndTasks; InvitationArea is passed through to it.
        /// </summary>
        public ProjectContact UpdatePortalAccess(long organisationId, long projectContactId, int portalAccessLevel, string InvitationArea = null)
        {
            var auditer = new ObjectAuditer();
            var contactString = "";
            bool portalAccessChanged = false;
            bool hasPortalAccessChanged = false;
            var updated = _unitOfWork.ProjectContacts.Update(organisationId, projectContactId, p =>
            {
                // Staff personnel cannot be set to NoAccess. The lambda returns before touching
                // anything, so both change flags stay false and no audit or invitation follows.
                if (p.PersonnelContactId.HasValue)
                    if (p.PersonnelContact.IsStaff)
                        if (portalAccessLevel == (int)PortalAccessLevelKind.NoAccess)
                            return;

                // A null stored level counts as NoAccess, so granting any level to a never-set
                // link counts as a change.
                portalAccessChanged = (p.PortalAccessLevel ?? (int)PortalAccessLevelKind.NoAccess) != portalAccessLevel;

                // Worked case: moving between two granted levels sets portalAccessChanged but not
                // hasPortalAccessChanged, so only the change date and user are stamped. Moving
                // from NoAccess to AccessProjectAndTasks sets both.
                hasPortalAccessChanged = portalAccessChanged && p.HasPortalAccess != (portalAccessLevel > (int)PortalAccessLevelKind.NoAccess);

                p.HasPortalAccess = portalAccessLevel > (int)PortalAccessLevelKind.NoAccess;

                p.PortalAccessLevel = portalAccessLevel;

                if (portalAccessChanged)
                {
                    p.PortalAccessLastChangedDate = DateTime.UtcNow;
                    // The change is credited to the current staff member's id. If no staff member
                    // is found, PortalAccessLastChangedBy keeps its old value.
                    var currentStaff = _unitOfWork.Staff.Current(organisationId);
                    if (currentStaff != null)
                        p.PortalAccessLastChangedBy = currentStaff.Id;
                }

                // A missing personnel id is passed as 0 to the audit-string builder.
                contactString = BuildContactAuditString(organisationId, (p.PersonnelContactId ?? 0));
            });
            if (hasPortalAccessChanged)
            {
                var auditMessage = updated.HasPortalAccess ? Strings.PortalAccessHasBeenGrantedToXYZ.FormatString(contactString) : Strings.ABCHasBeenRemovedForXYZ.FormatString(Strings.PortalAccess, contactString);
                auditer.AddText(auditMessage);
            }
            _unitOfWork.SaveChanges();
            if (hasPortalAccessChanged)
            {
                if ((updated.PortalAccessLevel ?? 0) == (int)PortalAccessLevelKind.AccessProjectAndTasks)
                    this.ResendPortalInvitation(updated, InvitationArea);
            }
            // The audit row is written only when the auditer gathered text, which here means
            // access flipped.
            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _tableUnitOfWork.ProjectAudits.Add(updated.OrganisationId, updated.ProjectId,
                    _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditer.ToString());
            }
            return updated;
        }

        /// <summary>
        /// Applies a batch of links. Rows with a positive Id update their portal access level and
        /// flag, and rows with no positive Id go through Create. One SaveChanges at the end covers
        /// the updates; Create saves its own rows. The same list is returned.
        /// </summary>
        public List<ProjectContact> UpdateCollection(List<ProjectContact> projectContacts, long? CurrentUserId = null)
        {
            var auditer = new ObjectAuditer();
            projectContacts.ForEach(projectContact =>
            {
                if (projectContact.Id > 0)
                {
                    // The original is read before the update for the comparisons below.
                    // PersonnelContactId must have a value, since it is cast for the audit string.
                    var original = GetById(projectContact.OrganisationId, projectContact.Id);
                    var portalAccessChanged = original.PortalAccessLevel != projectContact.PortalAccessLevel;
                    var contactString = BuildContactAuditString(projectContact.OrganisationId, (long)projectContact.PersonnelContactId);
                    var previousAccessLevel = original.PortalAccessLevel;
                    var updatedContact = _unitOfWork.ProjectContacts.Update(projectContact.OrganisationId,
                   projectContact.Id, p =>
                   {
                       p.HasPortalAccess = projectContact.PortalAccessLevel > 0;
                       p.PortalAccessLevel = projectContact.PortalAccessLevel;
                       if (portalAccessChanged)
                       {
                           p.PortalAccessLastChangedDate = DateTime.UtcNow;
                           p.PortalAccessLastChangedBy = CurrentUserId;
                       }
                   });
                    // An invitation is sent only when the previous level was NoAccess and the
                    // level changed. Moving between two granted levels sends nothing.
                    if (previousAccessLevel != updatedContact.PortalAccessLevel && previousAccessLevel == (int)PortalAccessLevelKind.NoAccess)
                        ResendPortalInvitation(updatedContact);
                    // Any positive incoming level marks the original as having access before the
                    // comparison, so the audit reflects the new level rather than the stale flag.
                    if ((projectContact.PortalAccessLevel ?? 0) > 0)
                        original.HasPortalAccess = true;
                    if (original.HasPortalAccess != projectContact.HasPortalAccess)
                    {
                        var auditMessage = projectContact.HasPortalAccess ? Strings.PortalAccessHasBeenGrantedToXYZ.FormatString(contactString) : Strings.ABCHasBeenRemovedForXYZ.FormatString(Strings.PortalAccess, contactString);
                        auditer.AddText(auditMessage);
                    }

                    if (!string.IsNullOrEmpty(auditer.ToString()))
                    {
                        _tableUnitOfWork.ProjectAudits.Add(projectContact.OrganisationId, projectContact.ProjectId,
                        _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditer.ToString());
                    }
                }
                else
                {
                    // New rows with a positive level are marked as having access and stamped
                    // before Create runs.
                    if ((projectContact.PortalAccessLevel ?? 0) > 0)
                    {
                        projectContact.HasPortalAccess = true;
                        projectContact.PortalAccessLastChangedDate = DateTime.UtcNow;
                        projectContact.PortalAccessLastChangedBy = CurrentUserId;
                    }
                    Create(projectContact, CurrentUserId);
                }
            });
            _unitOfWork.SaveChanges();
            return projectContacts;
        }

        

        /// <summary>
        /// Saves an edited link. First it builds audit text for each changed field by comparing
        /// against the stored copy: contact pair, role, invoice, primary, care-of and portal
        /// access. HasPortalAccess decides the level, which is either AccessProjectAndTasks or
        /// NoAccess. After the update it may send an invitation, adds the role to the main contact,
        /// saves, writes one combined audit row and returns a fresh copy.
        /// </summary>
        public ProjectContact Update(ProjectContact projectContact, long? CurrentUserId = null)
        {
            var auditer = new ObjectAuditer();
            // Built from the incoming personnel id, which must have a value because of the cast.
            String contactString = BuildContactAuditString(projectContact.OrganisationId, (long)projectContact.PersonnelContactId);
            
            var original = GetById(projectContact.OrganisationId, projectContact.Id);
            var portalAccessChanged = original.PortalAccessLevel != projectContact.PortalAccessLevel || original.HasPortalAccess != projectContact.HasPortalAccess;
            
            // The two ids are joined into one text for comparison. For example, ContactId 7 with
            // PersonnelContactId 42 gives "742", and without a personnel id it gives "7".
            var originalString = $"{original.ContactId}{original.PersonnelContactId?.ToString()}";
            var projectString = $"{projectContact.ContactId}{projectContact.PersonnelContactId?.ToString()}";


            if (originalString != projectString)
            {
                String originalContactString = BuildContactAuditString(original.OrganisationId, (long)original.PersonnelContactId);
                    
                var contact = _unitOfWork.Contacts.GetById(projectContact.OrganisationId, projectContact.ContactId);
                if (contact != null)
                {
                    var auditMessage = Strings.ProjectContactXYXChangedToABC.FormatString(originalContactString, contactString);
                    auditer.AddText(auditMessage);
                }
            }

            // When the role changed, the new role id is cast, so it must be set. The audit uses an
            // empty old name when no role was set before.
            if (original.ContactRoleId != projectContact.ContactRoleId)
            {
                var role = _unitOfWork.Roles.GetById(projectContact.OrganisationId, (long)projectContact.ContactRoleId);
                if (role != null)
                {
                    var auditMessage = Strings.ProjectContactRoleForABCChangedFromXYZToDEF.FormatString(
                        contactString, original.ContactRole == null ? "" : original.ContactRole.Name, role.Name);
                    auditer.AddText(auditMessage);
                }
            }

            if (original.IsInvoice != projectContact.IsInvoice)
            {
                var auditMessage = !projectContact.IsInvoice
                    ? Strings.ABCHasBeenRemovedForXYZ.FormatString(Strings.Invoice, contactString)
                    : Strings.ABCRoleHasBeenSetToXYZ.FormatString(Strings.Invoice, contactString);

                auditer.AddText(auditMessage);
            }

            if (original.IsPrimary != projectContact.IsPrimary)
            {
                var auditMessage = !projectContact.IsPrimary
                    ? Strings.ABCHasBeenRemovedForXYZ.FormatString(Strings.PrimaryContact, contactString)
                    : Strings.ABCRoleHasBeenSetToXYZ.FormatString(Strings.PrimaryContact, contactString);

                auditer.AddText(auditMessage);
            }

            if (original.IsCareOf != projectContact.IsCareOf)
            {
                var auditMessage = projectContact.IsCareOf
                    ? Strings.CareOfHasBeenSetForXYZ.FormatString(contactString)
                    : Strings.CareOfHasBeenRemovedForXYZ.FormatString(contactString);

                auditer.AddText(auditMessage);
            }

            if (original.HasPortalAccess != projectContact.HasPortalAccess)
            {
                var auditMessage = projectContact.HasPortalAccess
                    ? Strings.PortalAccessHasBeenGrantedToXYZ.FormatString(contactString)
                    : Strings.ABCHasBeenRemovedForXYZ.FormatString(Strings.PortalAccess, contactString);

                auditer.AddText(auditMessage);

            }

            // Any incoming level is overwritten here: true becomes AccessProjectAndTasks and false
            // becomes NoAccess.
            projectContact.PortalAccessLevel = projectContact.HasPortalAccess ? (int)PortalAccessLevelKind.AccessProjectAndTasks : (int)PortalAccessLevelKind.NoAccess;


            var update = _unitOfWork.ProjectContacts.Update(projectContact.OrganisationId, projectContact.Id, p =>
            {
                p.IsActive = projectContact.IsActive;
                p.ContactRoleId = projectContact.ContactRoleId;
                p.IsPrimary = projectContact.IsPrimary;
                p.IsInvoice = projectContact.IsInvoice;
                p.IsCareOf = projectContact.IsCareOf;
                p.ContactId = projectContact.ContactId;
                p.PersonnelContactId = projectContact.PersonnelContactId;

                p.DefaultJVPercentage = projectContact.DefaultJVPercentage;

                p.PortalAccessLevel = projectContact.PortalAccessLevel;
                p.HasPortalAccess = projectContact.HasPortalAccess;
                if (portalAccessChanged)
                {
                    p.PortalAccessLastChangedDate = DateTime.UtcNow;
                    p.PortalAccessLastChangedBy = CurrentUserId;
                }
            });

            // An invitation is sent only when access changed, the personnel contact is not staff,
            // and the resulting level is set and not NoAccess.
            if (portalAccessChanged && !update.PersonnelContact.IsStaff)
                if(update.PortalAccessLevel != null && update.PortalAccessLevel != (int)PortalAccessLevelKind.NoAccess)
                    ResendPortalInvitation(update);

            // Ensures the main contact also holds the project role.
            if (projectContact.ContactRoleId.HasValue)
                _unitOfWork.Contacts.AddRoleIfNotExist(projectContact.OrganisationId, projectContact.ContactId,
                    (long)projectContact.ContactRoleId);


            _unitOfWork.SaveChanges();
            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _tableUnitOfWork.ProjectAudits.Add(projectContact.OrganisationId, projectContact.ProjectId,
                _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditer.ToString());
            }
            return GetById(projectContact.OrganisationId, projectContact.Id);
        }

        /// <summary>
        /// Emails a portal invitation to the link's personnel contact and records an audit row
        /// naming the main contact. Nothing is sent when there is no personnel id, when that person
        /// is staff, or when their email is blank. InvitationArea and Subject are passed through
        /// unchanged.
        /// </summary>
        public void ResendPortalInvitation(ProjectContact projectContact, string InvitationArea = null, string Subject= null)
        {
            // The organisation and the current identity user are loaded before the early return,
            // because both are needed for the email.
            var org = _unitOfWork.Organisations.GetById(projectContact.OrganisationId);
            var identityUser = _userIdentityService.GetUser(_unitOfWork.CurrentUser.UserName);

            if (!projectContact.PersonnelContactId.HasValue)
                return;

            var personnel = _unitOfWork.Contacts.GetById(projectContact.OrganisationId, (long)projectContact.PersonnelContactId);

            // Assumes the personnel contact exists in this organisation, since IsStaff is read
            // without a null check.
            if (!personnel.IsStaff)
            {
                if (!string.IsNullOrWhiteSpace(personnel.Email))
                {
                    _emailNotificationService.ResendPortalInvitation(identityUser, org.Name,
                        projectContact.ProjectId, projectContact.Project.ReferenceName,  personnel,
                        org.Slug, InvitationArea,Subject);
                    
                    _tableUnitOfWork.ProjectAudits.Add(projectContact.OrganisationId, projectContact.ProjectId,
                        _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName)
                        , string.Format(Strings.PortalInvitationEmailHasBeenSentToABC, projectContact.Contact.Name));
                }
            }
        }

        /// <summary>
        /// Returns whatever the repository's All gives for the project, without filling display
        /// details.
        /// </summary>
        public IList<ProjectContact> GetStaffForProject(long organisationId, long projectId)
        {
            return _unitOfWork.ProjectContacts.All(organisationId, projectId);
        }
        
        public IList<ProjectContact> GetByProjectId(long organisationId, long projectId)
        {
            var projectContacts = _unitOfWork.ProjectContacts.GetByProjectId(organisationId, projectId);
            foreach (var projectContact in projectContacts)
            {
                FillDetails(projectContact);
            }
            return projectContacts;
        }

        /// <summary>
        /// Returns the Contact of the first link flagged as stage manager for the given stage, or
        /// null when there is none.
        /// </summary>
        public Contact GetStageManager(long organisationId, long projectId, long stageId)
        {
            var projectContact = _unitOfWork.ProjectContacts.All(organisationId, projectId)
                .Where(c => c.IsStageManager && c.StageId == stageId).FirstOrDefault();
            if (projectContact != null) return projectContact.Contact;
            return null;
        }

        /// <summary>
        /// Removes a link from its project. It throws Exception when the link is missing, and
        /// ValidationException when the link is the primary contact, the invoice contact or the
        /// manager. After a successful delete it saves, audits and clears the cached portal access
        /// entry for that contact's user.
        /// </summary>
        public ProjectContact Delete(long organisationId, long id)
        {
            var item = _unitOfWork.ProjectContacts.GetById(organisationId, id);
            if (item == null)
                throw new Exception(Strings.RecordNotFound);
            // Worked case: a link that is both primary and manager gets the two role names joined
            // and lowercased into the validation message, and nothing is deleted.
            if (item.IsPrimary || item.IsInvoice || item.IsManager)
            {
                var used = "";
                if (item.IsPrimary)
                    used = used.AddToCSVList(Strings.PrimaryContact);
                if (item.IsInvoice)
                    used = used.AddToCSVList(Strings.InvoiceContact);
                if (item.IsManager)
                    used = used.AddToCSVList(Strings.Manager);

                throw new ValidationException(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsedAsABC, item.Contact.Name, used.ToLower()));
            }
           
            // The audit string is built before the delete, while the personnel contact can still
            // be looked up.
            String contactString = BuildContactAuditString(item.OrganisationId, (long)item.PersonnelContactId);

            var contactId = item.Contact.Name;
            var projectId = item.ProjectId;
            _unitOfWork.ProjectContacts.DeleteContact(organisationId, item.Id);
            _unitOfWork.SaveChanges();
            _tableUnitOfWork.ProjectAudits.Add(organisationId, item.ProjectId,
                _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                string.Format(Strings.XYZHasBeenRemovedFromProjectContacts, contactString));

            //Clean the login user portal access for this project to re-query the database
            if (item.Contact != null)
            {
                // The cache key combines the project id and the contact's user name, so only that
                // user's portal access entry for this project is cleared.
                Bralario.Infrastructure.ApplicationDataCache.Clear(
                    string.Format("Last_Updated_Portal_{0}_Access_For_LoggedIn_User_{1}", item.ProjectId,
                        item.Contact.UserName));
            }
            return item;
        }

        /// <summary>
        /// Loads links for the project filtered by the repository's managers exclusion, then fills
        /// display details on each.
        /// </summary>
        public IList<ProjectContact> GetAllExcludingManagers(long organisationId, long projectId)
        {
            var projectContacts = _unitOfWork.ProjectContacts.GellAllExcludingManagers(organisationId, projectId);
            foreach (var projectContact in projectContacts)
            {
                FillDetails(projectContact);
            }
            return projectContacts;
        }

        /// <summary>
        /// Loads links filtered by the repository's staff exclusion, then fills display details on
        /// each.
        /// </summary>
        public IList<ProjectContact> GetAllExcludingStaff(long organisationId, long projectId)
        {
            var projectContacts = _unitOfWork.ProjectContacts.GellAllExcludingStaff(organisationId, projectId);
            foreach (var projectContact in projectContacts)
            {
                FillDetails(projectContact);
            }
            return projectContacts; 
        }

        /// <summary>
        /// Chooses one contact to invoice for a project. It considers active non-staff invoice
        /// contacts sorted by name and picks the one used on the most recent finalised "I" invoice;
        /// failing that, the first by name. With no invoice contacts it falls back to the active
        /// non-staff primary contact, then to any active non-staff contact, and returns null if
        /// none exist.
        /// </summary>
        public ProjectContact GetInvoiceContact(long organisationId, long projectId)
        {
            ProjectContact invoiceContact = null;
            var project = _unitOfWork.Projects.GetById(projectId);
            var invoiceContacts = project.ProjectContacts
                .Where(p => p.IsInvoice && !p.Contact.IsStaff && p.IsActive)
                .OrderBy(p => p.Contact.Name)
                .ToList();
            if (invoiceContacts.Count > 0)
            {
                var previousInvoices =
                    _unitOfWork.Invoices.GetByProjectIdWithoutTracking(organisationId, projectId)
                        .Where(i => i.IsFinalised && i.InvoiceType == "I")
                        .OrderByDescending(i => i.Date)
                        .ToList();
                // The loop walks invoices newest first. Once a match is set, the guard keeps it,
                // so the latest matching invoice wins. For example, contacts 3 and 5 with the
                // newest finalised invoice billed to 5 gives 5.
                foreach (var previousInvoice in previousInvoices)
                {
                    if (invoiceContact == null)
                        invoiceContact = invoiceContacts.Where(i => i.ContactId == previousInvoice.ContactId).FirstOrDefault();
                }

                if (invoiceContact == null)
                    invoiceContact = invoiceContacts[0];
            }
            else if (invoiceContacts.Count == 0)
                invoiceContact =
                    project.ProjectContacts.Where(p => p.IsPrimary && !p.Contact.IsStaff && p.IsActive)
                        .FirstOrDefault();

            // The last fallback also runs when invoice contacts existed but none was chosen,
            // though in that case the first by name has already been picked.
            if (invoiceContact == null)
                invoiceContact =
                    project.ProjectContacts.Where(p => !p.Contact.IsStaff && p.IsActive)
                        .FirstOrDefault();
            return invoiceContact;
        }

        /// <summary>
        /// All invoice contacts of a project
        /// </summary>
        public List<ProjectContact> GetInvoiceContacts(long organisationId, long projectId)
        {
            // Uses the same filter and ordering as the list built in GetInvoiceContact, without
            // any fallback.
            var project = _unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);
            return project.ProjectContacts.Where(p => p.IsInvoice && !p.Contact.IsStaff && p.IsActive)
                .OrderBy(p => p.Contact.Name)
                .ToList();
        }

        /// <summary>
        /// Changes the care-of flag through the repository only when the link exists, then saves
        /// and audits set or removed. A missing link does nothing.
        /// </summary>
        public void UpdateCareOf(long id, long organisationId, long projectId, long contactId, bool isCareOf)
        {
            var item = _unitOfWork.ProjectContacts.GetById(organisationId, id);
            if (item != null)
            {
                _unitOfWork.ProjectContacts.UpdateCareOf(id, organisationId, projectId, contactId, isCareOf);
                _unitOfWork.SaveChanges();
                var contactString = BuildContactAuditString(item.OrganisationId, (long)item.PersonnelContactId);
                var auditMessage = isCareOf ? Strings.CareOfHasBeenSetForXYZ.FormatString(contactString) : Strings.CareOfHasBeenRemovedForXYZ.FormatString(contactString);
                _tableUnitOfWork.ProjectAudits.Add(organisationId, projectId,
                    _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditMessage);
            }
        }

        /// <summary>
        /// Clears the invoice flag through the repository when the link exists, saves and audits
        /// it. It returns the link as loaded before the change, or null.
        /// </summary>
        public ProjectContact RemoveFromInvoiceContactById(long organisationId, long id)
        {
            var item = _unitOfWork.ProjectContacts.GetById(organisationId, id);
            if (item != null)
            {
                _unitOfWork.ProjectContacts.RemoveFromInvoiceContactById(organisationId, id);
                _unitOfWork.SaveChanges();
                var contactString = BuildContactAuditString(item.OrganisationId, (long)item.PersonnelContactId);

                string message = Strings.XYZHasBeenRemovedFromInvoiceContact;
                var auditMessage = message.FormatString(contactString);
                _tableUnitOfWork.ProjectAudits.Add(organisationId, item.ProjectId,
                    _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditMessage);
            }
            return item;
        }

        /// <summary>
        /// Sets the manager flag through the repository and saves; unlike the invoice and primary
        /// setters, it writes no audit row.
        /// </summary>
        public ProjectContact SetAsProjectManagerById(long organisationId, long projectId, long id)
        {
            var update = _unitOfWork.ProjectContacts.SetAsProjectManagerById(organisationId, projectId, id);
            _unitOfWork.SaveChanges();
            return update;
        }

        /// <summary>
        /// Marks the link as the invoice contact through the repository, saves, then audits with
        /// the personnel contact's name. That id must be set, because it is cast.
        /// </summary>
        public ProjectContact SetAsInvoiceContactById(long organisationId, long projectId, long id)
        {
            var update = _unitOfWork.ProjectContacts.SetAsInvoiceContactById(organisationId, projectId, id);
            _unitOfWork.SaveChanges();
            var contactString = BuildContactAuditString(update.OrganisationId, (long)update.PersonnelContactId);
                
            string message = Strings.XYZHasBeenSetAsIncoiceContact;
            var auditMessage = message.FormatString(contactString); 
            _tableUnitOfWork.ProjectAudits.Add(organisationId, projectId,
                _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditMessage);
            return update;
        }

        /// <summary>
        /// Marks the link as the primary contact through the repository, saves, then audits with
        /// the personnel contact's name.
        /// </summary>
        public ProjectContact SetAsPrimaryContactById(long organisationId, long projectId, long id)
        {
            var update = _unitOfWork.ProjectContacts.SetAsPrimaryContactById(organisationId, projectId, id);
            _unitOfWork.SaveChanges();
            var contactString = BuildContactAuditString(update.OrganisationId, (long)update.PersonnelContactId);
            string message = Strings.XYZHasBeenSetAsPrimaryContact;
            var auditMessage = message.FormatString(contactString); 
            _tableUnitOfWork.ProjectAudits.Add(organisationId, projectId,
                _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditMessage);
            return update;
        }

        /// <summary>
        /// Fills the portal criteria from the logged-in contact before querying. Staff see all
        /// access levels and are not treated as external. External viewers need
        /// AccessProjectAndTasks and are scoped by type: a company sees its own children, an
        /// individual is flagged as individual, and a Personnel contact sees its parent's team.
        /// Other external types get no parent filter.
        /// </summary>
        public IPagingList<ProjectContact> GetForPortal(PortalContactsCriteria criteria)
        {
            var currentContact = _unitOfWork.Contacts.GetContactByUserName(criteria.OrganisationId, _unitOfWork.CurrentUser.UserName);
            // Assumes the user name maps to a contact in this organisation, since IsStaff is read
            // without a null check.
            if (currentContact.IsStaff)
            {
                criteria.MinPortalAccessLevel = (int) PortalAccessLevelKind.NoAccess;
                criteria.IsExternalUser = false;
            }
            else
            {
                criteria.MinPortalAccessLevel = (int) PortalAccessLevelKind.AccessProjectAndTasks;
                criteria.IsExternalUser = true;
                criteria.CurrentContactId = currentContact.Id;
                switch (currentContact.ContactTypeId)
                {
                    case (long) ContactTypeEnum.ContactCompany:
                        criteria.ParentContactId = currentContact.Id;//team members where parent id = logged in contact id
                        break;
                    case (long)ContactTypeEnum.ContactIndivisual:
                        criteria.IsIndividual = true;
                        break;
                    case (long)ContactTypeEnum.Personnel:
                        criteria.ParentContactId = currentContact.ParentContactId;//other team members under the same parent contact.
                        break;
                }
            }

            
            return _unitOfWork.ProjectContacts.GetForPortal(criteria);
        }

        /// <summary>
        /// Sets display fields on a loaded link: contact name, role label, person name and
        /// position, and clears placeholder portal access dates. Contact must be loaded. The staff
        /// branch runs last, so it overrides the names set by the type branches.
        /// </summary>
        private void FillDetails(ProjectContact projectContact)
        {
            var beginningOfTimeDate = new DateTime(1900, 01, 01);
            projectContact.ContactNameDisplay = projectContact.Contact.Name; //over written if staff
            projectContact.RoleNameDisplay = projectContact.IsManager 
                ? Strings.ProjectManager 
                : projectContact.ContactRole == null 
                    ? "" 
                    : projectContact.ContactRole.Name;
            // A stored date equal to DateTime.MinValue or 1 January 1900 is treated as "never
            // accessed" and cleared to null.
            if (projectContact.LastPortalAccessDate != null)
                if (projectContact.LastPortalAccessDate.Value == DateTime.MinValue
                    || projectContact.LastPortalAccessDate.Value == beginningOfTimeDate)
                    projectContact.LastPortalAccessDate = null;
            // For a company, a missing personnel id or one equal to the company itself shows the
            // manager label and the company's position. Otherwise the personnel contact's name and
            // position are shown, if that contact is loaded.
            if (projectContact.Contact.ContactTypeId == (long) ContactTypeEnum.ContactCompany)
            {
                if (projectContact.PersonnelContactId == null)
                {
                    projectContact.PersonnelNameDisplay = Strings.TheManager;
                    projectContact.Position = projectContact.Contact.Position;
                }
                else if (projectContact.PersonnelContactId == projectContact.ContactId)
                {
                    projectContact.PersonnelNameDisplay = Strings.TheManager;
                    projectContact.Position = projectContact.Contact.Position;
                }
                else if (projectContact.PersonnelContact != null)
                {
                    projectContact.PersonnelNameDisplay = projectContact.PersonnelContact.Name;
                    projectContact.Position = projectContact.PersonnelContact.Position;
                }
            }


            // For an individual, the person name is its own name unless a personnel id is set. In
            // that case PersonnelContact must be loaded.
            if (projectContact.Contact.ContactTypeId == (long) ContactTypeEnum.ContactIndivisual)
            {
                if (projectContact.PersonnelContactId == null)
                    projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                else
                    projectContact.PersonnelNameDisplay = projectContact.PersonnelContact.Name;
            }

            if (projectContact.Contact.ContactTypeId == (long) ContactTypeEnum.Personnel)
            {
                projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                projectContact.Position = projectContact.Contact.Position;
            }
            // Staff rows show the organisation's name as the contact name and the staff member's
            // name as the person.
            if (projectContact.Contact.IsStaff)
            {
                projectContact.ContactNameDisplay = projectContact.Contact.Organisation.Name;
                projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
            }


        }

        /// <summary>
        /// Formats a contact for audit text. Personnel contacts appear as their parent's display
        /// name, a hyphen, then their own name; others appear by name alone. It assumes the contact
        /// exists, since its type is read without a null check.
        /// </summary>
        private String BuildContactAuditString(long organisationId, long contactId)
        {
            String contactString = String.Empty;
            var contact = _contactService.GetById(organisationId, contactId);
            if (contact.ContactTypeId == (long)ContactTypeEnum.Personnel)
                contactString = String.Format("{0} - {1}", contact.ParentContactNameDisplay, contact.Name);
            else
                contactString = contact.Name;
            return contactString;
        }

        /// <summary>
        /// Looks up an identity user by the main contact's email; contacts without an email are
        /// skipped. For a registered user it builds a description and a navigation path, and these
        /// differ for staff (the project details path with the organisation slug) and for external
        /// contacts (the portal project path).
        /// </summary>
        private void AddNotification(ProjectContact projectContact)
        {
            if (!String.IsNullOrEmpty(projectContact.Contact.Email))
            {
                //Get the contact by email - it could just be a contact and not a user 
                //(just because they dont have a login doesnt mean they cant use the portal) 
                //So lets check their email is registered with a login)
                var user = _userIdentityService.GetUserByEmail(projectContact.Contact.Email);
                if (user != null)
                {
                    var description = String.Empty;
                    var navigationUrl = String.Empty;

                    //Staff
                    if (projectContact.Contact.IsStaff)
                    {
                        description = Strings.YouHaveBeenAddedToProject.FormatString(projectContact.Project.Name);
                        navigationUrl = string.Format("/Project/{0}/{1}/Details", projectContact.Organisation.Slug, projectContact.ProjectId);

                    }
                    else //Must be an external contact
                    {
                        description = Strings.YouHaveBeenGrantedPortalAccessForProject.FormatString(projectContact.Project.Name);
                        navigationUrl = string.Format("/Portal/Project/{0}", projectContact.ProjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates the invitation rather than deleting it, then saves and returns the updated
        /// entity.
        /// </summary>
        public ProjectContactInvitation IgnoreProjectContactInvite(long organisationId, long inviteId)
        {
            var entity = _unitOfWork.ProjectContactInvitations.Update(organisationId, inviteId, i =>
            {
                i.IsActive = false;
            });
            _unitOfWork.SaveChanges();
            return entity;
        }

        /// <summary>
        /// Passes the request straight to the repository, without filling display details.
        /// </summary>
        public IList<ProjectContact> GetMultipleByContactId(long organisationId, long projectId, List<long> contactIds)
        {
            return _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, contactIds);
        }
      
        /// <summary>
        /// Create new Project Contacts From Import
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectContacts"></param>
        public void CreateProjectContacsForImport(long organisationId, IList<ProjectContact> projectContacts)
        {
            // Each row is created in its own try block. A failing row is logged and skipped, and
            // the rest still run. A single SaveChanges after the loop commits all rows that were
            // created.
            projectContacts.ToList().ForEach(projectContact =>
                {
                    try
                    {
                        _unitOfWork.ProjectContacts.CreateForImport(organisationId, projectContact.ProjectId, projectContact);
                    }
                    catch (Exception ex)
                    {
                        //lets ignore, even if this failed, the import has succeeded, so lets not kill the rest.
                        TraceLogger.LogException(ex);
                    }
                });

            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Returns the repository result as a list, without filling display details.
        /// </summary>
        public List<ProjectContact> GetMultipleById(long organisationId, long projectId, List<long> projectContactIds)
        {
            return _unitOfWork.ProjectContacts.GetMultipleById(organisationId, projectId, projectContactIds).ToList();
        }

        /// <summary>
        /// For each link the repository reports, it creates a copy that keeps the stage and is
        /// flagged only as stage manager, with no role and IsManager false. It saves that copy,
        /// then clears the stage-manager flag and stage on the original record and saves again.
        /// Audit and ownership fields are copied unchanged.
        /// </summary>
        public void UpdateProjectContactProjectManagerDuplicate(long organisationId)
        {
            var duplicateProjectManagers = _unitOfWork.ProjectContacts.GetProjectContactsForUpdatingBrokenProjectManagers(organisationId);
          

            // The list is copied with ToList before the loop, so the saves inside the loop run
            // over a fixed set of records.
            foreach (var projectContact in duplicateProjectManagers.ToList())
            {
                var projectManagerContact = new ProjectContact
                {
                    OrganisationId = projectContact.OrganisationId,
                    ProjectId = projectContact.ProjectId,
                    ContactId = projectContact.ContactId,
                    ContactRoleId = null,
                    StageId = projectContact.StageId,
                    IsManager = false,
                    IsStageManager = true,
                    IsPrimary = projectContact.IsPrimary,
                    IsInvoice= projectContact.IsInvoice,
                    IsCareOf = projectContact.IsCareOf,
                    HasPortalAccess = projectContact.HasPortalAccess,
                    DefaultJVPercentage  = projectContact.DefaultJVPercentage,
                    CreatedBy = projectContact.CreatedBy,
                    CreatedDate = projectContact.CreatedDate,
                    UpdatedBy = projectContact.UpdatedBy,
                    UpdatedDate = projectContact.UpdatedDate,
                    LastPortalAccessDate = projectContact.LastPortalAccessDate,
                    PortalAccessLevel = projectContact.PortalAccessLevel,
                    PortalAccessLastChangedDate = projectContact.PortalAccessLastChangedDate,
                    PortalAccessLastChangedBy = projectContact.PortalAccessLastChangedBy,
                    PersonnelContactId = projectContact.PersonnelContactId,
                    IsActive = projectContact.IsActive
                };
               
                _unitOfWork.ProjectContacts.CreateForDuplicateProjectStageManager(projectContact.OrganisationId, projectContact.ProjectId, projectManagerContact);
                _unitOfWork.SaveChanges();

                // The stage-manager role already lives on the saved copy, so the original is
                // stripped of its stage and flag afterwards.
                projectContact.IsStageManager = false;
                projectContact.StageId = null;
                _unitOfWork.SaveChanges();
            }
        }
    }
}
