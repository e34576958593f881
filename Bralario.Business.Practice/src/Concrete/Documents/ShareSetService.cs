/*
 * Records which project documents are shared with which project contacts, and answers two
 * questions from those records: how often a document was shared with each recipient, and which
 * document versions the current staff record may see. Add first applies the portal access and
 * email changes for every listed contact, saving an email change at once. It then builds the share
 * set in one repository create callback and saves it. Last, it hands the recipients that have an
 * email, and the found documents, to the email notification service. Every method reads and writes
 * through the one injected unit of work, whose SaveChanges commits pending changes.
 */
using System.Collections.Generic;
using System.Linq;

using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Documents
{
    public class ShareSetService : IShareSetService
    {
        private IDatabaseUnitOfWork _unitOfWork;
        private IApiTaskRepository _apiTaskRepository;
        private IPortalAccessLevelService _portalAccessService;
        private IProjectContactService _projectContactService;
        private IEmailNotificationService _emailNotificationService;

        public ShareSetService(IDatabaseUnitOfWork unitOfWork, IApiTaskRepository apiTaskRepository, IPortalAccessLevelService portalAccessService, IProjectContactService projectContactService, IEmailNotificationService emailNotificationService)
        {
            _unitOfWork = unitOfWork;
            _apiTaskRepository = apiTaskRepository;
            _portalAccessService = portalAccessService;
            _projectContactService = projectContactService;
            _emailNotificationService = emailNotificationService;
        }

        public ShareSet Create(long organisationId, long projectId, List<long> documentIds)
        {
            ShareSet Share = new ShareSet();

            return Share;
        }

        /// <summary>
        /// Updates each listed contact's portal access and email first, then creates the share set
        /// with its documents and contacts, then emails the contacts that have an email address.
        /// </summary>
        public ShareSet Add(long organisationId, SynergyIdentity creator, ShareSet model)
        {
            var _contacts = model.ShareSetProjectContacts.ToList();

            // Portal access is updated for every listed contact, even one the lookup below does
            // not find.
            _contacts.ForEach(p =>
            {
                _projectContactService.UpdatePortalAccess(organisationId, p.ProjectContactId, p.PortalAccessLevel);
                var projectContact = _unitOfWork.ProjectContacts.GetById(organisationId, p.ProjectContactId);
                if (projectContact != null)
                {
                    if (projectContact.PersonnelContact != null)
                    {
                        // A changed email on the share entry is written back to the personnel
                        // contact and saved at once, before the share set is created.
                        if (projectContact.PersonnelContact.Email != p.Email)
                        {
                            // The update callback runs against the personnel contact's id, and
                            // only the email is changed.
                            _unitOfWork.Contacts.Update(organisationId, projectContact.PersonnelContactId.GetValueOrDefault(0), (contact) =>
                            {
                                contact.Email = p.Email;
                            });
                            _unitOfWork.SaveChanges();
                        }
                    }
                }
            });

            // Both lists are filled inside the create callback below and read after it returns, so
            // they must be declared outside it.
            var _emailNotificationContacts = new List<ContactHeader>();
            var _emailNotificationDocs = new List<Document>();

            // The callback fills in the new entity before the save at the end of this step. For
            // example, three requested documents where one is missing and one names a version it
            // does not have give a share set with one document, but a notification listing two.
            ShareSet createdShareSet = _unitOfWork.ShareSets.Create(organisationId, model.ProjectId, (created) =>
            {
                created.Title = model.Title;
                created.Description = model.Description;
                created.IsSharedWithAll = model.IsSharedWithAll;

                var _documents = model.ShareSetDocuments.ToList();

                _documents.ForEach(d =>
                {
                    // Documents that are not found are skipped; a found document is still listed
                    // in the notification even when the requested version does not belong to it.
                    var doc = _unitOfWork.Documents.GetById(organisationId, d.DocumentId);
                    if (doc != null)
                    {
                        _emailNotificationDocs.Add(doc);
                        var docVersion = doc.DocumentVersions.Where(v => v.Id == d.DocumentVersionId).FirstOrDefault();
                        if (docVersion != null)
                        {
                            var _shareSetDocument = new ShareSetDocument()
                            {
                                ShareSet = created,
                                Document = doc,
                                DocumentId = doc.Id,
                                DocumentVersion = docVersion,
                                DocumentVersionId = docVersion.Id,
                                ProjectId = created.ProjectId,
                                Project = created.Project
                            };
                            ((BasePracticeModelWithOrganisationId)_shareSetDocument).OrganisationId = organisationId;
                            // Every document added here is marked to notify and active.
                            _shareSetDocument.Notify = true;
                            _shareSetDocument.IsActive = true;
                            created.ShareSetDocuments.Add(_shareSetDocument);
                        }
                    }
                });

                var _projectContacts = model.ShareSetProjectContacts.ToList();
                _projectContacts.ForEach(p =>
                {
                    // Contacts that are not found are dropped from the share set.
                    var projectContact = _unitOfWork.ProjectContacts.GetById(organisationId, p.ProjectContactId);
                    if (projectContact != null)
                    {
                        var _entity = new ShareSetProjectContact()
                        {
                            ShareSet = created,
                            ProjectContact = projectContact,
                            ProjectContactId = projectContact.Id,
                            ProjectId = created.ProjectId,
                            Project = created.Project
                        };
                        ((BasePracticeModelWithOrganisationId)_entity).OrganisationId = organisationId;
                        _entity.IsActive = true;
                        // The email comes from the model, not the contact record, and the
                        // notification loop later uses it to decide whether this contact is
                        // emailed.
                        _entity.Email = p.Email;
                        created.ShareSetProjectContacts.Add(_entity);

                        var _emailNotificationContact = projectContact.Contact;
                        // Here the header id is the project contact id, while the notification
                        // loop below uses the share entry's own id.
                        _emailNotificationContacts.Add(new ContactHeader()
                        {
                            Id = projectContact.Id,
                            Email = p.Email,
                            Name = _emailNotificationContact.Name,
                            FirstName = _emailNotificationContact.FirstName,
                            LastName = _emailNotificationContact.LastName,
                            IsActive = _emailNotificationContact.IsActive,
                            IsStaff = _emailNotificationContact.IsStaff,
                            ContactTypeId = _emailNotificationContact.ContactTypeId,
                            UserName = _emailNotificationContact.UserName
                        });
                    }
                });
            });
            // This commits the share set with its documents and contacts; the email changes were
            // saved earlier, so they stay in place if this save fails.
            _unitOfWork.SaveChanges();

            // The creator's address list stays null when the creator has no usable email, and is
            // passed as the last argument of the send call.
            List<string> _creatorEmailAddresses = null;
            if (!string.IsNullOrWhiteSpace(creator.Email))
            {
                _creatorEmailAddresses = new List<string>() { creator.Email };
            }

            if (createdShareSet.ProjectId > 0)
            {
                var project = this._unitOfWork.Projects.GetById(organisationId, createdShareSet.ProjectId, false, false, false);
            }

            // The current staff record is passed to the email service along with the share
            // details.
            var firmContact = _unitOfWork.Staff.Current(organisationId);

            var _contactsToShareWith = new List<ContactHeader>();
            // This reads back the contacts attached in the callback, so contacts that were not
            // found are already gone.
            createdShareSet.ShareSetProjectContacts.ToList().ForEach(eachContact =>
            {
                // Contacts with no email on the share entry are left out of the notification.
                if (string.IsNullOrEmpty(eachContact.Email))
                {
                    return;
                }

                Contact contact = eachContact.ProjectContact.Contact;

                var _entity = new ContactHeader()
                {
                    Id = eachContact.Id,
                    Email = eachContact.Email,
                    Name = contact.Name,
                    FirstName = contact.FirstName,
                    LastName = contact.LastName,
                    IsActive = contact.IsActive,
                    IsStaff = contact.IsStaff,
                    ContactTypeId = contact.ContactTypeId,
                    UserName = contact.UserName
                };
                _contactsToShareWith.Add(_entity);
            });

            // A null description is sent as an empty string.
            _emailNotificationService.SendEmailForExternalBulkDocumentSharing(creator, createdShareSet.ProjectId, _contactsToShareWith, _emailNotificationDocs, model.Description ?? string.Empty, model.Title, createdShareSet.Project.Name, firmContact, _creatorEmailAddresses);

            return createdShareSet;
        }

        /// <summary>
        /// Builds one row per recipient: shares to all portal users fold into a single row with
        /// contact id 0, other shares add one count per personnel contact.
        /// </summary>
        public List<ShareDocumentSummary> GetSummaryByDocumentId(long organisationId, long documentId)
        {
            List<ShareDocumentSummary> result = new List<ShareDocumentSummary>();

            // Every share returned for the document feeds the per-recipient counts below.
            var sharingDetail = _unitOfWork.ShareSets.GetSharesByDocumentId(organisationId, documentId);

            // Shares are processed oldest first, so each row's notify flag ends up taken from the
            // newest share that touched it.
            var shares = sharingDetail.OrderBy(d => d.CreatedDate).ToList();
            shares.ForEach(p =>
            {
                var _share = new ShareDocumentSummary();
                if (p.ShareSet.IsSharedWithAll)
                {
                    // Every share open to all adds to the same row, found by its contact id of 0.
                    _share = result.Where(r => r.ContactId == 0).FirstOrDefault();
                    if (_share == null)
                    {
                        _share = new ShareDocumentSummary()
                        {
                            ContactId = 0,
                            Contact = "(shared with all portal users)",
                            Downloads = 0,
                            IsNotify = false,
                            SharedCount = 0,
                            Url = string.Empty
                        };
                        result.Add(_share);
                    }
                    _share.SharedCount++;
                }
                else
                {
                    // Entries missing a project contact, personnel contact or contact are skipped,
                    // as the label below needs the last two.
                    var contacts = p.ShareSet.ShareSetProjectContacts
                        .Where(c => c.ProjectContact != null && c.ProjectContact.PersonnelContact != null && c.ProjectContact.Contact != null)
                        .ToList();
                    // Rows are keyed by personnel contact id, so two project contacts with the
                    // same personnel contact add to one row.
                    contacts.ForEach(c =>
                    {
                        _share = result.Where(r => r.ContactId == c.ProjectContact.PersonnelContactId).FirstOrDefault();
                        if (_share == null)
                        {
                            // The label is the personnel contact's name alone when that id equals
                            // the project contact's contact id. Otherwise it reads as, for
                            // example, "Ann from Acme" for personnel contact 5 at contact 9.
                            _share = new ShareDocumentSummary()
                            {
                                ContactId = c.ProjectContact.PersonnelContactId.GetValueOrDefault(0),
                                Contact = c.ProjectContact.PersonnelContactId.GetValueOrDefault(0) == c.ProjectContact.ContactId ? c.ProjectContact.PersonnelContact.Name : $"{c.ProjectContact.PersonnelContact.Name} from {c.ProjectContact.Contact.Name}",
                                Downloads = 0,
                                IsNotify = false,
                                SharedCount = 0,
                                Url = string.Empty
                            };
                            result.Add(_share);
                        }
                        _share.SharedCount++;
                        // Each contact's row takes the notify flag of the current share.
                        _share.IsNotify = p.Notify;
                    });
                }
                // After the contact loop, this sets the flag on the last row touched. With no
                // valid contacts, the fresh summary created above gets it instead, and that
                // summary is never added to the result. For example, an older share to all with
                // Notify false and a newer share to X and Y with Notify true give three rows with
                // count 1, flagged false, true and true.
                _share.IsNotify = p.Notify;
            });
            // Rows are sorted by their label text, so the shared-with-all row sorts by its
            // bracketed label like any other name.
            return result.OrderBy(r => r.Contact).ToList();
        }

        /// <summary>
        /// Returns each document version once, from shares open to all, to any staff member, or
        /// naming the current contact.
        /// </summary>
        public List<DocumentVersion> GetSharedDocuments(long organisationId, long projectId)
        {
            var _result = new List<DocumentVersion>();

            // Each share set of the project is checked on its own; the same version can appear in
            // several of them.
            var _shares = _unitOfWork.ShareSets.GetByProjectId(organisationId, projectId).ToList();

            var staff = _unitOfWork.Staff.Current(organisationId);
            // With no current staff record, id 0 and non-staff are used, so only shares open to
            // all grant access.
            var _contactId = staff?.Id ?? 0;
            var _isStaff = staff?.IsStaff ?? false;

            _shares.ForEach(s =>
            {
                // Staff see every share set; anyone else needs a share open to all or their own
                // entry.
                var _hasAccess = s.IsSharedWithAll || _isStaff;
                if (!_hasAccess)
                {
                    // A non-staff user matches when any entry's personnel contact id equals their
                    // staff record id.
                    _hasAccess = s.ShareSetProjectContacts.Where(p => p.ProjectContact.PersonnelContactId == _contactId).FirstOrDefault() != null;
                }
                if (_hasAccess)
                {
                    var _documents = s.ShareSetDocuments.ToList();
                    _documents.ForEach(d =>
                    {
                        // Skips versions already collected from an earlier share set.
                        var _entity = _result.Where(r => r.Id == d.DocumentVersion.Id).FirstOrDefault();
                        if (_entity == null)
                        {
                            // Versions come out in the order their share sets were returned and,
                            // within each set, in document order.
                            _result.Add(d.DocumentVersion);
                        }
                    });
                }
            });
            return _result;
        }

        public void SendEmails(long organisationId, long shareSetId)
        {
        }

        public ShareSet GetById(long organisationId, long id)
        {
            var result = _unitOfWork.ShareSets.GetById(organisationId, id);

            return result;
        }

        /// <summary>
        /// With no arguments, or only null or whitespace ones, returns an empty string.
        /// </summary>
        private string Coalesce(params string[] emails)
        {
            //returns first non-whitespace string in a list. returns empty string if no non-whitespace strings
            if (emails == null || emails.Length == 0)
            {
                return string.Empty;
            }

            // Arguments are checked in order, and null or whitespace ones are skipped; for
            // example, null, " ", "x" gives "x".
            var email = emails.Where(eachEmail => !string.IsNullOrWhiteSpace(eachEmail)).FirstOrDefault();
            return email ?? string.Empty;
        }
    }
}
