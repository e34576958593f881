/*
 * Copies one organisation's older portal content, project by project, into feed items:
 * announcement notes, chats and share sets each become a FeedItem with its contacts, likes,
 * documents and replies. MigrateData loads the organisation's projects and builds one mixed Feed
 * list per project through LoadExistingFeed. It hands that same list to MigrateComments,
 * MigrateChats and MigrateShareSets, and each keeps only its own kind. Note attachments are read
 * as bytes and stored again as new project documents, while share set documents are linked by
 * their existing ids. New rows go through the shared unit of work, which is saved once at the end.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Holds no state beyond the injected services. Each MigrateData call works on one organisation
    /// and relies on the unit of work to hold every created item until its single SaveChanges.
    /// </summary>
    public class PortalDataMigrationService : IPortalDataMigrationService
    {
        /// <summary>
        /// Every repository read and every FeedItem write in this class goes through this object,
        /// and SaveChanges and SuppressTimestampUpdate are set on it, so all migrated rows share
        /// its change tracking.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Used only to store converted note attachments as new project documents.
        /// </summary>
        private readonly IDocumentsService _documentService;
        private readonly IFeedItemService _feedService;
        /// <summary>
        /// Used only to fetch the raw bytes of a note attachment.
        /// </summary>
        private readonly INoteService _noteService;
        private readonly IPracticeDbContext _dbContext;

        /// <summary>
        /// Only assigns the injected services; no lookup or write happens until MigrateData is
        /// called.
        /// </summary>
        public PortalDataMigrationService(
            IDatabaseUnitOfWork unitOfWork,
            IDocumentsService documentsService,
            IPracticeDbContext dbContext,
            IFeedItemService feedService,
            INoteService noteService)
        {
            this._documentService = documentsService;
            this._unitOfWork = unitOfWork;
            this._feedService = feedService;
            this._noteService = noteService;
            this._dbContext = dbContext;
        }

        /// <summary>
        /// Runs for every project of organisationId. A failure anywhere is logged with the prefix
        /// of the current project and then handed to TraceLogger.LogErrorAndThrowException.
        /// </summary>
        public void MigrateData(long organisationId)
        {
            // Holds the prefix of the project being processed so the catch block can name it. It
            // stays empty if the failure comes before the first project starts, for example while
            // the projects are loading.
            string logMsg = string.Empty;
            try
            {
                TraceLogger.LogTrace($"Portal data migration - Org - {organisationId}. START");
                TraceLogger.LogTrace($"Portal data migration - Org - {organisationId}. LOAD PROJECTS");
                // Every project of the organisation is processed on its own, but all of them are
                // saved together at the end.
                var projects = _unitOfWork.Projects.All(organisationId);
                // Set before any FeedItem is created and not reset in this method. The migrated
                // rows carry CreatedDate and UpdatedDate copied from the source notes, chats and
                // share sets.
                _unitOfWork.SuppressTimestampUpdate = true;
                foreach (var project in projects)
                {
                    logMsg = $"Portal data migration - Org - {organisationId}. ProjectId - {project.Id}, Name - {project.Name} -";
                    TraceLogger.LogTrace($"{logMsg} START");

                    TraceLogger.LogTrace($"{logMsg} LOAD OLD FEED");
                    // One list per project that mixes announcements, chats and share sets. The
                    // list is never saved itself; the three Migrate methods only read it.
                    var feed = this.LoadExistingFeed(organisationId, project.Id);
                    // A project with no announcements, chats or share sets gets no feed items and
                    // never reaches the portal document folder lookup.
                    if (feed.Count == 0)
                    {
                        TraceLogger.LogTrace($"{logMsg} Feed empty - Nothing to migrate");
                        continue;
                    }

                    TraceLogger.LogTrace($"{logMsg} Migrating announcements");
                    // The three steps read the same feed list, and each filters it by whichever of
                    // Comment, Chat or ShareSet is set, so none depends on another's output. Their
                    // returned lists are not used here.
                    MigrateComments(organisationId, project.Id, feed);

                    TraceLogger.LogTrace($"{logMsg} Migrating chats");
                    MigrateChats(organisationId, project.Id, feed);

                    TraceLogger.LogTrace($"{logMsg} Migrating share sets");
                    MigrateShareSets(organisationId, project.Id, feed);

                    TraceLogger.LogTrace($"{logMsg} - Done");
                }

                // One save covers the whole organisation. If any project throws, this line is not
                // reached, so this call does not save the changes tracked for earlier projects.
                this._unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                // logMsg still names the last project that started, so the trace points at where
                // the migration stopped.
                TraceLogger.LogTrace($"{logMsg} Exception in migration. [{ex.Message}] [STACK-TRACE {ex.StackTrace}]");
                TraceLogger.LogErrorAndThrowException(ex);
            }
        }

        /// <summary>
        /// Loads list of existing feed (notes and chats) against the project
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <returns>List of feed (announcement notes, chats and share sets) against the project</returns>
        private List<Feed> LoadExistingFeed(long organisationId, long projectId)
        {
            // Each Feed entry gets exactly one of Comment, Chat or ShareSet set, together with the
            // source row's Created and Updated values. The Migrate methods rely on this to split
            // the list.
            var feed = new List<Feed>();

            // Active and inactive notes come from two calls that differ only in ActiveId. This way
            // inactive announcements are migrated too, and each keeps its own IsActive value.
            var notes = this._unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria { OrganisationId = organisationId, PortalId = projectId, ChatId = projectId, PageSize = -1, ActiveId = 1 });
            var inActiveNotes = this._unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria { OrganisationId = organisationId, PortalId = projectId, ChatId = projectId, PageSize = -1, ActiveId = 0 });
            var existingAnnouncements = new List<Note>();
            // Items may be null on either result, so each is checked before it is added.
            if (notes.Items != null)
            {
                existingAnnouncements.AddRange(notes.Items.ToList());
            }
            if (inActiveNotes.Items != null)
            {
                existingAnnouncements.AddRange(inActiveNotes.Items.ToList());
            }
            // An announcement is a note with at least one link that has no ChatContactId. Example:
            // a note linked with ChatContactId null and 42 is kept, and one linked only with 42 is
            // dropped. A note with no links is also dropped, because Any is false on an empty set.
            existingAnnouncements = existingAnnouncements.Where(eachComment => eachComment.NoteLinks.Any(eachLink => eachLink.ChatContactId == null)).ToList();
            existingAnnouncements.ToList().ForEach(c =>
            {
                var annonucement = new Feed
                {
                    CommentId = c.Id,
                    UpdatedBy = c.UpdatedBy,
                    UpdatedDate = c.UpdatedDate,
                    CreatedBy = c.CreatedBy,
                    CreatedDate = c.CreatedDate,
                    Comment = c
                };

                feed.Add(annonucement);
            });

            // Chats come from a separate query and are added after the announcements, with
            // CommentId set from the chat's own Id.
            this._unitOfWork.Notes.GetAllChats(organisationId, projectId).ForEach(c =>
            {
                var chat = new Feed
                {
                    CommentId = c.Id,
                    UpdatedBy = c.UpdatedBy,
                    UpdatedDate = c.UpdatedDate,
                    CreatedBy = c.CreatedBy,
                    CreatedDate = c.CreatedDate,
                    Chat = c
                };

                feed.Add(chat);
            });

            // Share sets carry ShareSetId instead of CommentId, and MigrateShareSets later reads
            // ShareSetId.Value to load their replies.
            this._unitOfWork.ShareSets.GetByProjectId(organisationId, projectId).ToList().ForEach(c =>
            {
                var shareset = new Feed
                {
                    ShareSetId = c.Id,
                    UpdatedBy = c.UpdatedBy,
                    UpdatedDate = c.UpdatedDate,
                    CreatedBy = c.CreatedBy,
                    CreatedDate = c.CreatedDate,
                    ShareSet = c
                };

                feed.Add(shareset);
            });

            return feed;
        }

        /// <summary>
        /// Migrates chats as feed items
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="feed">List of existing feed</param>
        /// <returns>List of migrated feed items</returns>
        private List<FeedItem> MigrateChats(long organisationId, long projectId, List<Feed> feed)
        {
            // Only entries built from GetAllChats have Chat set.
            var chats = feed.Where(eachFeedItem => eachFeedItem.Chat != null).ToList();
            // Fetched once per call and used as the security level of every document this method
            // creates.
            var securityLevel = this._unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
            var feedItems = new List<FeedItem>();
            if (chats.Count == 0)
            {
                return feedItems;
            }

            chats.ForEach(eachChat =>
            {
                // ContactId comes from the chat itself. It is also passed as the contact for every
                // document converted from the chat and from its matched first comment.
                var feedItem = new FeedItem
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    ContactId = eachChat.Chat.ContactId,
                    UpdatedBy = eachChat.UpdatedBy,
                    UpdatedDate = eachChat.UpdatedDate,
                    CreatedBy = eachChat.CreatedBy,
                    CreatedDate = eachChat.CreatedDate,
                    Message = eachChat.Chat.Text,
                    Subject = eachChat.Chat.Subject,
                    IsActive = eachChat.Chat.IsActive,
                    Type = "Chat"
                };

                if (eachChat.Chat.NoteLikes != null)
                {
                    // Passing feedItem with a null reply marks these as likes of the feed item
                    // rather than of a reply.
                    feedItem.FeedItemLikes = this.MapFeedItemLikes(projectId, feedItem, null, eachChat.Chat.NoteLikes.ToList());
                }

                if (eachChat.Chat.NoteLinks != null)
                {
                    feedItem.FeedContacts = new List<FeedContact>();

                    // Only links with a ChatContactId name recipients; links without one are what
                    // made a note an announcement in LoadExistingFeed.
                    var chatContactIds = eachChat.Chat.NoteLinks.Where(eachLink => eachLink.ChatContactId != null).Select(eachLink => eachLink.ChatContactId.Value).ToList();
                    // Recipients are the project's contact rows for those contacts, limited to
                    // active rows that are not stage managers.
                    var projectContacts = this._unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, chatContactIds).Where(eachProjectContact => eachProjectContact.IsActive && !eachProjectContact.IsStageManager).ToList();
                    var uniqueChatContacts = new List<long>();

                    //
                    // Due to data flaw, it looks may be having multiple dynamic contacts with same accepted receipients
                    // username. This is because of bulk share invitation service which keeps generating dynamic
                    // contact for accepted receipient 
                    //
                    foreach (var projectContact in projectContacts)
                    {
                        // Keeps the first project contact for each PersonnelContactId, in the
                        // order the rows were returned. Example: rows with PersonnelContactId 7, 7
                        // and 9 give two FeedContacts, one for the first 7 and one for 9.
                        if (!uniqueChatContacts.Contains(projectContact.PersonnelContactId.Value))
                        {
                            uniqueChatContacts.Add(projectContact.PersonnelContactId.Value);
                            var feedContact = new FeedContact
                            {
                                OrganisationId = organisationId,
                                ProjectId = projectId,
                                ProjectContactId = projectContact.Id,
                                FeedItem = feedItem,
                                UpdatedBy = feedItem.UpdatedBy,
                                UpdatedDate = feedItem.UpdatedDate,
                                CreatedBy = feedItem.CreatedBy,
                                CreatedDate = feedItem.CreatedDate
                            };

                            feedItem.FeedContacts.Add(feedContact);
                        }
                    }
                }

                // Always created, unlike in MigrateComments, because the first-comment handling
                // below may add documents to it even when the chat has none of its own.
                feedItem.Documents = new List<FeedDocument>();

                if (eachChat.Chat.NoteDocuments != null)
                {
                    foreach (var eachNoteDocument in eachChat.Chat.NoteDocuments)
                    {
                        // A null result means the note document had no attachment bytes. That
                        // document is skipped and the loop goes on with the rest.
                        var convertedProjectDocument = this.CreateProjectDocumentFromNoteDocument(projectId, feedItem.ContactId, securityLevel.Id, eachNoteDocument);
                        if (convertedProjectDocument == null)
                        {
                            continue;
                        }

                        var feedDocument = new FeedDocument
                        {
                            OrganisationId = organisationId,
                            ProjectId = projectId,
                            DocumentId = convertedProjectDocument.Id,
                            DocumentVersionId = convertedProjectDocument.DocumentVersions.FirstOrDefault().Id,
                            FeedItem = feedItem,
                            CreatedBy = eachNoteDocument.CreatedBy,
                            CreatedDate = eachNoteDocument.CreatedDate,
                            UpdatedBy = eachNoteDocument.UpdatedBy,
                            UpdatedDate = eachNoteDocument.UpdatedDate,
                        };

                        feedItem.Documents.Add(feedDocument);
                    }
                }

                if (eachChat.Chat.NoteComments != null)
                {
                    ////
                    //// When the first comment is added by the same user on the chat, it is stored in dbo.Note with same values as Note, 
                    //// because of which it shows twice for the first comment (one is the chat and another one as comment)
                    //// Looks like a flaw which should have stored only when a user is trying to bump the chat
                    //// so reusing that data to prevent this flaw
                    ////
                    feedItem.Replies = new List<FeedItemReply>();

                    // Takes the earliest comment by CreatedDate. It counts as a copy of the chat
                    // only when the author, the calendar day and the text all match.
                    var firstComment = eachChat.Chat.NoteComments.OrderBy(eachComment => eachComment.CreatedDate).FirstOrDefault();
                    List<NoteComment> restComments;
                    // Example: a chat by user A with text "Hi" and a first comment by A later that
                    // same day with text "Hi" match. That comment is not migrated as a reply, and
                    // its documents join the chat's own. A first comment by A with text "Hi again"
                    // becomes a normal reply.
                    if (firstComment != null &&
                        firstComment.CreatedBy == eachChat.CreatedBy &&
                        firstComment.CreatedDate.Date == eachChat.CreatedDate.Date &&
                        firstComment.Text == eachChat.Chat.Text)
                    {
                        // Excludes only the matched comment, by Id, so any other comment stays a
                        // reply even if its text is the same.
                        restComments = eachChat.Chat.NoteComments.Where(eachComment => eachComment.Id != firstComment.Id).ToList();
                        if (firstComment.NoteDocuments != null)
                        {
                            foreach (var firstCommentNoteDocument in firstComment.NoteDocuments)
                            {
                                // The first comment's documents are owned by the chat's contact,
                                // because they are attached to the chat item rather than to a
                                // reply.
                                var convertedProjectDocument = this.CreateProjectDocumentFromNoteDocument(projectId, feedItem.ContactId, securityLevel.Id, firstCommentNoteDocument);
                                if (convertedProjectDocument == null)
                                {
                                    continue;
                                }

                                var feedDocument = new FeedDocument
                                {
                                    OrganisationId = organisationId,
                                    ProjectId = projectId,
                                    DocumentId = convertedProjectDocument.Id,
                                    DocumentVersionId = convertedProjectDocument.DocumentVersions.FirstOrDefault().Id,
                                    FeedItem = feedItem,
                                    CreatedBy = firstCommentNoteDocument.CreatedBy,
                                    CreatedDate = firstCommentNoteDocument.CreatedDate,
                                    UpdatedBy = firstCommentNoteDocument.UpdatedBy,
                                    UpdatedDate = firstCommentNoteDocument.UpdatedDate,
                                };

                                feedItem.Documents.Add(feedDocument);
                            }
                        }
                    }
                    else
                    {
                        // No copy was found, so every comment, including the earliest, becomes a
                        // reply.
                        restComments = eachChat.Chat.NoteComments.ToList();
                    }

                    foreach (var eachComment in restComments)
                    {
                        // The result is null when the comment's contact cannot be found. Such
                        // comments are dropped together with their documents.
                        var reply = this.MapNoteCommentToFeedReply(projectId, securityLevel.Id, eachComment);
                        if (reply != null)
                        {
                            reply.FeedItem = feedItem;
                            feedItem.Replies.Add(reply);
                        }
                    }
                }

                // Create receives the whole graph of contacts, likes, documents and replies
                // through feedItem's collections.
                var newFeedItem = this._unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);
                // Set again on the object Create returns, so that object ends up with the chat's
                // IsActive whatever Create assigned.
                newFeedItem.IsActive = eachChat.Chat.IsActive;
                feedItems.Add(newFeedItem);
            });

            return feedItems;
        }

        /// <summary>
        /// Migrate comments as feed items
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="feed">List of existing feed</param>
        /// <returns>List of migrated feed items</returns>
        private List<FeedItem> MigrateComments(long organisationId, long projectId, List<Feed> feed)
        {
            // Only entries built from announcement notes have Comment set.
            var comments = feed.Where(eachFeedItem => eachFeedItem.Comment != null).ToList();
            var securityLevel = this._unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
            var feedItems = new List<FeedItem>();
            if (comments.Count == 0)
            {
                return feedItems;
            }

            comments.ForEach(eachComment =>
            {
                // Announcements have no subject, so Subject is set to an empty string rather than
                // left null.
                var feedItem = new FeedItem
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    UpdatedBy = eachComment.UpdatedBy,
                    UpdatedDate = eachComment.UpdatedDate,
                    CreatedBy = eachComment.CreatedBy,
                    CreatedDate = eachComment.CreatedDate,
                    Message = eachComment.Comment.Text,
                    Subject = string.Empty,
                    ContactId = eachComment.Comment.ContactId,
                    IsActive = eachComment.Comment.IsActive,
                    Type = "Announcement"
                };

                // Likes attach to the feed item itself, as they do for chats.
                if (eachComment.Comment.NoteLikes != null)
                {
                    feedItem.FeedItemLikes = this.MapFeedItemLikes(projectId, feedItem, null, eachComment.Comment.NoteLikes.ToList());
                }

                if (eachComment.Comment.NoteDocuments != null)
                {
                    // Unlike for chats, Documents and Replies stay null when the source collection
                    // is null.
                    feedItem.Documents = new List<FeedDocument>();

                    foreach (var eachNoteDocument in eachComment.Comment.NoteDocuments)
                    {
                        var convertedProjectDocument = this.CreateProjectDocumentFromNoteDocument(projectId, feedItem.ContactId, securityLevel.Id, eachNoteDocument);
                        if (convertedProjectDocument == null)
                        {
                            continue;
                        }

                        var feedDocument = new FeedDocument
                        {
                            OrganisationId = organisationId,
                            ProjectId = projectId,
                            DocumentId = convertedProjectDocument.Id,
                            DocumentVersionId = convertedProjectDocument.DocumentVersions.FirstOrDefault().Id,
                            FeedItem = feedItem,
                            CreatedBy = eachNoteDocument.CreatedBy,
                            CreatedDate = eachNoteDocument.CreatedDate,
                            UpdatedBy = eachNoteDocument.UpdatedBy,
                            UpdatedDate = eachNoteDocument.UpdatedDate,
                        };

                        feedItem.Documents.Add(feedDocument);
                    }
                }

                if (eachComment.Comment.NoteComments != null)
                {
                    feedItem.Replies = new List<FeedItemReply>();

                    // Every comment becomes a reply, because announcements get no first-comment
                    // check.
                    foreach (var eachNoteComment in eachComment.Comment.NoteComments)
                    {
                        var feedItemReply = this.MapNoteCommentToFeedReply(projectId, securityLevel.Id, eachNoteComment);
                        if (feedItemReply != null)
                        {
                            feedItemReply.FeedItem = feedItem;
                            feedItem.Replies.Add(feedItemReply);
                        }
                    }
                }

                // As in MigrateChats, IsActive is reassigned on Create's result so that the
                // returned item keeps the announcement's value.
                var newFeedItem = this._unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);
                newFeedItem.IsActive = eachComment.Comment.IsActive;
                feedItems.Add(newFeedItem);
            });

            return feedItems;
        }

        /// <summary>
        /// Migrates share sets as feed items
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="feed">List of existing feed</param>
        /// <returns>List of migrated feed items</returns>
        private List<FeedItem> MigrateShareSets(long organisationId, long projectId, List<Feed> feed)
        {
            // Only entries built from share sets have ShareSet set.
            var shareSets = feed.Where(eachFeedItem => eachFeedItem.ShareSet != null).ToList();
            var securityLevel = this._unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
            var feedItems = new List<FeedItem>();
            if (shareSets.Count == 0)
            {
                return feedItems;
            }

            shareSets.ForEach(eachShareSet =>
            {
                // The feed item needs a contact, so the share set's CreatedBy username is resolved
                // to one. Without a match, the share set is skipped and the lambda returns to take
                // the next one.
                var createdByContact = this._unitOfWork.Contacts.GetContactByUserName(organisationId, eachShareSet.CreatedBy);
                if (createdByContact == null)
                {
                    TraceLogger.LogTrace($"Migrating chats -> Unable to find user with username -> {eachShareSet.CreatedBy}.. Shareset migration skipped");
                    return;
                }

                // Share sets become Chat items, with the share set's title as Subject and its
                // description as Message.
                var feedItem = new FeedItem
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    Type = "Chat",
                    ContactId = createdByContact.Id,
                    Subject = eachShareSet.ShareSet.Title,
                    Message = eachShareSet.ShareSet.Description,
                    IsActive = eachShareSet.ShareSet.IsActive,
                    UpdatedBy = eachShareSet.UpdatedBy,
                    UpdatedDate = eachShareSet.UpdatedDate,
                    CreatedBy = eachShareSet.CreatedBy,
                    CreatedDate = eachShareSet.CreatedDate,
                };

                List<ProjectContact> projectContacts = null;
                // When the share set is shared with all, the recipients are every active contact
                // row of the project that is not a stage manager. Otherwise they are exactly the
                // rows listed on the share set, looked up by project contact id with no active or
                // stage manager filter.
                if (eachShareSet.ShareSet.IsSharedWithAll)
                {
                    projectContacts = this._unitOfWork.ProjectContacts.All(organisationId, projectId).ToList();
                    projectContacts = projectContacts.Where(eachParticipant => eachParticipant.IsActive && !eachParticipant.IsStageManager).ToList();
                }
                else
                {
                    var shareSetParticipants = eachShareSet.ShareSet.ShareSetProjectContacts.Select(eachShareSetProjectContact => eachShareSetProjectContact.ProjectContactId).ToList();
                    projectContacts = this._unitOfWork.ProjectContacts.GetMultipleById(organisationId, projectId, shareSetParticipants).ToList();
                }

                // The creator is also added as a recipient, through one of their project contact
                // rows.
                var projectContactsForCreatedByUser = this._unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { createdByContact.Id });
                if (projectContactsForCreatedByUser.Count > 0)
                {
                    // Prefers a row where the creator is a manager and not a stage manager, and
                    // otherwise takes any row that is not a stage manager. If every row is a stage
                    // manager row, the creator is not added.
                    var projectContactForCreatedByUser = projectContactsForCreatedByUser.Where(eachContact => !eachContact.IsStageManager && eachContact.IsManager).FirstOrDefault();
                    if (projectContactForCreatedByUser == null)
                    {
                        projectContactForCreatedByUser = projectContactsForCreatedByUser.Where(eachContact => !eachContact.IsStageManager).FirstOrDefault();
                    }

                    if (projectContactForCreatedByUser != null)
                    {
                        projectContacts.Add(projectContactForCreatedByUser);
                    }
                }

                if (projectContacts != null)
                {
                    feedItem.FeedContacts = new List<FeedContact>();
                    projectContacts.ForEach(eachParticipant =>
                    {
                        feedItem.FeedContacts.Add(new FeedContact
                        {
                            OrganisationId = organisationId,
                            ProjectId = projectId,
                            ProjectContactId = eachParticipant.Id,
                            FeedItem = feedItem,
                            UpdatedBy = feedItem.UpdatedBy,
                            UpdatedDate = feedItem.UpdatedDate,
                            CreatedBy = feedItem.CreatedBy,
                            CreatedDate = feedItem.CreatedDate
                        });
                    });
                }

                // The replies are the notes attached to the share set, private ones included.
                var shareSetReplies = this._unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria { ShareSetId = eachShareSet.ShareSetId.Value, IncludePrivate = true, PageSize = -1 });
                feedItem.Replies = new List<FeedItemReply>();
                shareSetReplies.Items.ToList().ForEach(eachShareSetReply =>
                {
                    // Unlike MapNoteCommentToFeedReply, ContactId is copied from the note without
                    // looking the contact up, so no reply is dropped here.
                    var feedItemReply = new FeedItemReply
                    {
                        OrganisationId = organisationId,
                        ProjectId = projectId,
                        UpdatedBy = eachShareSetReply.UpdatedBy,
                        UpdatedDate = eachShareSetReply.UpdatedDate,
                        FeedItem = feedItem,
                        ContactId = eachShareSetReply.ContactId,
                        ReplyMessage = eachShareSetReply.Text,
                        CreatedBy = eachShareSetReply.CreatedBy,
                        CreatedDate = eachShareSetReply.CreatedDate,
                        IsActive = eachShareSetReply.IsActive,
                    };

                    if (eachShareSetReply.NoteDocuments != null)
                    {
                        feedItemReply.FeedDocuments = new List<FeedDocument>();
                        eachShareSetReply.NoteDocuments.ToList().ForEach(eachNoteDocument =>
                        {
                            // Converted attachments are owned by the reply's contact. A note
                            // document with no attachment bytes is skipped by returning from the
                            // inner lambda.
                            var convertedProjectDocument = this.CreateProjectDocumentFromNoteDocument(projectId, feedItemReply.ContactId, securityLevel.Id, eachNoteDocument);
                            if (convertedProjectDocument == null)
                            {
                                return;
                            }

                            var feedDocument = this.MapNoteDocumentToFeedDocument(projectId, eachNoteDocument, convertedProjectDocument);

                            feedItemReply.FeedDocuments.Add(feedDocument);
                        });
                    }

                    if (eachShareSetReply.NoteLikes != null)
                    {
                        // A null feedItem with a reply set makes these likes of the reply, and
                        // MapFeedItemLikes then takes OrganisationId and the fallback contact from
                        // the reply.
                        feedItemReply.FeedItemReplyLikes = this.MapFeedItemLikes(projectId, null, feedItemReply, eachShareSetReply.NoteLikes.ToList());
                    }

                    feedItem.Replies.Add(feedItemReply);
                });

                // Share set documents already exist as project documents, so their DocumentId and
                // DocumentVersionId are reused and no file is read or stored.
                if (eachShareSet.ShareSet.ShareSetDocuments != null)
                {
                    feedItem.Documents = new List<FeedDocument>();
                    eachShareSet.ShareSet.ShareSetDocuments.ToList().ForEach(eachShareSetDocument =>
                    {
                        feedItem.Documents.Add(new FeedDocument
                        {
                            OrganisationId = organisationId,
                            ProjectId = projectId,
                            FeedItem = feedItem,
                            DocumentId = eachShareSetDocument.DocumentId,
                            DocumentVersionId = eachShareSetDocument.DocumentVersionId,
                            UpdatedBy = eachShareSetDocument.UpdatedBy,
                            UpdatedDate = eachShareSetDocument.UpdatedDate,
                            CreatedBy = eachShareSetDocument.CreatedBy,
                            CreatedDate = eachShareSetDocument.CreatedDate
                        });
                    });
                }

                // The list gets the locally built feedItem, not the value Create returns. IsActive
                // is not reassigned after Create here, unlike in the other two Migrate methods.
                feedItems.Add(feedItem);
                this._unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);
            });

            return feedItems;
        }

        /// <summary>
        /// Maps feed item likes
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="feedItem">Feed Item</param>
        /// <param name="feedItemReply">Feed Item Reply</param>
        /// <param name="likes">Likes</param>
        /// <returns>Mapped Feed Items Likes</returns>
        private List<FeedItemLike> MapFeedItemLikes(long projectId, FeedItem feedItem, FeedItemReply feedItemReply, List<NoteLike> likes)
        {
            // Produces one FeedItemLike per NoteLike, in the same order, and an empty list for
            // empty input. Each like costs one contact lookup by username.
            var feedItemLikes = new List<FeedItemLike>();

            likes.ForEach(eachLike =>
            {
                // ContactId comes from the contact whose username created the like, falling back
                // to the owning item or reply when none is found. A
                // feedItem of null means the like belongs to feedItemReply, so exactly one of the
                // two must be non-null.
                var feedItemLike = new FeedItemLike
                {
                    OrganisationId = feedItem == null ? feedItemReply.OrganisationId : feedItem.OrganisationId,
                    ProjectId = projectId,
                    ContactId = this._unitOfWork.Contacts.GetContactByUserName(feedItem == null ? feedItemReply.OrganisationId : feedItem.OrganisationId, eachLike.CreatedBy)?.Id ?? (feedItem == null ? feedItemReply.ContactId : feedItem.ContactId),
                    FeedItem = feedItem,
                    FeedItemReply = feedItemReply,
                    CreatedBy = eachLike.CreatedBy,
                    CreatedDate = eachLike.CreatedDate,
                    UpdatedBy = eachLike.UpdatedBy,
                    UpdatedDate = eachLike.UpdatedDate
                };

                feedItemLikes.Add(feedItemLike);
            });

            return feedItemLikes;
        }

        /// <summary>
        /// Maps note comment to feed item reply
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="userSecurityLevelId">User Security Level</param>
        /// <param name="noteComment">Note Comment</param>
        /// <returns>Mapped Feed Item Reply</returns>
        private FeedItemReply MapNoteCommentToFeedReply(long projectId, long userSecurityLevelId, NoteComment noteComment)
        {
            // When GetById returns null, null is returned and every caller drops the comment.
            var contact = this._unitOfWork.Contacts.GetById(noteComment.OrganisationId, noteComment.ContactId);
            if (contact == null)
            {
                return null;
            }

            // FeedItem is left unset here because each caller links the reply to its own feed
            // item.
            var feedItemReply = new FeedItemReply
            {
                OrganisationId = noteComment.OrganisationId,
                ProjectId = projectId,
                ReplyMessage = noteComment.Text,
                ContactId = contact.Id,
                UpdatedBy = noteComment.UpdatedBy,
                UpdatedDate = noteComment.UpdatedDate,
                CreatedBy = noteComment.CreatedBy,
                CreatedDate = noteComment.CreatedDate,
                IsActive = noteComment.IsActive
            };

            if (noteComment.NoteDocuments != null)
            {
                feedItemReply.FeedDocuments = new List<FeedDocument>();
                foreach (var eachNoteDocument in noteComment.NoteDocuments)
                {
                    // Documents are owned by the comment's contact and use the security level id
                    // the caller passed in.
                    var convertedProjectDocument = this.CreateProjectDocumentFromNoteDocument(projectId, contact.Id, userSecurityLevelId, eachNoteDocument);
                    if (convertedProjectDocument == null)
                    {
                        continue;
                    }

                    var feedDocument = this.MapNoteDocumentToFeedDocument(projectId, eachNoteDocument, convertedProjectDocument);

                    // MapNoteDocumentToFeedDocument sets neither parent, so the reply is linked
                    // here.
                    feedDocument.FeedItemReply = feedItemReply;
                    feedItemReply.FeedDocuments.Add(feedDocument);
                }
            }

            return feedItemReply;
        }

        /// <summary>
        /// Maps note document to feed document
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="noteDocument">Note Document</param>
        /// <param name="convertedProjectDocument">Converted Project Document</param>
        /// <returns>Maps feed document</returns>
        private FeedDocument MapNoteDocumentToFeedDocument(long projectId, NoteDocument noteDocument, Document convertedProjectDocument)
        {
            // Takes the first version id in DocumentVersions, with OrganisationId from the note
            // document. FeedItem and FeedItemReply are left for the caller to set.
            return new FeedDocument
            {
                OrganisationId = noteDocument.OrganisationId,
                ProjectId = projectId,
                DocumentId = convertedProjectDocument.Id,
                DocumentVersionId = convertedProjectDocument.DocumentVersions.FirstOrDefault().Id,
                CreatedBy = noteDocument.CreatedBy,
                CreatedDate = noteDocument.CreatedDate,
                UpdatedBy = noteDocument.UpdatedBy,
                UpdatedDate = noteDocument.UpdatedDate
            };
        }

        /// <summary>
        /// Creates a project document from note document
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="createdByContactId">Contact Id against which to create the project document</param>
        /// <param name="securityLevelId">Security Level Id</param>
        /// <param name="noteDocument">Note Document</param>
        /// <returns>Created Project Document</returns>
        private Document CreateProjectDocumentFromNoteDocument(long projectId, long createdByContactId, long securityLevelId, NoteDocument noteDocument)
        {
            // Attachment bytes are fetched by the note document's own id and organisation. A null
            // result means there is nothing to convert, and every caller skips the document in
            // that case.
            var attachment = this._noteService.GetAttachment(noteDocument.OrganisationId, noteDocument.Id);
            if (attachment == null)
            {
                return null;
            }

            // The stream is disposed when this block ends, so AddDocument has to finish with it
            // before it returns.
            using (var stream = new MemoryStream(attachment))
            {
                stream.Position = 0;

                // Looked up again for every converted document. The folder's name is passed as the
                // path and its id as the folder.
                var folder = this.GetPortalDocumentFolder(noteDocument.OrganisationId, projectId);

                // The new document takes the note document's file name along with the contact and
                // security level the caller chose; staffId is passed as null.
                var document = this._documentService.AddDocument(
                    organisationId: noteDocument.OrganisationId,
                    projectId: projectId,
                    contactId: createdByContactId,
                    staffId: null,
                    fileName: noteDocument.FileNameWithExtension,
                    path: folder.Name,
                    folderId: folder.Id,
                    securityLevelId: securityLevelId,
                    stream: stream);

                return document;
            }
        }

        /// <summary>
        /// Gets Portals Document Folder. If not exits, it wil automatically create one
        /// </summary>
        /// <param name="organisationId">Organisation Id</param>
        /// <param name="projectId">Project Id</param>
        /// <returns>Portals Document Folder</returns>
        private Folder GetPortalDocumentFolder(long organisationId, long projectId)
        {
            // Returns the project's existing portal document folder, or creates one when the
            // lookup finds none. Callers use only its Name and Id.
            var portalDocumentFolder = this._unitOfWork.Folders.GetPortalDocumentFolderByProjectId(organisationId, projectId);
            if (portalDocumentFolder == null)
            {
                return this._unitOfWork.Folders.CreatePortalDocumentFolder(organisationId, projectId, 1);
            }

            return portalDocumentFolder;
        }
    }
}
