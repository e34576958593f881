/*
 * Handles replies on portal feed items: adding a reply, attaching a document to it, reading one
 * back under access checks, likes, hiding, and loading recent replies. The unit of work's
 * CurrentUser is resolved to a contact, and that contact's project access decides what is allowed.
 * AddReplyToChat is the main path: check the reply permission, add any newly named participants,
 * verify membership for anyone who is not the item's author, create the reply, mark the item
 * unread, save, and then raise a notification whose failure is only logged. Writes go through the
 * shared IDatabaseUnitOfWork and are committed with SaveChanges.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Portals
{
    public class FeedItemReplyService : IFeedItemReplyService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ISecurityService _securityService;
        private readonly IDocumentsService _documentService;
        private readonly IPortalSecurityService _portalSecurityService;
        private readonly INotificationProcessorService _notificationProcessorService;
        private readonly IProjectContactService _projectContactService;

        public FeedItemReplyService(IDatabaseUnitOfWork unitOfWork, 
                                    ISecurityService securityService, 
                                    IDocumentsService documentService,
                                    IPortalSecurityService portalSecurityService,
                                    INotificationProcessorService notificationProcessorService,
                                    IProjectContactService  projectContactService)
        {
            _unitOfWork = unitOfWork;
            _securityService = securityService;
            _documentService = documentService;
            _portalSecurityService = portalSecurityService;
            _notificationProcessorService = notificationProcessorService;
            _projectContactService = projectContactService;
        }

        /// <summary>
        /// Stores the upload in the project's portal document folder, created when missing, at the
        /// current user's security level and owned by the reply's contact. It then links the new
        /// document and its first version to the reply. A reply that can't be found throws
        /// ValidationException. A returned document with no versions makes First() throw.
        /// </summary>
        public void AddAttachmentToFeedItemReply(long organisationId, long feedItemReplyId, string fileName, Stream fileContent, string contentType)
        {
            FeedItemReply feedItemReply = _unitOfWork.FeedItemReplies.GetById(organisationId, feedItemReplyId);
            if (feedItemReply == null)
            {
                throw new ValidationException("Record not found");
            }

            var portalDocFolder = this.GetPortalDocumentFolder(organisationId, feedItemReply.ProjectId);
            var userSecurityLevel = this._unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);

            Document doc = _documentService.AddDocument(
                    organisationId,
                    feedItemReply.ProjectId,
                    feedItemReply.ContactId,
                    null,
                    fileName,
                    null,
                    portalDocFolder.Id,
                    userSecurityLevel.Id,
                    fileContent,
                    contentType,
                    null,
                    null
                );
            _unitOfWork.FeedItemReplies.AttachDocument(organisationId, feedItemReply.Id, doc.Id, doc.DocumentVersions.First().Id);
            this._unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Announcement replies pass without the participant check. For any other type the caller
        /// must be the item's creator or match a feed contact through PersonnelContactId, otherwise
        /// UnauthorizedAccessException is thrown. Example: an item created by contact 7 and read by
        /// contact 9 passes only if one feed contact's ProjectContact has PersonnelContactId 9.
        /// </summary>
        public FeedItemReply GetReplyById(long organisationId, long feedItemReplyId)
        {
            FeedItemReply feedItemReply = _unitOfWork.FeedItemReplies.GetById(organisationId, feedItemReplyId);
            if (feedItemReply == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            var contact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, feedItemReply.ProjectId);
            long loggedInUserContactId = contact.Id;

            // if chat isn't yours, then it has be created by portal user
            if (feedItemReply.FeedItem.Type != "Announcement" && feedItemReply.FeedItem.ContactId != loggedInUserContactId)
            {
                // if you are not the initiator of chat, check are you part of contacts
                var chatInitiatedByPortalContactResult = feedItemReply.FeedItem.FeedContacts.Where(eachFeedContact =>
                                                            eachFeedContact.ProjectContact.PersonnelContactId.HasValue &&
                                                            eachFeedContact.ProjectContact.PersonnelContactId.Value == loggedInUserContactId).FirstOrDefault();

                if (chatInitiatedByPortalContactResult == null)
                {
                    throw new UnauthorizedAccessException(Strings.AccessDenied);
                }
            }

            return feedItemReply;
        }

        /// <summary>
        /// Changes nothing and returns the repository's IsLikedByContact result. The toggling
        /// IFeedItemReplyService.LikeUnlikeFeedItemReply is the explicit implementation below,
        /// which callers reach only through the interface type.
        /// </summary>
        public bool LikeUnlikeFeedItemReply(long organisationId, long feedItemReplyId, long contactId)
        {
            return _unitOfWork.FeedItemReplies.IsLikedByContact(organisationId, feedItemReplyId, contactId);
        }

        /// <summary>
        /// The feedItemId argument goes to the reply repository's like check, so it is looked up as
        /// a reply id.
        /// </summary>
        public bool IsFeedItemReplyLikedByContact(long organisationId, long feedItemId, long contactId)
        {
            return _unitOfWork.FeedItemReplies.IsLikedByContact(organisationId, feedItemId, contactId);
        }

        /// <summary>
        /// Returns the project's portal document folder, or creates one classified as
        /// Correspondence when the project has none.
        /// </summary>
        private Folder GetPortalDocumentFolder(long organisationId, long projectId)
        {
            var portalDocumentFolder = this._unitOfWork.Folders.GetPortalDocumentFolderByProjectId(organisationId, projectId);
            if (portalDocumentFolder == null)
            {
                return this._unitOfWork.Folders.CreatePortalDocumentFolder(organisationId, projectId, (long)FolderClassification.Correspondence);
            }
            return portalDocumentFolder;
        }

        /// <summary>
        /// Throws ValidationException when the feed item is missing and UnauthorizedAccessException
        /// when portal security denies CanReplyChat. The contact lookup uses reply.ProjectId, while
        /// the security lookup uses feedItem.ProjectId.
        /// </summary>
        public FeedItemReply AddReplyToChat(long organisationId, long feedItemId, FeedItemReply reply)
        {
            var feedItem = _unitOfWork.FeedItems.GetById(organisationId, feedItemId);
            if (feedItem == null)
            {
                throw new ValidationException("Feed item with id does not exists");
            }
            
            var contact = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, reply.ProjectId);
            var portalSecurity = _portalSecurityService.FindForProjectForContact(organisationId, feedItem.ProjectId, contact.Id);

            if (!portalSecurity.CanReplyChat)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            reply.ContactId = contact.Id;
            reply.Contact = contact;

            // Only reply contact ids not already among the item's FeedContacts are added. Example:
            // existing {4,6} and ReplyContactIds {4,8} add only 8. Because the list is built
            // before any add, an id repeated within ReplyContactIds is added once per occurrence.
            var contactsToAdd = reply.ReplyContactIds.Where(c => feedItem.FeedContacts.Any(x => x.ProjectContactId == c) == false).ToList();
            contactsToAdd.ForEach(x =>
            {
                feedItem.FeedContacts.Add(new FeedContact
                {
                    OrganisationId = organisationId,
                    ProjectId = feedItem.ProjectId,
                    ProjectContactId = x,
                    ProjectContact = _unitOfWork.ProjectContacts.GetById(organisationId, x)
                });
            });

            // The item's author skips this check, and so does every type other than Chat and
            // Invoice. For those two types, a non-author needs a project contact row whose Id
            // matches a feed contact that existed before this reply. Example: existing feed
            // contacts {4,6} and user rows {6} pass, while rows {8} fail even if 8 was just added.
            if (feedItem.ContactId != reply.ContactId)
            {
                if (feedItem.Type == "Chat" || feedItem.Type == "Invoice")
                {
                    var projectContactResults = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, feedItem.ProjectId, new List<long> {reply.ContactId});
                    if (projectContactResults == null)
                    {
                        throw new UnauthorizedAccessException(Strings.AccessDenied);
                    }
                    // Contacts added by this reply are left out, so only existing feed contacts
                    // count towards this check.
                    if (feedItem.FeedContacts.Where(eachFeedContact => !contactsToAdd.Contains(eachFeedContact.ProjectContactId)).Join(projectContactResults, eachFeedContact => eachFeedContact.ProjectContactId, eachProjectContact => eachProjectContact.Id, (eachFeedContact, eachProjectContact) => eachFeedContact).Any() == false)
                    {
                        throw new UnauthorizedAccessException(Strings.AccessDenied);
                    }
                }
            }

            var commentContact = _unitOfWork.Contacts.GetById(organisationId, reply.ContactId);

            // The new reply takes its project from the feed item rather than reply.ProjectId, and
            // only ReplyMessage is copied from the input.
            var comment = new FeedItemReply
            {
                OrganisationId = organisationId,
                ProjectId = feedItem.ProjectId,
                FeedItemId = feedItem.Id,
                ReplyMessage = reply.ReplyMessage,
                ContactId = reply.ContactId,
                Contact = commentContact,
                IsActive = true
            };


            FeedItemReply createdReply = this._unitOfWork.FeedItemReplies.Create(organisationId, comment);
            // The feed item takes the created reply's UpdatedDate and UpdatedBy, which are saved
            // in the same SaveChanges.
            feedItem.UpdatedDate = createdReply.UpdatedDate;
            feedItem.UpdatedBy = createdReply.UpdatedBy;


            this._unitOfWork.FeedReads.MarkAsUnread(organisationId, feedItemId, new List<long>() { reply.ContactId });

            // Commits the reply, the new feed contacts, the item's audit fields and the unread
            // marking together.
            this._unitOfWork.SaveChanges();

            // Runs after the commit, and GenerateNotification swallows its own errors, so a failed
            // notification leaves the saved reply in place.
            this.GenerateNotification(comment);

            createdReply.ReplyFeedContacts = new List<FeedContact>();

            // When the replier is staff, every participant of the item below Admin portal access
            // is raised to Admin through the project contact service. These updates happen after
            // this method's SaveChanges.
            if(contact.IsStaff)
            {
                var participants = createdReply.FeedItem.FeedContacts.Select(eachFeedContact => eachFeedContact.ProjectContact)
                                .ToList()
                                .Where(eachParticipant => eachParticipant.PortalAccessLevel != (int) PortalAccessLevel.Admin)
                                .ToList();

                if (participants.Count > 0)
                {
                    participants.ForEach(eachParticipant => _projectContactService.UpdatePortalAccess(organisationId, eachParticipant.Id, (int)PortalAccessLevel.Admin, null));
                }
            }

            // The returned reply carries every feed contact of the item, including those added by
            // this call.
            feedItem.FeedContacts.ToList().ForEach(x =>
            {
                createdReply.ReplyFeedContacts.Add(x);
            });

            return createdReply;
        }

        /// <summary>
        /// Reached only through an IFeedItemReplyService reference; toggles the like through the
        /// repository and commits it.
        /// </summary>
        void IFeedItemReplyService.LikeUnlikeFeedItemReply(long organisationId, long feedItemReplyId, long contactId)
        {
            this._unitOfWork.FeedItemReplies.LikeUnlike(organisationId, feedItemReplyId, contactId);

            this._unitOfWork.SaveChanges();
        }

        public List<FeedItemReply> GetNRecentForMultiple(long organisationId, List<long> feedItemId, int numberOfRepliesToLoad)
        {
            return this._unitOfWork.FeedItemReplies.GetNRepliesForMultiple(organisationId, feedItemId, numberOfRepliesToLoad);
        }
        /// <summary>
        /// Throws ValidationException when the reply is missing and UnauthorizedAccessException
        /// when the caller is not its author; only the author's hide is saved.
        /// </summary>
        public void Hide(long organisationId, long loggedInUserContactId, long feedItemReplyId)
        {
            FeedItemReply feedItemReply = _unitOfWork.FeedItemReplies.GetById(organisationId, feedItemReplyId);
            if (feedItemReply == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            if (feedItemReply.ContactId != loggedInUserContactId)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            _unitOfWork.FeedItemReplies.Hide(organisationId, feedItemReplyId);
            _unitOfWork.SaveChanges();
        }




        /// <summary>
        /// Chooses NEW_ANNOUNCEMENT_REPLY for announcement items and NEW_CHAT_REPLY for the rest.
        /// Ids are written with the invariant culture so the attribute text does not vary by
        /// locale. Any exception is logged and swallowed, so the caller never sees a notification
        /// failure.
        /// </summary>
        private void GenerateNotification(FeedItemReply newReply)
        {
            try
            {
                this._notificationProcessorService.New(new NotificationMessage
                {
                    MessageType = (newReply.FeedItem.Type == "Announcement" ? "NEW_ANNOUNCEMENT_REPLY" : "NEW_CHAT_REPLY"),
                    Attributes = new Dictionary<string, string>
                    {
                        {"FeedItemReply.Id", newReply.Id.ToString(CultureInfo.InvariantCulture)},
                        {"Organisation.Id", newReply.OrganisationId.ToString(CultureInfo.InvariantCulture)},
                        {"BaseUrl", _unitOfWork.CurrentUser.BaseUrl}
                    }
                });
            }
            catch(Exception ex)
            {
                TraceLogger.LogError("Error creating notification for chat reply");
                TraceLogger.LogException(ex);
            }
        }
    }
}
