/*
 * Manages a project's portal feed items (announcements, chats and transmittals) and persists them
 * through the database unit of work. After each save it raises notifications, sends emails, writes
 * audit entries and queues zip jobs. Create builds an announcement directly. CreateChat and
 * CreateTransmittal both go through the private CreateFeedItem, which checks a permission flag the
 * caller picks, resolves and de-duplicates participants, attaches documents, runs an optional
 * pre-save callback and saves. The unit of work is the shared state: entities are added to it and
 * SaveChanges commits them, so the follow-up steps that read generated ids always run after a
 * save. The remaining public members are thin wrappers for reads, likes, participant edits,
 * uploads and hiding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Notifications;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Implements FeedItem related services 
    /// </summary>
    public class FeedItemService : IFeedItemService
    {
        /// <summary>
        /// Main data access for every read and write here; each public write method ends with its
        /// SaveChanges, and nothing is committed before that call.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;

        /// <summary>
        /// Separate store used only by AuditLog, to append project audit entries that sit outside
        /// the main unit of work's save.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;

        /// <summary>
        /// Stored for this class, but no method here reads it; permission checks go through
        /// _portalSecurityService instead.
        /// </summary>
        private readonly ISecurityService _securityService;

        private readonly IDocumentsService _documentService;

        /// <summary>
        /// Sends the external bulk-sharing email for new feed items and the internal bulk-sharing
        /// email for documents shared on the portal.
        /// </summary>
        private readonly IEmailNotificationService _emailNotificationService;

        /// <summary>
        /// Resolves the current login for outgoing emails and the user's full name for audit
        /// entries.
        /// </summary>
        private readonly IUserIdentityService _userIdentityService;

        /// <summary>
        /// Creates project contacts, raises their portal access and resends portal invitations when
        /// chat participants are set up.
        /// </summary>
        private readonly IProjectContactService _projectContactService;

        /// <summary>
        /// Supplies the PortalSecurityMatrix whose flags (CanCreateAnnouncement, CanCreateChat,
        /// CanCreateTransmittal, CanReadTheFeed) gate the feed operations.
        /// </summary>
        private readonly IPortalSecurityService _portalSecurityService;

        /// <summary>
        /// Receives the NEW_ANNOUNCEMENT or NEW_CHAT message built by GenerateNotification once a
        /// feed item has been saved.
        /// </summary>
        private readonly Bralario.Business.Common.Abstract.INotificationProcessorService _notificationProcessorService;

        /// <summary>
        /// Used by QueueTranmittalZipCreation to put a zip-creation message on the transmittal
        /// queue, and to process that queue inline in debug mode.
        /// </summary>
        private readonly ITransmittalQueueService _transmittalQueueService;

        /// <summary>
        /// Used only to set a transmittal's zip status to ERROR when the queue rejects its message.
        /// </summary>
        private readonly ITransmittalService _transmittalService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedItemService" /> class
        /// </summary>
        /// <param name="unitOfWork">A <see cref="DatabaseUnitOfWork" /> object to allow database communications</param>
        /// <param name="tableUnitOfWork">A <see cref="TableUnitOfWork" /> object to allow log table communications</param>
        /// <param name="securityService">A <see cref="SecurityService" /> object to allow checking security dependent data</param>
        /// <param name="documentService">A <see cref="Abstract.DocumentsService" /> object to allow manipulate documents</param>
        /// <param name="emailNotificationService">A <see cref="Abstract.EmailNotificationService" /> object to send email notifications</param>
        /// <param name="userIdentityService">A <see cref="Abstract.UserIdentityService" /> object to get user identity information</param>
        /// <param name="projectContactService">A <see cref="Abstract.ProjectContactService" /> object to contact project contact information</param>
        public FeedItemService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, ISecurityService securityService, IDocumentsService documentService, IEmailNotificationService emailNotificationService, IUserIdentityService userIdentityService, IProjectContactService projectContactService, IPortalSecurityService portalSecurityService, Bralario.Business.Common.Abstract.INotificationProcessorService notificationProcessorService, ITransmittalQueueService transmittalQueueService, ITransmittalService transmittalService)
        {
            // Dependencies are stored as given, with no null checks, so a missing service only
            // shows up when a method that uses it runs.
            _unitOfWork = unitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _securityService = securityService;
            _documentService = documentService;
            _emailNotificationService = emailNotificationService;
            _userIdentityService = userIdentityService;
            _projectContactService = projectContactService;
            _portalSecurityService = portalSecurityService;
            _notificationProcessorService = notificationProcessorService;
            _transmittalQueueService = transmittalQueueService;
            _transmittalService = transmittalService;
        }

        /// <summary>
        /// Creates a feed item
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> identifier to query</param>
        /// <param name="feedItem">The <see cref="FeedItem"/> to be created</param>
        /// <param name="sendEmail">send email notification to intended recipients</param>
        /// <exception cref="UnauthorizedAccessException">If an attempt to perform unauthorized action</exception>
        /// <exception cref="ValidationException">If validation fails</exception>
        /// <returns></returns>
        public FeedItem Create(long organisationId, long projectId, FeedItem feedItem, bool sendEmail = false)
        {
            // The subject is checked before any database work, so a null, empty or whitespace-only
            // subject fails without touching data.
            if (string.IsNullOrWhiteSpace(feedItem.Subject))
            {
                throw new ValidationException("Subject cannot be null");
            }

            // The current user's contact is looked up by user name within this project. Its Id is
            // used straight away below, so a contact must exist for the logged-in user.
            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, projectId);

            // Announcements are allowed only by CanCreateAnnouncement; chats and transmittals
            // check other flags through CreateFeedItem.
            PortalSecurityMatrix portalSecurityMatrix = _portalSecurityService.FindForProjectForContact(organisationId, projectId, loggedInUserContact.Id);
            if (!portalSecurityMatrix.CanCreateAnnouncement)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            // The creator, type and active flag are always overwritten, so whatever the caller set
            // in these fields is replaced by the logged-in contact, "Announcement" and true.
            feedItem.ContactId = loggedInUserContact.Id;
            feedItem.Type = "Announcement";
            feedItem.IsActive = true;
            // The item is registered before documents are linked, because each FeedDocument below
            // points at createdFeedItem and compares its ProjectId.
            var createdFeedItem = _unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);

            if (feedItem.Documents != null)
            {
                // Every requested document must be found for this organisation. The count check
                // below rejects the list if any id is missing, e.g. three ids that match only two
                // documents throw "Invalid document in the list."
                var documentIds = feedItem.Documents.Select(eachDocument => eachDocument.DocumentId).ToList();
                var documents = _unitOfWork.Documents.GetMultipleByIds(organisationId, documentIds);

                // if documents found in database dont match the documentIds given, it means few documentId doesnt exist for this organisation
                if (documents.Count != documentIds.Count)
                {
                    throw new ValidationException("Invalid document in the list.");
                }

                foreach (var eachFeedDocumentToAdd in feedItem.Documents)
                {
                    // Each attachment is matched to its loaded document, and the version is looked
                    // up only within that document's versions, so a version id that belongs to
                    // another document gives null and is rejected.
                    var currentDocument = documents.Where(eachDocument => eachDocument.Id == eachFeedDocumentToAdd.DocumentId).FirstOrDefault();
                    DocumentVersion currentDocumentVersion = currentDocument.DocumentVersions.Where(eachVersion => eachVersion.Id == eachFeedDocumentToAdd.DocumentVersionId).FirstOrDefault();

                    if (currentDocumentVersion == null)
                    {
                        throw new ValidationException("Invalid document version in the list");
                    }

                    // when attaching a document/document version to a new feed item, the docs/doc version must belong in the current project
                    if (currentDocument.ProjectId != createdFeedItem.ProjectId)
                    {
                        throw new ValidationException("Document does not belong to the project");
                    }

                    // Links the join row to the new item and stamps organisation and project, so
                    // the attachment is scoped the same way as the feed item.
                    eachFeedDocumentToAdd.FeedItem = createdFeedItem;
                    eachFeedDocumentToAdd.OrganisationId = organisationId;
                    eachFeedDocumentToAdd.ProjectId = projectId;
                    eachFeedDocumentToAdd.Document = currentDocument;
                    eachFeedDocumentToAdd.DocumentVersion = currentDocumentVersion;
                }
            }

            // The creator's read marker is attached before saving, so it is committed in the same
            // save and the author's own announcement starts out as read.
            MarkCreatorAsRead(feedItem, loggedInUserContact);

            // One save commits the announcement, its document links and the read marker together.
            _unitOfWork.SaveChanges();

            if (sendEmail)
            {
                // Runs after the save. For an announcement it emails every active, non
                // stage-manager project contact whose portal access level is not 0, and skips the
                // creator.
                SendFeedItemCreationNotification(feedItem);
            }

            // GenerateNotification catches and logs its own errors, so a failed notification
            // cannot fail or undo the announcement that was already saved.
            GenerateNotification(createdFeedItem);

            return createdFeedItem;
        }

        /// <summary>
        /// Shared creation path for chats and transmittals. fnCanCreate picks the permission flag
        /// to check on the security matrix. fnBeforeSave may be null; otherwise it runs on the
        /// created item after participants and documents are attached but before the final save, so
        /// caller additions such as a transmittal are committed with the item.
        /// </summary>
        private FeedItem CreateFeedItem(
            long organisationId, 
            long projectId, 
            FeedItem feedItem, 
            List<long> projectContactIds, 
            Contact loggedInUser,
            Func<PortalSecurityMatrix, bool> fnCanCreate,
            Action<FeedItem> fnBeforeSave)
        {
            // The same subject rule as Create, checked before any staff setup or lookups.
            if (string.IsNullOrWhiteSpace(feedItem.Subject))
            {
                throw new ValidationException("Subject cannot be null");
            }

            PortalSecurityMatrix portalSecurityMatrix;

            // Staff creators are first given a project contact row with portal access, because
            // without one the security matrix below would not grant them project permissions.
            if (loggedInUser.IsStaff)
            {
                var loggedInUserProjectContact = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { loggedInUser.Id });
                
                // determine if the staff contact is part of ProjectContact table. 
                // If not, add him/her there otherwise the staff would not have project permissions and cannot create the transmittal/chat.
                if(loggedInUserProjectContact != null && loggedInUserProjectContact.Count > 0)
                {                    
                    // If the staff for some reason is already in projectcontact table but the has portal level 1 then update it.
                    foreach(var eachProjectContact in loggedInUserProjectContact)
                    {
                        // Rows that already have portal access at level 2 are left as they are;
                        // every other row for this contact is changed in place to access at level
                        // 2.
                        if((eachProjectContact.HasPortalAccess) && (eachProjectContact.PortalAccessLevel == 2))
                        {                            
                            continue;
                        }
                        eachProjectContact.HasPortalAccess = true;
                        eachProjectContact.PortalAccessLevel = 2;
                    }
                }
                else
                {                    
                    // GetClientRoleId returns -1 when the organisation has no role named by
                    // Strings.Client, and that value is passed as the role id unchanged.
                    var clientRoleId = GetClientRoleId(organisationId);

                    // This new row sets HasPortalAccess but not PortalAccessLevel, unlike the rows
                    // updated in the branch above.
                    _projectContactService.Create(new ProjectContact { OrganisationId = organisationId, ProjectId = projectId, HasPortalAccess = true, ContactRoleId = clientRoleId, ContactId = loggedInUser.Id});
                }
                // Cached entries whose key starts with this organisation, project and contact
                // prefix are dropped, so the matrix lookup below is not served from a cache built
                // before this contact's project row changed.
                ApplicationDataCache.ClearStartsWith("portal_security_matrix_" + organisationId + "_" + projectId + "_" + loggedInUser.Id);                                
                // The project contact changes are saved before the matrix is read, so the lookup
                // sees the row just added or upgraded.
                _unitOfWork.SaveChanges();
            }
            // Non-staff creators come straight here, without any change to their project contact
            // rows.
            portalSecurityMatrix = _portalSecurityService.FindForProjectForContact(organisationId, projectId, loggedInUser.Id);

            // The predicate from the caller decides which permission is needed: CanCreateChat for
            // chats, CanCreateTransmittal for transmittals.
            if (!fnCanCreate(portalSecurityMatrix))
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            // The type is always set to "Chat" here; for transmittals the fnBeforeSave callback
            // later changes it to "Transmittal".
            feedItem.ContactId = loggedInUser.Id;
            feedItem.Type = "Chat";
            feedItem.IsActive = true;

            // Only active participants without a StageId count. The filtered count must equal the
            // requested count, e.g. ids [5, 6, 7] where 7 is inactive leave two rows against three
            // ids, and the call throws.
            var contacts = _unitOfWork.ProjectContacts.GetMultipleById(organisationId, projectId, projectContactIds);
            contacts = contacts.Where(eachProjectContact => eachProjectContact.IsActive && !eachProjectContact.StageId.HasValue).ToList();
            if (contacts.Count != projectContactIds.Count)
            {
                throw new ValidationException("Invalid contacts in the list");
            }

            // The creator's first active project contact that is not a stage manager, which is
            // added to the participants so the creator is always part of the conversation.
            var loggedinUserProjectContact = GetLoggedInUserProjectContact(organisationId, projectId);

            // add current user to contact list
            contacts.Add(loggedinUserProjectContact);

            // Clean up any duplicate project contact from participant list
            contacts = contacts.GroupBy(eachChatParticipant => eachChatParticipant.Id).Select(eachGroup => eachGroup.First()).ToList();

            // After grouping by Id the creator appears once even if they also picked themselves.
            // If no participant is staff, EnsureStaffInParticipantList then adds the project's
            // first manager.
            contacts = EnsureStaffInParticipantList(organisationId, projectId, contacts.ToList());

            // Any FeedContacts the caller supplied are discarded. One FeedContact is built for
            // each final participant, scoped to this organisation and project.
            feedItem.FeedContacts = new List<FeedContact>();

            contacts.ToList().ForEach(eachProjectContact =>
            {
                FeedContact feedContact = new FeedContact { OrganisationId = organisationId, ProjectId = projectId, ProjectContactId = eachProjectContact.Id };

                feedItem.FeedContacts.Add(feedContact);
            });

            // Registered after FeedContacts is filled, so the participant rows are created
            // together with the item.
            var createdFeedItem = _unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);

            if (feedItem.Documents != null)
            {
                var documentIds = feedItem.Documents.Select(eachDocument => eachDocument.DocumentId).ToList();
                var documents = _unitOfWork.Documents.GetMultipleByIds(organisationId, documentIds);

                // Each document is checked by version and project in the same way as in Create,
                // and the join row is stamped the same way.
                foreach (var eachFeedDocumentToAdd in feedItem.Documents)
                {
                    var currentDocument = documents.Where(eachDocument => eachDocument.Id == eachFeedDocumentToAdd.DocumentId).FirstOrDefault();
                    DocumentVersion currentDocumentVersion = currentDocument.DocumentVersions.Where(eachVersion => eachVersion.Id == eachFeedDocumentToAdd.DocumentVersionId).FirstOrDefault();

                    if (currentDocumentVersion == null)
                    {
                        throw new ValidationException("Invalid document version in the list");
                    }

                    // when attaching a document/document version to a new feed item, the docs/doc version must belong in the current project
                    if (currentDocument.ProjectId != createdFeedItem.ProjectId)
                    {
                        throw new ValidationException("Document does not belong to the project");
                    }

                    eachFeedDocumentToAdd.FeedItem = createdFeedItem;
                    eachFeedDocumentToAdd.OrganisationId = organisationId;
                    eachFeedDocumentToAdd.ProjectId = projectId;
                    eachFeedDocumentToAdd.Document = currentDocument;
                    eachFeedDocumentToAdd.DocumentVersion = currentDocumentVersion;
                }
            }

            // CreateChat passes an empty callback. CreateTransmittal uses this hook to switch the
            // type and attach the transmittal with its delivery methods.
            if (fnBeforeSave != null)
            {
                fnBeforeSave(createdFeedItem);
            }

            // The read marker goes on createdFeedItem, the object that is saved, so the creator
            // starts with the chat or transmittal already read.
            MarkCreatorAsRead(createdFeedItem, loggedInUser);

            // A participant whose PortalAccessLevel is null or any value other than 2 is raised to
            // level 2, and the feed item's Type is passed along to UpdatePortalAccess.
            List<ProjectContact> chatParticipantsWithoutPortalAccess = contacts.Where(eachParticipant => !eachParticipant.PortalAccessLevel.HasValue || eachParticipant.PortalAccessLevel != 2).ToList();
            if (chatParticipantsWithoutPortalAccess.Count > 0)
            {
                chatParticipantsWithoutPortalAccess.ForEach(eachParticipant =>
                {
                    _projectContactService.UpdatePortalAccess(organisationId, eachParticipant.Id, 2, feedItem.Type);
                });
            }

            // now take care of send invitation emails to chat participants who don't have username. those who have username must have gone
            // through the portal account creation and thus will receive email announcements anyway

            List<ProjectContact> chatParticipantsWerentInvitedYet =
                    contacts.Where(eachParticipant => string.IsNullOrWhiteSpace(eachParticipant.ContactUserName) && !chatParticipantsWithoutPortalAccess.Contains(eachParticipant)).ToList();
            // Only participants with no ContactUserName that were not just upgraded get an
            // invitation resent. The upgrade list is taken from the same contacts list, so no
            // contact is passed to both UpdatePortalAccess and ResendPortalInvitation here.
            if (chatParticipantsWerentInvitedYet.Count > 0)
            {
                chatParticipantsWerentInvitedYet.ForEach(projContactWithoutLogin =>
                {
                    _projectContactService.ResendPortalInvitation(projContactWithoutLogin, feedItem.Type, feedItem.Subject);
                });
            }

            // The final save commits the item, its participants, documents, read marker and
            // anything fnBeforeSave added.
            _unitOfWork.SaveChanges();

            return createdFeedItem;
        }

        /// <summary>
        /// Creates a feed item of type "chat" 
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> identifier to query</param>
        /// <param name="feedItem">The <see cref="FeedItem"/> to be created</param>
        /// <param name="projectContactIds">Project Contact Id from the <see cref="ProjectContact"/></param>
        /// <param name="sendEmail">send email notification to intended recipients</param>
        /// <returns></returns>
        public FeedItem CreateChat(long organisationId, long projectId, FeedItem feedItem, List<long> projectContactIds, bool sendEmail = false)
        {
            // The creator's contact is resolved once and shared by CreateFeedItem and the
            // staff-only step below.
            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, projectId);

            // Chats need CanCreateChat and add nothing before the save, so the callback is empty.
            FeedItem createdFeedItem = CreateFeedItem(
                                            organisationId,
                                            projectId,
                                            feedItem,
                                            projectContactIds,
                                            loggedInUserContact,
                                            securityMatrix => securityMatrix.CanCreateChat,
                                            newFeedItem =>
                                            {

                                            });

            if (sendEmail)
            {
                // Optional email; for a chat it goes to the chat's FeedContacts rather than to the
                // whole project.
                SendFeedItemCreationNotification(createdFeedItem);
            }

            // Staff creators get a second pass over the saved participants, reached through each
            // FeedContact's ProjectContact. Anyone still below level 2 is upgraded with a null
            // type instead of the feed item's type.
            if (loggedInUserContact.IsStaff)
            {
                // for the contacts who don't have portal access, upgrade their access, and send an email
                List<ProjectContact> chatParticipantsWithoutPortalAccess = createdFeedItem.FeedContacts.Select(eachFeedContact => eachFeedContact.ProjectContact).ToList().Where(
                                            eachParticipant => !eachParticipant.PortalAccessLevel.HasValue || eachParticipant.PortalAccessLevel != 2).ToList();

                if (chatParticipantsWithoutPortalAccess.Count > 0)
                {
                    chatParticipantsWithoutPortalAccess.ForEach(eachParticipant =>
                    {
                        _projectContactService.UpdatePortalAccess(organisationId, eachParticipant.Id, 2, null);
                    });
                }
            }
            
            // Runs only after CreateFeedItem has saved, so the notification carries the generated
            // feed item id.
            GenerateNotification(createdFeedItem);

            // For a chat, AuditLog writes an entry only when ShouldAudit finds an attached
            // document outside a portal documents folder.
            AuditLog(createdFeedItem);

            return createdFeedItem;
        }

        /// <summary>
        /// Creates a feed item of type "transmittal" 
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> identifier to query</param>
        /// <param name="feedItem">The <see cref="FeedItem"/> to be created</param>
        /// <param name="projectContactIds">Project Contact Id from the <see cref="ProjectContact"/></param>
        /// <param name="transmittal">Object that holds transmittal details</param>
        /// <param name="shareIndividuallyForExternal">if set to true, then create multiple transmittal sharing for each external contact. Otherwise create a single record, as is.</param>
        /// <returns></returns>
        public List<FeedItem> CreateTransmittal(long organisationId, long projectId, FeedItem feedItem, List<long> projectContactIds, Transmittal transmittal, bool shareIndividuallyForExternal)
        {
            // The creator's contact is resolved once and reused for every feed item built below.
            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, projectId);

            // determine if the staff contact is part of ProjectContact table. 
            // If not, add him/her there otherwise the staff would not have project permissions and cannot create the transmittal/chat.
            if(loggedInUserContact.IsStaff)
            {
                // Uses feedItem.ProjectId for this lookup, while the rest of the method uses the
                // projectId argument.
                var loggedInUserProjectContact = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, feedItem.ProjectId, new List<long> { loggedInUserContact.Id });
                // When the lookup yields null, a project contact with portal access level 2 is
                // registered. The save below runs for every staff creator either way.
                if (loggedInUserProjectContact == null)
                {                    
                    _unitOfWork.ProjectContacts.Create(organisationId, feedItem.ProjectId, createdProjectContact =>
                    {
                        createdProjectContact.HasPortalAccess = true;
                        createdProjectContact.PortalAccessLevel = 2;
                    });                        
                }
                _unitOfWork.SaveChanges();
            }

            // At least one document is required. This check comes after the staff save above, so
            // that save has already happened when this throws.
            if (feedItem.Documents == null || feedItem.Documents.Count == 0)
            {
                throw new ValidationException(Strings.TransmittalsRequireDocument);
            }

            // when shareIndividuallyForExternal is set to true, create multiple transmittal sharing for each external contact.
            bool isOtherDeliveryMethodSelected = false;
            // Holds one participant id list for each feed item to create. E.g. externals A and B
            // with staff S1 and S2, shared individually, give [[A,S1,S2],[B,S1,S2]] and so two
            // transmittals; when not shared individually, one list with the ids as given.
            var listForContacts = new List<List<long>>();
            if (shareIndividuallyForExternal)
            {
                var contacts = _unitOfWork.ProjectContacts.GetMultipleById(organisationId, projectId, projectContactIds);
                // Participants are split by their Contact's IsStaff flag, so every external
                // contact gets its own feed item that all selected staff share.
                var externalContacts = contacts.Where(p => !p.Contact.IsStaff).ToList();
                var staffContacts = contacts.Where(p => p.Contact.IsStaff).ToList();

                // for each external project contact, create a different feed item
                foreach (var eachContact in externalContacts)
                {
                    var contactsInContext = new List<long>();
                    contactsInContext.Add(eachContact.Id);

                    // For each external project contact, add all the Staff
                    contactsInContext.AddRange(staffContacts.Select(s => s.Id));
                    listForContacts.Add(contactsInContext);
                }

                // when there are no external contacts, create a single record with the staff, as is
                if (listForContacts.Count == 0)
                {
                    // With only staff selected there is nothing to split, so one item is created
                    // with the original id list.
                    listForContacts.Add(projectContactIds);
                }
            }
            else
            {
                listForContacts.Add(projectContactIds);
            }

            var createdFeedItems = new List<FeedItem>();
            // create a feed item per internal or external contact, and create the feed item - have not tested with two phases of stages, i.e.
            // has to be a single phase + management stage
            foreach (var eachContactInList in listForContacts)
            {
                // A fresh FeedItem and fresh FeedDocument rows are built on each pass, so the
                // items created for different contact lists never share child entities.
                FeedItem mappedFeedItem = new FeedItem();

                mappedFeedItem.Subject = feedItem.Subject;
                mappedFeedItem.Type = feedItem.Type;
                mappedFeedItem.Message = feedItem.Message;
                mappedFeedItem.ProjectId = feedItem.ProjectId;

                if (feedItem.Documents != null)
                {
                    mappedFeedItem.Documents = new List<FeedDocument>();
                    foreach (var eachDocument in feedItem.Documents)
                    {
                        mappedFeedItem.Documents.Add(new FeedDocument { ProjectId = projectId, OrganisationId = organisationId, DocumentId = eachDocument.DocumentId, DocumentVersionId = eachDocument.DocumentVersionId });
                    }
                }

                // The permission needed is CanCreateTransmittal. The callback turns the generic
                // chat into a transmittal before CreateFeedItem's final save.
                var createdFeedItem = CreateFeedItem(
                                                organisationId,
                                                projectId,
                                                mappedFeedItem,
                                                eachContactInList,
                                                loggedInUserContact,
                                                securityMatrix => securityMatrix.CanCreateTransmittal,
                                                newFeedItem =>
                                                {
                                                    // Overrides the "Chat" type that CreateFeedItem set.
                                                    // This runs before that method's final save, so the
                                                    // stored type is "Transmittal".
                                                    newFeedItem.Type = "Transmittal";
                                                    newFeedItem.Transmittal = new List<Transmittal>();

                                                    // The transmittal copies the reason id and loads the
                                                    // reason entity. Date and SentDate are each set from
                                                    // a separate read of the current UTC time.
                                                    var newTransmittal = new Transmittal
                                                    {
                                                        OrganisationId = organisationId,
                                                        ProjectId = mappedFeedItem.ProjectId,
                                                        ContactId = loggedInUserContact.Id,
                                                        IsActive = true,
                                                        TransmittalReasonId = transmittal.TransmittalReasonId,
                                                        TransmittalReason = _unitOfWork.TransmittalReasons.GetbyId(organisationId, transmittal.TransmittalReasonId),
                                                        Date = DateTime.UtcNow,
                                                        SentDate = DateTime.UtcNow,
                                                        FeedItem = newFeedItem
                                                    };

                                                    // assign delivery method
                                                    newTransmittal.DeliveryMethods = new List<TransmittalDeliveryMethod>();

                                                    // step 1: create default methods for the transmittal
                                                    var defaultDeliveryMethods = _unitOfWork.TransmittalDeliveryMethods.GetDefaults();

                                                    // Every default delivery method is attached first,
                                                    // so each transmittal carries all defaults whatever
                                                    // the front end sent.
                                                    foreach (var eachDefaultDeliveryMethod in defaultDeliveryMethods)
                                                    {
                                                        TransmittalDeliveryMethod transDeliveryMethod = _unitOfWork.TransmittalDeliveryMethods.Create(
                                                            organisationId,
                                                            new TransmittalDeliveryMethod
                                                            {
                                                                Method = eachDefaultDeliveryMethod.Method,
                                                                Transmittal = newTransmittal
                                                            });
                                                        newTransmittal.DeliveryMethods.Add(transDeliveryMethod);
                                                    }

                                                    // step 2: create methods passed in by the front end
                                                    if (transmittal.DeliveryMethods != null)
                                                    {
                                                        // A front-end method is skipped only when its
                                                        // trimmed, upper-cased form exactly equals a
                                                        // default's stored Method, e.g. " email " becomes
                                                        // "EMAIL" and matches only a default stored as
                                                        // "EMAIL".
                                                        var defaultDeliveryMethodNames = defaultDeliveryMethods.Select(eachDefaultDeliveryMethod => eachDefaultDeliveryMethod.Method).ToList();

                                                        foreach (var deliveryMethodToCreate in transmittal.DeliveryMethods)
                                                        {
                                                            if (!defaultDeliveryMethodNames.Contains(deliveryMethodToCreate.Method.TrimAndUpper()))
                                                            {
                                                                TransmittalDeliveryMethod transDeliveryMethod = _unitOfWork.TransmittalDeliveryMethods.Create(
                                                                    organisationId,
                                                                    new TransmittalDeliveryMethod
                                                                    {
                                                                        Method = deliveryMethodToCreate.Method,
                                                                        Transmittal = newTransmittal
                                                                    });
                                                                newTransmittal.DeliveryMethods.Add(transDeliveryMethod);
                                                            }

                                                            // Selecting the method named by Strings.Other sets
                                                            // the flag that is read after the save. The flag
                                                            // lives outside the loop, so once it is set it stays
                                                            // set for the items created after it.
                                                            if (deliveryMethodToCreate.Method.TrimAndUpper() == Strings.Other.ToUpper())
                                                            {
                                                                isOtherDeliveryMethodSelected = true;
                                                            }
                                                        }
                                                    }

                                                    // The transmittal is registered with the unit of
                                                    // work here; the save that commits it comes from
                                                    // CreateFeedItem.
                                                    _unitOfWork.Transmittals.Create(organisationId, mappedFeedItem.ProjectId, newTransmittal);
                                                });

                // A save for each item, so every transmittal has its id before the job, audit and
                // zip-queue steps that read it.
                _unitOfWork.SaveChanges();

                // The message type is NEW_CHAT, since GenerateNotification sends NEW_ANNOUNCEMENT
                // only for announcements.
                GenerateNotification(createdFeedItem);

                // When transmittal has a method = 'Other', then need to delete the zip file as the zip contents may become obsolete
                if (isOtherDeliveryMethodSelected)
                {
                    // refetch the transmittal object
                    Transmittal newTransmittal = createdFeedItem.Transmittal.FirstOrDefault();
                    // A pending user job is recorded for the current user with progress starting
                    // at 0. It points at the transmittal's Id, and its message text uses the
                    // transmittal's DisplayNumber.
                    _unitOfWork.UserJobQueue.Create(new UserJobQueue
                    {
                        OrganisationId = organisationId,
                        Username = _unitOfWork.CurrentUser.UserName,
                        JobType = Infrastructure.WellKnownConstants.UserQueueJobTypes.FileOperation,
                        ReportsProgress = true,
                        PercentageComplete = 0,
                        MessageText = "Generating zip file for " + newTransmittal.DisplayNumber,
                        ParentObjectType = 13,
                        ParentObjectId = newTransmittal.Id,
                        Status = WellKnownConstants.UserQueueJobStatus.Pending,
                        Closed = false
                    });
                    // Saved on its own so the job row exists even if a later step fails.
                    _unitOfWork.SaveChanges();
                }

                // Transmittals are always audited, listing the shared files and recipients.
                AuditLog(createdFeedItem);

                // Queued last, after the transmittal is saved. If the queue rejects the message,
                // the transmittal's zip status is set to ERROR and nothing is thrown.
                QueueTranmittalZipCreation(organisationId, createdFeedItem);

                createdFeedItems.Add(createdFeedItem);
            }

            // One created item for each participant list, e.g. three external contacts shared
            // individually return three feed items.
            return createdFeedItems;
        }

        /// <summary>
        /// Gets a feed item by Id
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> identifier to query</param>
        /// <returns>An instance of <see cref="FeedItem"/> object</returns>
        public FeedItem GetById(long organisationId, long feedItemId)
        {
            // A plain lookup; this method runs no permission check.
            return _unitOfWork.FeedItems.GetById(organisationId, feedItemId);
        }

        /// <summary>
        /// Get All Feed Items for a project
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="criteria">Criteria object used to retrieve matched records</param>
        /// <exception cref="Infrastructure.EntityNotFoundException">If an entity cannot be found</exception>
        /// <exception cref="ValidationException">If validation fails</exception>
        /// <returns>An <see cref="PagingList{FeedItem}"/> object containing <see cref="FeedItem"/> objects and paging info</returns>
        public IPagingList<FeedItem> GetPagedByProjectId(long organisationId, FeedPagingCriteria criteria)
        {
            // The security matrix is built for the criteria's project and the current user's
            // contact.
            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, criteria.ProjectId);

            PortalSecurityMatrix portalSecurityMatrix = _portalSecurityService.FindForProjectForContact(organisationId, criteria.ProjectId, loggedInUserContact.Id);
            // Reading the feed needs CanReadTheFeed, checked before any feed data is loaded.
            if (!portalSecurityMatrix.CanReadTheFeed)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            // determine if logged in user can see only assigned announcements
            var loggedInUserProjectContact = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, criteria.ProjectId, new List<long> { loggedInUserContact.Id });
            // Stays null when the lookup returns null; otherwise it becomes the first project
            // contact row, or null when the list is empty, and is passed as is to the paged query.
            ProjectContact firstUserProjectContact = null;

            if (loggedInUserProjectContact != null)
            {
                firstUserProjectContact = loggedInUserProjectContact.FirstOrDefault();
            }

            return _unitOfWork.FeedItems.GetPagedByProject(organisationId, firstUserProjectContact, criteria);
        }

        /// <summary>
        /// Uploads a document from portal
        /// </summary>
        /// <param name="organisationId">An <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> identifier to query</param>
        /// <param name="fileName">A string containing the filename of the document to be uploaded</param>
        /// <param name="fileContent">The contents of the file to be uploaded</param>
        /// <param name="contentType">The contents type of the file beong uploaded</param>
        /// <exception cref="UnauthorizedAccessException">If an attempt to perform unauthorized action</exception>
        /// <returns>The created document</returns>
        /// <remarks>
        /// <para>The document will be created in the following folder structure:</para>
        /// <para>...\1\Portal Documents\1.3\XXXXXXXXXXXXXXXXXXXX\YYYYYYYYYYYYYYYYYYYY</para>
        /// <para>where</para>
        /// <para>1 is the organisation's id</para>
        /// <para>2 is the current user's portal id</para>
        /// <para>3 is the ticket's number</para>
        /// <para>XXXXXXXXXXXXXXXXXXXX is the guid for the document's Storage Reference</para>
        /// <para>YYYYYYYYYYYYYYYYYYYY is the guid for the document's version Storage Reference</para>
        /// </remarks>
        public Document UploadPortalDocument(long organisationId, long projectId, string fileName, System.IO.Stream fileContent, string contentType)
        {
            // GetPortalDocumentFolder returns the project's portal documents folder, creating it
            // on first use.
            Folder portalDocumentsFolder = GetPortalDocumentFolder(organisationId, projectId);

            // The document is given the current user's security level.
            SecurityLevel securityLevel = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);

            // The uploader's contact becomes the document's owner contact.
            Contact currentUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, projectId);
            
            // The document is not tied to any feed item here; AddAttachmentToFeedItem links
            // documents to an item as a separate step. The description, file length and upload
            // date are passed as null.
            Document document = _documentService.AddDocument(
                organisationId,
                projectId,
                currentUserContact.Id,
                null, // feedItemId
                fileName,
                null, // description
                portalDocumentsFolder.Id,
                securityLevel.Id,
                fileContent,
                contentType,
                null, //fileLength
                null); // uploadDate

            return document;
        }

        /// <summary>
        /// Adds an attachment file to a feed item
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> id</param>
        /// <param name="fileName">A string containing the filename of the document to be uploaded</param>
        /// <param name="fileContent">The contents of the file to be uploaded</param>
        /// <param name="contentType">The contents type of the file beong uploaded</param>
        /// <exception cref="UnauthorizedAccessException">If an attempt to perform unauthorized action</exception>
        /// <exception cref="EntityNotFoundException">If feed item is not found</exception>
        public void AddAttachmentToFeedItem(long organisationId, long feedItemId, string fileName, System.IO.Stream fileContent, string contentType)
        {
            // The item is loaded first, because its project and creator decide where the file goes
            // and who owns it.
            var feedItem = _unitOfWork.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem == null)
            {
                // A missing feed item is reported as a ValidationException.
                throw new ValidationException("Record not found");
            }

            Folder portalDocumentsFolder = GetPortalDocumentFolder(organisationId, feedItem.ProjectId);

            SecurityLevel securityLevel = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);

            // The file is stored under the feed item's creator (feedItem.ContactId), not the user
            // doing the upload.
            Document document = _documentService.AddDocument(
                organisationId,
                feedItem.ProjectId,
                feedItem.ContactId,
                null, // feedItemId
                fileName,
                null, // description
                portalDocumentsFolder.Id,
                securityLevel.Id,
                fileContent,
                contentType,
                null, //fileLength
                null); // uploadDate

            // Links the first version of the new document. This expects AddDocument to return a
            // document with at least one version; the link and the document are then saved
            // together.
            _unitOfWork.FeedItems.AttachDocument(organisationId, feedItem.Id, document.Id, document.DocumentVersions.First().Id);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Likes (or unlikes) a feed item
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> id</param>
        /// <param name="contactId">A <see cref="Contact"/> id</param>
        /// <exception cref="UnauthorizedAccessException">If an attempt to perform unauthorized action</exception>
        /// <exception cref="EntityNotFoundException">If feed item is not found</exception>
        /// <remarks>
        /// If the user has already liked it, the call will remove the user from the like list.
        /// </remarks>
        public void LikeUnlikeFeedItem(long organisationId, long feedItemId, long contactId)
        {
            // The repository decides whether this adds or removes the like; a single save commits
            // the change either way.
            _unitOfWork.FeedItems.LikeUnlike(organisationId, feedItemId, contactId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// It determines if the feed item was liked by the given contact.
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> id</param>
        /// <param name="contactId">A <see cref="Contact"/> id</param>
        public bool IsFeedItemLikedByContact(long organisationId, long feedItemId, long contactId)
        {
            return _unitOfWork.FeedItems.IsLikedByContact(organisationId, feedItemId, contactId);
        }

        /// <summary>
        /// Adds a Project Contact to the given feedItem
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> id</param>
        /// <param name="projectContactId">A <see cref="ProjectContact"/> id</param>        
        public void AddProjectContactToFeedItem(long organisationId, long feedItemId, long projectContactId)
        {
            // The item must exist before its type can be checked.
            var feedItemToAddTo = _unitOfWork.FeedItems.GetById(organisationId, feedItemId);
            if (feedItemToAddTo == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Only chats accept extra participants; announcements and transmittals are rejected.
            if (feedItemToAddTo.Type != "Chat")
            {
                throw new ValidationException("Project contacts can be added to chats only");
            }

            var projectContactToAdd = _unitOfWork.ProjectContacts.GetById(organisationId, projectContactId);
            if (projectContactToAdd == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Inactive project contacts cannot be added, matching the active-only rule
            // CreateFeedItem applies to new chats.
            if (!projectContactToAdd.IsActive)
            {
                throw new ValidationException("Project contact is not active.");
            }

            // The repository adds the link; the save commits it.
            _unitOfWork.FeedItems.AddProjectContactToFeedItem(organisationId, feedItemId, projectContactId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Removes a Project Contact from the given feedItem
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItemId">A <see cref="FeedItem"/> id</param>
        /// <param name="projectContactId">A <see cref="ProjectContact"/> id</param>        
        public void RemoveProjectContactFromFeedItem(long organisationId, long feedItemId, long projectContactId)
        {
            var feedItemToRemoveFrom = _unitOfWork.FeedItems.GetById(organisationId, feedItemId);
            if (feedItemToRemoveFrom == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Removal is also limited to chats, and the error text is the same one used when
            // adding.
            if (feedItemToRemoveFrom.Type != "Chat")
            {
                throw new ValidationException("Project contacts can be added to chats only");
            }

            // Only checks that the project contact exists; unlike adding, an inactive contact can
            // still be removed.
            var feedContact = _unitOfWork.ProjectContacts.GetById(organisationId, projectContactId);
            if (feedContact == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            _unitOfWork.FeedItems.RemoveProjectContactFromFeedItem(organisationId, feedItemId, projectContactId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Shares project documents with the given contacts through a portal chat and sends internal notification emails
        /// </summary>
        /// <param name="creator">The identity of the user sharing the documents</param>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> id</param>
        /// <param name="loggedInUserContactId">The <see cref="Contact"/> id of the logged in user</param>
        /// <param name="contactIds">Ids of the <see cref="Contact"/> objects to share with</param>
        /// <param name="subject">The subject of the chat</param>
        /// <param name="message">The message of the chat</param>
        /// <param name="projectDocumentIds">Ids of the <see cref="Document"/> objects to share</param>
        /// <returns>The created <see cref="FeedItem"/></returns>
        public FeedItem ShareProjectDocumentsOnPortal(SynergyIdentity creator, long organisationId, long projectId, long loggedInUserContactId, List<long> contactIds, string subject, string message, List<long> projectDocumentIds)
        {
            List<ProjectContact> sharedWith = new List<ProjectContact>();

            // Uses the role named by Strings.Client. When there is none, roleId stays null,
            // whereas GetClientRoleId would return -1.
            var role = _unitOfWork.Roles.GetByName(organisationId, Strings.Client);
            long? roleId = null;
            if (role != null)
            {
                roleId = role.Id;
            }

            foreach (var ContactId in contactIds)
            {
                // A project contact with portal access is created through the project contact
                // service for every contact id passed in.
                ProjectContact pc = _projectContactService.Create(new ProjectContact { OrganisationId = organisationId, ProjectId = projectId, HasPortalAccess = true, ContactRoleId = roleId, ContactId = ContactId });
                sharedWith.Add(pc);
            }

            // The creator's active, non stage-manager project contact joins the participants.
            ProjectContact loggedInUserProjectContact = GetLoggedInUserProjectContact(organisationId, projectId);
            // Add logged in user first, so they display as the creator
            sharedWith.Add(loggedInUserProjectContact);

            // The chat is built directly rather than through CreateFeedItem, so that method's
            // permission check, participant validation, staff insertion and read marker do not
            // apply here.
            FeedItem newFeedItem =  new FeedItem
                                    {
                                        OrganisationId = organisationId,
                                        ProjectId = projectId,
                                        Type = "Chat",
                                        Subject = subject,
                                        Message = message,
                                        ContactId = loggedInUserContactId,
                                        Documents = new List<FeedDocument>(),
                                        FeedContacts = new List<FeedContact>(),
                                        IsActive = true
                                    };
            // The chat message is also stored as the first reply, linked to the new item.
            FeedItemReply newFeedItemReply = new FeedItemReply
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                ReplyMessage = newFeedItem.Message,
                IsActive = true,
                FeedItem = newFeedItem
            };

            newFeedItem.Replies = new List<FeedItemReply>();
            newFeedItem.Replies.Add(newFeedItemReply);
            
            // Each document is shared at the first version in its DocumentVersions collection.
            foreach (var projectDocumentId in projectDocumentIds)
            {
                var document = _unitOfWork.Documents.GetById(organisationId, projectDocumentId);
                var feedDocument = new FeedDocument
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    DocumentId = document.Id,
                    DocumentVersionId = document.DocumentVersions.FirstOrDefault().Id,
                    FeedItem = newFeedItem
                };
                newFeedItem.Documents.Add(feedDocument);
            }

            // De-duplicates by Id and keeps the first occurrence, so a creator who was also in
            // contactIds appears only once.
            sharedWith = sharedWith.GroupBy(eachParticipant => eachParticipant.Id).Select(eachParticipant => eachParticipant.First()).ToList();
            foreach (var eachProjectContact in sharedWith)
            {
                var feedContact = new FeedContact
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    ProjectContactId = eachProjectContact.Id,
                    FeedItem = newFeedItem
                };
                newFeedItem.FeedContacts.Add(feedContact);
            }
           
            // The chat, its reply, document links and participants are created and then committed
            // in a single save.
            FeedItem createdFeedItem = _unitOfWork.FeedItems.Create(organisationId, projectId, newFeedItem);
            _unitOfWork.SaveChanges();

            // SEND EMAIL NOTIFICATIONS
            Contact loggedUserContactRecord = _unitOfWork.Contacts.GetById(organisationId, loggedInUserContactId);
            // Supplies the organisation's Slug for the internal sharing email.
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // Every participant gets an email, the creator included, because sharedWith still
            // holds the creator's project contact.
            foreach (var eachParticipant in sharedWith)
            {
                // The email is addressed to the participant's PersonnelContact, copied into a
                // ContactHeader.
                Contact eachPersonnelContact = eachParticipant.PersonnelContact;
                var eachRecipient = new ContactHeader
                {
                    Id = eachPersonnelContact.Id,
                    Email = eachPersonnelContact.Email,
                    Name = eachPersonnelContact.Name,
                    FirstName = eachPersonnelContact.FirstName,
                    LastName = eachPersonnelContact.LastName,
                    IsActive = eachPersonnelContact.IsActive,
                    IsStaff = eachPersonnelContact.IsStaff,
                    ContactTypeId = eachPersonnelContact.ContactTypeId,
                    UserName = eachPersonnelContact.UserName
                };
                // Documents are read back through the saved item's FeedDocuments, and the
                // project's ReferenceName is used in the email.
                _emailNotificationService.SendEmailForInternalBulkDocumentSharing(creator, organisationId, organisation.Slug, eachRecipient, createdFeedItem.Documents.Select(eachFeedDocument => eachFeedDocument.Document).ToList(), createdFeedItem.Message, createdFeedItem.Subject, createdFeedItem.Project.ReferenceName, loggedUserContactRecord);
            }

            return createdFeedItem;
        }

        /// <summary>
        /// Gets or creates the portal documents folder relative to a project
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> id</param>
        /// <returns>A <see cref="Folder"/></returns>
        /// <remarks>
        /// The newly created folder will be created in as an organisation's system folder with reference "Portal Documents.[projectId]".
        /// </remarks>
        private Folder GetPortalDocumentFolder(long organisationId, long projectId)
        {
            // The folder is looked up by project first; a new one is created only when none is
            // found.
            Folder portalDocumentsFolder = _unitOfWork.Folders.GetPortalDocumentFolderByProjectId(organisationId, projectId);

            if (portalDocumentsFolder == null)
            {
                portalDocumentsFolder = _unitOfWork.Folders.CreatePortalDocumentFolder(organisationId, projectId, 1);
            }

            return portalDocumentsFolder;
        }

        /// <summary>
        /// Hides a feed item from the logged in user
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="loggedInUserContactId">Id of the <see cref="Contact"/> that need to hide the feed item</param>
        /// <param name="feedItemId">Id of the <see cref="FeedItem"/> to hide</param>
        public void Hide(long organisationId, long loggedInUserContactId, long feedItemId)
        {
            // Only the contact who created the item may hide it; anyone else gets
            // UnauthorizedAccessException.
            if (_unitOfWork.FeedItems.GetById(organisationId, feedItemId).ContactId != loggedInUserContactId)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            // Hiding applies to the item itself; the save commits it.
            _unitOfWork.FeedItems.Hide(organisationId, feedItemId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// This method finds the matching staff that has been recently assigned to any project phase(s).
        /// If matches are found, then sends an individual email to each matching staff. 
        /// </summary>
        /// <param name="feedItem"></param>
        private void SendFeedItemCreationNotification(FeedItem feedItem)
        {
            // Returns silently when the current user has no staff record, so these emails are sent
            // only for staff creators.
            var currentUserStaffRecord = _unitOfWork.Staff.Current(feedItem.OrganisationId);
            if (currentUserStaffRecord == null)
            {
                return;
            }

            // cc is never filled here and is always passed as null.
            List<string> cc = null;

            List<string> replyTo = null;

            // Replies go to the creator's email when it has one; otherwise replyTo stays null.
            var feedItemCreator = _unitOfWork.Contacts.GetById(feedItem.OrganisationId, feedItem.ContactId);
            if (!string.IsNullOrWhiteSpace(feedItemCreator.Email))
            {
                replyTo = new List<string> { feedItemCreator.Email };
            }

            Project project = _unitOfWork.Projects.GetById(feedItem.OrganisationId, feedItem.ProjectId, false, false, false);

            // get the project contacts where email has to be sent, 

            List<ProjectContact> contactsToReceiveNotification = null;

            // Announcements go to the whole project. Every other type, chats and transmittals,
            // goes only to the item's FeedContacts.
            if (feedItem.Type == "Announcement")
            {
                // for announcement feed item, consider the project contacts' portal account recency too for email notifications
                contactsToReceiveNotification = _unitOfWork.ProjectContacts.All(feedItem.OrganisationId, feedItem.ProjectId).ToList();
                // Keeps active contacts that are not stage managers and whose portal access level
                // is not 0. A null level is kept, because a nullable comparison of null != 0 is
                // true in C#.
                contactsToReceiveNotification = contactsToReceiveNotification.Where(eachProjectContact => eachProjectContact.IsActive
                                                                && !eachProjectContact.IsStageManager
                                                                && eachProjectContact.PortalAccessLevel != 0).ToList();
            }
            else
            {
                // for chat feed item, the feed item creator chooses whom to notify
                var feedContactIds = feedItem.FeedContacts.Select(eachFeedContact => eachFeedContact.ProjectContactId).ToList();
                // The recipients are the chat's FeedContacts, loaded as project contacts.
                contactsToReceiveNotification = _unitOfWork.ProjectContacts.GetMultipleById(feedItem.OrganisationId, feedItem.ProjectId, feedContactIds).ToList();
            }

            // do not send emails to the feeditem creator - work around to contacts who projectcontacts set as inactive
            contactsToReceiveNotification = contactsToReceiveNotification.Where(eachProjectContact => eachProjectContact.PersonnelContactId != feedItemCreator.Id).ToList();  

            // Each attached document is loaded one at a time, and the same list is sent to every
            // recipient.
            List<Document> documentInFeedItem = new List<Document>();
            if (feedItem.Documents != null)
            {
                var documentIds = feedItem.Documents.Select(eachDocument => eachDocument.DocumentId).ToList();

                feedItem.Documents.ToList().ForEach(eachFeedDocument =>
                {
                    var document = _unitOfWork.Documents.GetById(feedItem.OrganisationId, eachFeedDocument.DocumentId);
                    documentInFeedItem.Add(document);
                });
            }

            // The current user's login is passed as the sender of every email.
            var synergyLogin = _userIdentityService.GetUser(_unitOfWork.CurrentUser.UserName);

            // One email per recipient. Contacts without a PersonnelContactId or without an email
            // address are skipped rather than failing the loop.
            contactsToReceiveNotification.ForEach(eachProjectContact =>
            {
                if (!eachProjectContact.PersonnelContactId.HasValue)
                {
                    return;
                }
                    
                var contact = eachProjectContact.PersonnelContact;
                if (string.IsNullOrEmpty(contact.Email))
                {
                    return;
                }

                var recipient = new ContactHeader
                {
                    Id = contact.Id,
                    Email = contact.Email,
                    Name = contact.Name,
                    FirstName = contact.FirstName,
                    LastName = contact.LastName,
                    IsActive = contact.IsActive,
                    IsStaff = contact.IsStaff,
                    ContactTypeId = contact.ContactTypeId,
                    UserName = contact.UserName
                };

                // A null message is sent as an empty string; the project's Name appears in the
                // email.
                _emailNotificationService.SendEmailForExternalBulkDocumentSharing(synergyLogin, feedItem.ProjectId, new List<ContactHeader> { recipient }, documentInFeedItem, feedItem.Message ?? string.Empty, feedItem.Subject, project.Name, currentUserStaffRecord, replyTo, cc);
            });
        }

        /// <summary>
        /// Gets the project contact for logged in user in ProjectContact table
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> id</param>
        /// <returns></returns>
        private ProjectContact GetLoggedInUserProjectContact(long organisationId, long projectId)
        {
            // Resolves the current user's contact for this project, the same lookup the public
            // create methods use.
            Contact loggedInUserContact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, projectId);

            var listOfProjectContact = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { loggedInUserContact.Id });

            // The first active project contact that is not a stage manager, or null when there is
            // none.
            return listOfProjectContact.Where(eachProjectContact => eachProjectContact.IsActive && !eachProjectContact.IsStageManager).FirstOrDefault();
        }

        /// <summary>
        /// Loads all the child objects of the Feed Item objects. Change made here must be also done on DatabaseProxy
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="feedItems">A List of <see cref="FeedItem"/> that would be loaded with child list in FeedItems</param>
        /// <returns>List of <see cref="FeedItem"/></returns>
        public List<FeedItem> LoadChildObjects(long organisationId, List<long> feedItems)
        {
            // Delegates to the repository, which returns the feed items with their child
            // collections loaded.
            return _unitOfWork.FeedItems.LoadChildObjects(organisationId, feedItems);
        }

        /// <summary>
        /// Get Invoice Feed Item information
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="invoiceId"/>
        /// <returns>List of <see cref="FeedItem"/></returns>
        public FeedItem GetForInvoice(long organisationId, long projectId, long invoiceId)
        {
            // Delegates to the repository to find the feed item for this invoice within the
            // project.
            return _unitOfWork.FeedItems.GetForInvoice(organisationId, projectId, invoiceId);
        }

        #region Private Methods
        /// <summary>
        /// Generates notifications for chat or announcements based on NotificationTemplateDefinition that determines which notifications to be send
        /// </summary>
        /// <param name="createdFeedItem">Feed Item (chat or announcement) for which notification needs to be sent</param>
        private void GenerateNotification(FeedItem createdFeedItem)
        {
            // Failures are logged and swallowed, so a notification problem never reaches the
            // caller after the feed item has been saved.
            try
            {
                var paramDictionary = new Dictionary<string, string>();
                // Ids are formatted with the invariant culture, so the attribute strings do not
                // depend on the server's regional settings.
                paramDictionary.Add("FeedItem.Id", createdFeedItem.Id.ToString(CultureInfo.InvariantCulture));
                paramDictionary.Add("Organisation.Id", createdFeedItem.OrganisationId.ToString(CultureInfo.InvariantCulture));
                paramDictionary.Add("BaseUrl", _unitOfWork.CurrentUser.BaseUrl);
                // Only "Announcement" maps to NEW_ANNOUNCEMENT; chats and transmittals both send
                // NEW_CHAT.
                _notificationProcessorService.New(new NotificationMessage
                {
                    MessageType = createdFeedItem.Type == "Announcement" ? "NEW_ANNOUNCEMENT" : "NEW_CHAT",
                    Attributes = paramDictionary
                });
            }
            catch (Exception ex)
            {
                TraceLogger.LogError("Error creating notification for new chat.");
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Builds an unsaved transmittal feed item from a request, with one FeedContact for each
        /// shared project contact and one FeedDocument for each document version. The project,
        /// subject and message come from the request.
        /// </summary>
        private FeedItem BuildFeedItem(
            long organisationId, 
            Contact loggedInUserContact, 
            List<ProjectContact> sharedWith,
            List<DocumentVersion> documentVersions,
            CreateTransmittalRequest transmittalSummary)
        {
            FeedItem feedItemForTransmittal = new FeedItem
            {
                OrganisationId = organisationId,
                ProjectId = transmittalSummary.ProjectId,
                Subject = transmittalSummary.Subject,
                Message = transmittalSummary.Message,
                ContactId = loggedInUserContact.Id,
                Type = "Transmittal",
                IsActive = true,

                FeedContacts = new List<FeedContact>(),
                Documents = new List<FeedDocument>()
            };

            sharedWith.ForEach(eachProjectContact =>
            {
                var feedContact = new FeedContact
                {
                    OrganisationId = organisationId,
                    ProjectId = transmittalSummary.ProjectId,
                    FeedItem = feedItemForTransmittal, 
                    ProjectContactId = eachProjectContact.Id
                };
                feedItemForTransmittal.FeedContacts.Add(feedContact);
            });

            // A null version list leaves Documents empty instead of throwing.
            if (documentVersions != null)
            {
                documentVersions.ForEach(eachDocumentVersion =>
                {
                    FeedDocument feedDocument = new FeedDocument
                    {
                        OrganisationId = organisationId,
                        ProjectId = transmittalSummary.ProjectId,
                        FeedItem = feedItemForTransmittal,
                        DocumentId = eachDocumentVersion.DocumentId,                        
                        DocumentVersionId = eachDocumentVersion.Id                        
                    };
                    feedItemForTransmittal.Documents.Add(feedDocument);
                });
            }

            return feedItemForTransmittal;
        }

        /// <summary>
        /// Ensure a staff person is in the participant list before saving the chat/transmittal. If there is no account manager found then log the error.
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="projectId">A <see cref="Project"/> id</param>
        /// <param name="participants">The list of participants including new participants entered by user through the Ui</param>
        /// <returns></returns>
        private List<ProjectContact> EnsureStaffInParticipantList(long organisationId, long projectId, List<ProjectContact> participants)
        {
            // Works on a copy, so the caller's list is not changed.
            var enhancedParticipantsList = new List<ProjectContact>(participants);

            // A participant counts as staff only when its PersonnelContact is loaded and IsStaff
            // is true.
            if (!participants.Where(eachParticipant => eachParticipant.PersonnelContact != null && eachParticipant.PersonnelContact.IsStaff == true).Any())
            {
                // Get account manager and add the manager to the chat
                var projectManagers = _unitOfWork.ProjectContacts.GetManagers(organisationId, projectId);
                // When no staff participant is present, the project's first manager is added. With
                // no managers the list is returned unchanged.
                if (projectManagers != null && projectManagers.Count > 0)
                {
                    enhancedParticipantsList.Add(projectManagers.FirstOrDefault());
                }
            }

            return enhancedParticipantsList;
        }

        /// <summary>
        /// Gets the ProjectContact Role Id for client.
        /// </summary>        
        /// <returns></returns>
        private long GetClientRoleId(long organisationId)
        {
            // Returns the Client role's id, or -1 when the organisation has no such role.
            var role = _unitOfWork.Roles.GetByName(organisationId, Strings.Client);
            if (role != null)
            {
                return role.Id;
            }
            return -1;
        }

        /// <summary>
        /// Replaces any existing FeedReads with one entry for the creator, linked through the
        /// FeedItem navigation so it is saved with the item.
        /// </summary>
        private void MarkCreatorAsRead(FeedItem newItem, Contact loggedInUserContact)
        {
            // automatically mark as read for the creator of the feed item
            FeedRead newFeedRead = new FeedRead { OrganisationId = newItem.OrganisationId, FeedItem = newItem, ReadByContactId = loggedInUserContact.Id, ProjectId = newItem.ProjectId };
            newItem.FeedReads = new List<FeedRead>();
            newItem.FeedReads.Add(newFeedRead);
        }

        private void AuditLog(FeedItem createdFeedItem)
        {
            // Errors are logged and swallowed, so an audit failure never fails the chat or
            // transmittal that was already saved.
            try
            {
                // at the moment only the transmittals are logged. Do not log normal chat 'Use case conversations'
                if (!ShouldAudit(createdFeedItem))
                {
                    return;
                }

                string contactName = createdFeedItem.Contact.Name;
                string sharedToNames = string.Empty;

                List<string> sharedToNamesList = new List<string>(); 
                // The creator's own project contact is left out of the recipient names.
                createdFeedItem.FeedContacts.ToList().ForEach(eachFeedContact =>
                {
                    if (eachFeedContact.ProjectContact.PersonnelContactId != createdFeedItem.ContactId)
                    {
                        sharedToNamesList.Add(eachFeedContact.ProjectContact.PersonnelContact.Name);
                    }
                });
                sharedToNames = string.Join(",", sharedToNamesList);

                string fileNames = string.Empty;
                List<string> fileNamesList = new List<string>(); ;
                // Each file is listed as its name plus its revision, e.g. "plan.pdf [Revision:B]".
                createdFeedItem.Documents.ToList().ForEach(eachFeedDocument =>
                {
                    fileNamesList.Add(eachFeedDocument.Document.Name + " [Revision:" + eachFeedDocument.DocumentVersion.Revision + "]");
                });
                fileNames = string.Join(",", fileNamesList); ;

                var shardType = createdFeedItem.Type == "Transmittal" ? "transmittal" : "informal chat";

                // The result reads like "X shared plan.pdf [Revision:B] with Y,Z as transmittal."
                string message = contactName + " shared " + fileNames + " with " + sharedToNames + " as " + shardType + ".";
                // The entry records the current user name and full name along with the
                // organisation and project.
                _tableUnitOfWork.ProjectAudits.Add(createdFeedItem.OrganisationId, createdFeedItem.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), message);
            }
            catch (Exception ex)
            {
                TraceLogger.LogError("Error logging feed item creation to audit log [" + ex.Message + "][" + ex.StackTrace + "]");
                TraceLogger.LogException(ex);
            }
        }

        private void QueueTranmittalZipCreation(long organisationId, FeedItem createdFeedItem)
        {
            // Reads the first transmittal on the item, so this must only be called for items whose
            // fnBeforeSave added one, as CreateTransmittal's does.
            var message = new TransmittalQueueMessage
            {
                TransmittalId = createdFeedItem.Transmittal.First().Id,
                OrganisationId = organisationId,
            };
            // A false result marks the transmittal's zip status as ERROR instead of throwing.
            bool result = _transmittalQueueService.AddTransmittalMessageToQueue(message);
            if (!result)
            {
                _transmittalService.UpdateZipStatus(message.OrganisationId, message.TransmittalId, "ERROR");
            }

            // if the application is running in debug mode, process the messages in the queue
            if (WellKnownConfig.OnDebugMode)
            {
                // In debug mode the transmittal queue is processed right away, in the same
                // request.
                _transmittalQueueService.ProcessQueue(WellKnownConstants.JobQueueType.Transmittal.ToString());
            }
        }

        private bool ShouldAudit(FeedItem feedItem)
        {
            // Every transmittal is audited.
            if (feedItem.Type == "Transmittal")
            {
                return true;
            }

            // even if it's a chat feeditem - if the documents are not in the portal document folder - for example in the HomeWork2 module project documents folder - then also need to log
            if (feedItem.Type == "Chat" && (feedItem.Documents != null))
            {
                // A chat is audited when any attached document has no folder or sits in a folder
                // that is not a portal documents folder.
                if(feedItem.Documents.Where(eachDocument => eachDocument.Document.Folder == null
                                                            ||
                                                            (eachDocument.Document.Folder != null && !(eachDocument.Document.Folder.IsPortalDocumentsFolder)))
                                                        .Any())
                {
                    return true;
                }
            }

            return false;
        }


        #endregion Private methods

        /// <summary>
        /// Get last 5 most recent chats created by the user or in which user has participated
        /// </summary>
        /// <param name="organisationId">A <see cref="Organisation"/> id</param>
        /// <param name="contactId">A <see cref="Contact"/> id</param>
        /// <returns>List of <see cref="RecentChat"/> objects</returns>
        public IList<RecentChat> GetRecentChats(long organisationId, long contactId)
        {
            // Delegates to the repository for the contact's recent chats.
            return _unitOfWork.FeedItems.GetRecentChats(organisationId, contactId);
        }
    }
}
