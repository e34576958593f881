/*
 * Reads and writes feed items (announcements, chats, invoice and transmittal posts) and the rows
 * linked to them (contacts, documents, likes) through a shared `IPracticeDbContext`. Every method
 * works only on that context, and none here calls `SaveChanges`, so adds, removals and flag
 * changes take effect only when the caller saves the context. Most queries are scoped by
 * organisation and project. Announcements are visible to the whole project, while chat-style items
 * are visible only to their creator or to project contacts listed in `FeedContacts`. The paged
 * feed and document queries build up `IQueryable` filters step by step and page the final result
 * through `ToPagingList`.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class FeedItemsRepository : IFeedItemsRepository
    {
        /// <summary>
        /// The context is shared with the caller, who owns its lifetime and decides when tracked
        /// changes are saved.
        /// </summary>
        private IPracticeDbContext _context;

        public FeedItemsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Overwrites any organisation, project and active flag sent in `feedItem`, so callers
        /// cannot file an item under another project or create it hidden. The returned entity is
        /// the one now tracked as Added.
        /// </summary>
        public FeedItem Create(long organisationId, long projectId, FeedItem feedItem)
        {
            feedItem.ProjectId = projectId;
            feedItem.OrganisationId = organisationId;
            feedItem.IsActive = true;

            var returnedFeedItem = _context.FeedItems.Add(feedItem);

            // Contacts reachable from the item are added with it as part of the same graph, so
            // they get the same organisation and project as the item. Because nothing is saved
            // yet, stamping them after the `Add` call is still picked up on save.
            if (feedItem.FeedContacts != null)
            {
                feedItem.FeedContacts.ToList().ForEach(eachContact =>
                {
                    eachContact.OrganisationId = organisationId;
                    eachContact.ProjectId = projectId;
                });
            }

            return returnedFeedItem;
        }

        /// <summary>
        /// Scoped to the organisation and eagerly loads invoices, documents, contacts and replies.
        /// It returns null when the id belongs to another organisation. Inactive (hidden) items are
        /// still returned.
        /// </summary>
        public FeedItem GetById(long organisationId, long feedItemId)
        {
            return _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId && eachFeedItem.Id == feedItemId)
                .Include(eachFeedItem => eachFeedItem.Invoices)
                .Include(eachFeedItem => eachFeedItem.Documents)
                .Include(eachFeedItem => eachFeedItem.FeedContacts)
                .Include(eachFeedItem => eachFeedItem.Replies)
                .FirstOrDefault();
        }

        /// <summary>
        /// Looks up by id alone, with no organisation check and no related collections loaded.
        /// </summary>
        public FeedItem GetById(long feedItemId)
        {
            return _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.Id == feedItemId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the feed item is not found in this organisation, so nothing is added.
        /// Otherwise the new attachment takes its project from the feed item rather than from the
        /// caller, and it is linked to the item itself, not to a reply.
        /// </summary>
        public FeedDocument AttachDocument(long organisationId, long feedItemId, long documentId, long documentVersionId)
        {
            var feedItem = GetById(organisationId, feedItemId);
            if (feedItem == null)
                return null;

            var feedDocument = new FeedDocument
            {
                OrganisationId = organisationId,
                ProjectId = feedItem.ProjectId,
                DocumentId = documentId,
                DocumentVersionId = documentVersionId,
                FeedItemId = feedItem.Id
            };

            return _context.FeedDocuments.Add(feedDocument);
        }

        /// <summary>
        /// Goes through the `FeedInvoices` link rows, so it finds the feed item that posted the
        /// invoice. If several items link the same invoice, the database decides which one is
        /// first.
        /// </summary>
        public FeedItem GetForInvoice(long organisationId, long projectId, long invoiceId)
        {
            return _context.FeedInvoices
                .Where(eachFeedInvoice => eachFeedInvoice.OrganisationId == organisationId && eachFeedInvoice.ProjectId == projectId && eachFeedInvoice.InvoiceId == invoiceId)
                .Select(eachFeedItem => eachFeedItem.FeedItem)
                .FirstOrDefault();
        }

        public IPagingList<FeedItem> GetPagedByProject(long organisationId, ProjectContact currentUserProjectContact, FeedPagingCriteria feedPagingCriteria)
        {
            // "SHARE" is not a stored type. It means every type, but only items that have
            // attachments. The flag records this before `ItemType` is cleared, which also changes
            // the caller's criteria object.
            bool? getAnnouncementsWithAttachments = null;
            if (feedPagingCriteria.ItemType == "SHARE")
            {
                getAnnouncementsWithAttachments = true;
            }
            if (feedPagingCriteria.ItemType == "SHARE")
            {
                feedPagingCriteria.ItemType = string.Empty;
            }
            IQueryable<FeedItem> announcementItems = null;

            // get announcements
            if (string.IsNullOrWhiteSpace(feedPagingCriteria.ItemType) || feedPagingCriteria.ItemType == "Announcement")
            {
                announcementItems = _context.FeedItems.Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId && eachFeedItem.ProjectId == feedPagingCriteria.ProjectId && eachFeedItem.IsActive == true && eachFeedItem.Type == "Announcement");
                if (getAnnouncementsWithAttachments == true)
                {
                    announcementItems = announcementItems.Where(eachFeedItem => eachFeedItem.Documents.Any() == true);
                }
            }

            // Maps the requested type to the chat-style types to fetch. For "Announcement" or an
            // unrecognised value the list stays empty and the chat branch below is skipped. An
            // unrecognised value then yields an empty page.
            var chatTypesToInclude = new List<string>();
            if (string.IsNullOrWhiteSpace(feedPagingCriteria.ItemType))
            {
                chatTypesToInclude.Add("Chat");
                chatTypesToInclude.Add("Invoice");
                chatTypesToInclude.Add("Transmittal");
            }
            else if (feedPagingCriteria.ItemType == "Chat")
            {
                chatTypesToInclude.Add("Chat");
            }
            else if (feedPagingCriteria.ItemType == "Invoice")
            {
                chatTypesToInclude.Add("Invoice");
            }
            else if (feedPagingCriteria.ItemType == "Transmittal")
            {
                chatTypesToInclude.Add("Transmittal");
            }

            IQueryable<FeedItem> chatItems = null;
            // get chats (where I am the creator)
            if (currentUserProjectContact != null && chatTypesToInclude.Count > 0)
            {
                // Items the user created are matched on the personnel contact id, while items the
                // user was added to (below) are matched on the project contact id. The two ids
                // come from different tables.
                chatItems = _context.FeedItems.Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId && eachFeedItem.ProjectId == feedPagingCriteria.ProjectId && chatTypesToInclude.Contains(eachFeedItem.Type) == true && eachFeedItem.ContactId == currentUserProjectContact.PersonnelContactId.Value && eachFeedItem.IsActive == true);

                // get chats (where I am a contact
                var otheritems = _context.FeedContacts
                    .Where(eachFeedContact => eachFeedContact.OrganisationId == organisationId && eachFeedContact.ProjectId == feedPagingCriteria.ProjectId && chatTypesToInclude.Contains(eachFeedContact.FeedItem.Type) == true && eachFeedContact.ProjectContactId == currentUserProjectContact.Id && eachFeedContact.FeedItem.IsActive == true)
                    .Select(eachFeedContact => eachFeedContact.FeedItem);

                // With "SHARE" both private queries get the same has-attachments filter as
                // announcements, before they are combined.
                if (getAnnouncementsWithAttachments == true)
                {
                    chatItems = chatItems.Where(eachFeedItem => eachFeedItem.Documents.Any() == true);
                    otheritems = otheritems.Where(eachFeedItem => eachFeedItem.Documents.Any() == true);
                }

                // `Union` removes duplicates, so a chat the user both created and belongs to
                // appears once.
                chatItems = chatItems.Union(otheritems);

                if (announcementItems == null)
                {
                    announcementItems = chatItems;
                }
                else
                {
                    announcementItems = announcementItems.Union(chatItems);
                }
            }

            // Search is a case-sensitivity-dependent `Contains` run in the database across
            // subject, message, replies, attachment file names (name plus extension), creator,
            // chat members, and invoice or transmittal numbers.
            if (announcementItems != null && !string.IsNullOrWhiteSpace(feedPagingCriteria.SearchText))
            {
                announcementItems = announcementItems.Where(eachFeedItem =>
                    (eachFeedItem.Subject != null && eachFeedItem.Subject.Contains(feedPagingCriteria.SearchText) == true) // announcement/chat subject
                    || (eachFeedItem.Message != null && eachFeedItem.Message.Contains(feedPagingCriteria.SearchText) == true) // announcement/chat description
                    || (eachFeedItem.Replies.Where(eachReply => eachReply.ReplyMessage.Contains(feedPagingCriteria.SearchText) == true).Count() > 0) // reply text
                    || (eachFeedItem.Documents.Where(eachFeedDocument => (eachFeedDocument.Document.Name + eachFeedDocument.Document.Extension).Contains(feedPagingCriteria.SearchText) == true).Count() > 0) // attachments
                    || (eachFeedItem.Replies.SelectMany(eachReply => eachReply.FeedDocuments).Where(eachFeedDocument => (eachFeedDocument.Document.Name + eachFeedDocument.Document.Extension).Contains(feedPagingCriteria.SearchText) == true).Count() > 0) //reply attachments
                    || (eachFeedItem.Contact.Name != null && eachFeedItem.Contact.Name.Contains(feedPagingCriteria.SearchText) == true) // created by
                    || (eachFeedItem.Contact.Email != null && eachFeedItem.Contact.Email.Contains(feedPagingCriteria.SearchText) == true)
                    || (eachFeedItem.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContact.PersonnelContact.Name.Contains(feedPagingCriteria.SearchText) == true || eachFeedContact.ProjectContact.PersonnelContact.Email.Contains(feedPagingCriteria.SearchText) == true).Count() > 0)// chat with X users
                    || (eachFeedItem.Type == "Invoice" && eachFeedItem.Invoices.Where(eachInvoice => feedPagingCriteria.SearchText.Contains(eachInvoice.Invoice.InvoiceNumber)).Any() == true) // invoice
                    || (eachFeedItem.Type == "Transmittal" && eachFeedItem.Transmittal.Where(eachTx => feedPagingCriteria.SearchText.Contains(eachTx.DisplayNumber)).Any() == true) // transmittal
                );
            }
            // Reached only when the type filter selected nothing. An empty in-memory queryable
            // keeps the ordering and paging code below unchanged.
            if (announcementItems == null)
            {
                announcementItems = (new List<FeedItem>()).AsQueryable();
            }

            // Sorted newest-updated first, with `Id` as a tie-breaker so items with equal dates
            // keep a stable order across pages.
            announcementItems = announcementItems
                .OrderByDescending(eachFeedItem => eachFeedItem.UpdatedDate)
                .ThenByDescending(eachFeedItem => eachFeedItem.Id);

            return announcementItems.ToPagingList(feedPagingCriteria);
        }

        /// <summary>
        /// Returns a page of document versions attached to feed items or replies the user can see.
        /// By default only image files are included, and files held in transmittals folders are
        /// left out.
        /// </summary>
        public IPagingList<DocumentVersion> GetPagedDocuments(long organisationId, ProjectContact projectContactForCurrentUser, FeedPagingCriteria criteria)
        {
            var includeAllFileExtensions = criteria.AllDocumentTypes;

            // Writes the organisation into the caller's criteria, which the chat-contact query
            // below reads.
            criteria.OrganisationId = organisationId;
            var imageExtensions = ImageExtensions.GetImageFileExtensions();

            // Announcement attachments count whether they hang off the item itself or off one of
            // its replies. Either way the item or reply must be active.
            var announcementDocuments = _context.FeedDocuments
                .Where(eachDocument =>
                    eachDocument.OrganisationId == organisationId
                    && eachDocument.ProjectId == criteria.ProjectId
                    && (eachDocument.Document.FolderId.HasValue == false || eachDocument.Document.Folder.IsTransmittalsFolder == false)
                    && (imageExtensions.Contains(eachDocument.Document.Extension) == true || includeAllFileExtensions)
                    && ((eachDocument.FeedItem != null && eachDocument.FeedItem.IsActive == true && eachDocument.FeedItem.Type == "Announcement")
                        || (eachDocument.FeedItemReply != null && eachDocument.FeedItemReply.IsActive == true && eachDocument.FeedItemReply.FeedItem.Type == "Announcement"))
                )
                .Select(eachDocument => new { DocumentVersionId = eachDocument.DocumentVersionId, UpdatedDate = eachDocument.UpdatedDate })
                .ToList();

            var chatTypesToInclude = new List<string>();
            chatTypesToInclude.Add("Chat");
            chatTypesToInclude.Add("Invoice");
            chatTypesToInclude.Add("Transmittal");

            // Builds an in-memory list of ids for the active chat, invoice and transmittal items
            // the user belongs to or created. The document query then checks membership in this
            // list, which is sent to the database as a list of constants.
            var chatDocumentContactsOrCreator = _context.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectId == criteria.ProjectId && eachFeedContact.OrganisationId == criteria.OrganisationId && eachFeedContact.ProjectContactId == projectContactForCurrentUser.Id && chatTypesToInclude.Contains(eachFeedContact.FeedItem.Type) == true && eachFeedContact.FeedItem.IsActive == true)
                .Select(eachFeedContact => eachFeedContact.FeedItemId)
                .Union(_context.FeedItems.Where(eachFeedItem => eachFeedItem.ProjectId == criteria.ProjectId && eachFeedItem.OrganisationId == criteria.OrganisationId && chatTypesToInclude.Contains(eachFeedItem.Type) == true && eachFeedItem.ContactId == projectContactForCurrentUser.PersonnelContactId && eachFeedItem.IsActive == true)
                .Select(eachFeedItem => eachFeedItem.Id)).ToList();

            // if contact is a chat contact, or if creator of chat. only
            var chatDocumentsAccessibleToUser = _context.FeedDocuments
                .Where(eachDocument =>
                    eachDocument.OrganisationId == organisationId
                    && eachDocument.ProjectId == criteria.ProjectId
                    && (eachDocument.Document.FolderId.HasValue == false || eachDocument.Document.Folder.IsTransmittalsFolder == false)
                    && (imageExtensions.Contains(eachDocument.Document.Extension) == true || includeAllFileExtensions)
                    && ((eachDocument.FeedItem != null && eachDocument.FeedItem.IsActive == true && chatDocumentContactsOrCreator.Contains(eachDocument.FeedItemId.Value) == true)
                        || (eachDocument.FeedItemReply != null && eachDocument.FeedItemReply.IsActive == true && chatDocumentContactsOrCreator.Contains(eachDocument.FeedItemReply.FeedItem.Id) == true))
                )
                .Select(eachDocument => new { DocumentVersionId = eachDocument.DocumentVersionId, UpdatedDate = eachDocument.UpdatedDate })
                .ToList();

            // Both lists are materialised, so this `Union` runs in memory on the anonymous pairs.
            // Identical version/date pairs collapse into one.
            var allDocuments = announcementDocuments.Union(chatDocumentsAccessibleToUser).ToList();

            // The same version can still appear twice with different dates. `Distinct` keeps one
            // copy so that the page count is by distinct version id, ordered by the most recent
            // attachment date.
            var allDocumentsVersionIds = allDocuments
                .OrderByDescending(eachDocument => eachDocument.UpdatedDate)
                .Select(eachDocument => eachDocument.DocumentVersionId)
                .Distinct()
                .AsQueryable();

            // Only the ids are paged. The total count and page numbers come from this id page, and
            // the entities are fetched afterwards.
            var documentVersionIds = allDocumentsVersionIds.ToPagingList(criteria);

            var items = _context.DocumentVersions.Where(eachDocumentVersion => documentVersionIds.Items.Contains(eachDocumentVersion.Id)).ToList();

            // Within a page the versions are re-sorted by name and then newest first. The order
            // inside a page can therefore differ from the date order used to choose the page.
            items = items.OrderBy(doc => doc.Name).ThenByDescending(doc => doc.CreatedDate).ToList();

            return new PagingList<DocumentVersion>(documentVersionIds.TotalItems, documentVersionIds.CurrentPage, documentVersionIds.PageSize, items);
        }

        /// <summary>
        /// Toggles a like. If this contact already likes the item in this organisation, the like is
        /// removed and the method ends. Otherwise a like is added, taking its project from the feed
        /// item.
        /// </summary>
        public void LikeUnlike(long organisationId, long feedItemId, long contactId)
        {
            var existingLike = _context.FeedItemLikes
                .Where(eachLike => eachLike.OrganisationId == organisationId && eachLike.FeedItemId == feedItemId && eachLike.ContactId == contactId)
                .FirstOrDefault();

            if (existingLike != null)
            {
                _context.FeedItemLikes.Remove(existingLike);
                return;
            }

            // This lookup is by id only. The organisation on the new like comes from the
            // parameter.
            var feedItem = _context.FeedItems.Where(eachFeedItem => eachFeedItem.Id == feedItemId).FirstOrDefault();

            var newLike = new FeedItemLike
            {
                OrganisationId = organisationId,
                FeedItemId = feedItem.Id,
                ProjectId = feedItem.ProjectId,
                ContactId = contactId
            };
            _context.FeedItemLikes.Add(newLike);
        }

        /// <summary>
        /// Uses the same three-part match as the toggle above, so it reports whether the next
        /// toggle would remove a like.
        /// </summary>
        public bool IsLikedByContact(long organisationId, long feedItemId, long contactId)
        {
            return _context.FeedItemLikes
                .Where(eachLike => eachLike.OrganisationId == organisationId && eachLike.FeedItemId == feedItemId && eachLike.ContactId == contactId)
                .Any();
        }

        /// <summary>
        /// Adds a membership row that takes its project from the feed item. It does not check
        /// whether the contact is already a member.
        /// </summary>
        public void AddProjectContactToFeedItem(long organisationId, long feedItemId, long projectContactId)
        {
            var feedItem = _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.Id == feedItemId && eachFeedItem.OrganisationId == organisationId)
                .FirstOrDefault();

            var newFeedContact = new FeedContact
            {
                OrganisationId = organisationId,
                ProjectId = feedItem.ProjectId,
                ProjectContactId = projectContactId,
                FeedItemId = feedItem.Id
            };

            _context.FeedContacts.Add(newFeedContact);
        }

        public void RemoveProjectContactFromFeedItem(long organisationId, long feedItemId, long projectContactId)
        {
            var feedItem = _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.Id == feedItemId && eachFeedItem.OrganisationId == organisationId)
                .FirstOrDefault();

            // The row is matched on organisation, the item's project, the item and the contact
            // together. If there is no such row, the method does nothing.
            var existingContact = _context.FeedContacts
                .Where(eachContact => eachContact.OrganisationId == organisationId
                    && eachContact.ProjectId == feedItem.ProjectId
                    && eachContact.FeedItemId == feedItemId
                    && eachContact.ProjectContactId == projectContactId
                ).FirstOrDefault();

            if (existingContact != null)
            {
                // Both calls mark the tracked row as Deleted. The row is removed from the database
                // when the caller saves.
                _context.Entry(existingContact).State = EntityState.Deleted;
                _context.FeedContacts.Remove(existingContact);
            }
        }

        /// <summary>
        /// Hides the item by clearing `IsActive`, which drops it from the feed and document queries
        /// that filter on it. The row and its links are kept, and `GetById` still returns it.
        /// </summary>
        public void Hide(long organisationId, long feedItemId)
        {
            var feedItem = GetById(organisationId, feedItemId);
            feedItem.IsActive = false;
        }

        /// <summary>
        /// Runs one query per child table to load contacts, documents, replies, invoices and
        /// transmittals into the context. EF's relationship fix-up then fills the navigation
        /// properties of the items returned by the last query, avoiding one round-trip per item.
        /// Only the final query filters by organisation.
        /// </summary>
        public List<FeedItem> LoadChildObjects(long organisationId, List<long> feedItems)
        {
            _context.FeedContacts.Include(eachFeedContact => eachFeedContact.ProjectContact).Include(eachFeedContact => eachFeedContact.ProjectContact.PersonnelContact)
                .Where(eachFeedContact => feedItems.Contains(eachFeedContact.FeedItemId) == true).Load();
            _context.FeedDocuments.Include(eachFeedDocument => eachFeedDocument.Document).Include(eachFeedDocument => eachFeedDocument.DocumentVersion)
                .Where(eachFeedDocument => eachFeedDocument.FeedItemId != null && feedItems.Contains(eachFeedDocument.FeedItemId.Value) == true).Load();
            _context.FeedItemReplies.Include(eachReply => eachReply.Contact)
                .Where(eachFeedReply => feedItems.Contains(eachFeedReply.FeedItemId) == true).Load();
            _context.FeedInvoices.Include(eachFeedInvoice => eachFeedInvoice.Invoice).Where(eachFeedInvoice => feedItems.Contains(eachFeedInvoice.FeedItemId) == true).Load();

            _context.Transmittals.Where(eachTx => feedItems.Contains(eachTx.FeedItemId) == true).Load();

            return _context.FeedItems.Include(eachFeedItem => eachFeedItem.Contact).Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId && feedItems.Contains(eachFeedItem.Id) == true).ToList();
        }

        /// <summary>
        /// Counts hidden items as well as active ones.
        /// </summary>
        public bool HasAnyFeedItems(long organisationId, long projectId)
        {
            var feedItemExists = _context.FeedItems.Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId && eachFeedItem.ProjectId == projectId)
                .Any();

            return feedItemExists;
        }

        /// <summary>
        /// Returns the ids of active items a user may read in a project: every announcement, plus
        /// non-announcement items where `projectContactId` is listed as a member. A creator who is
        /// not also listed as a member does not get their own chats here.
        /// </summary>
        public List<long> GetAllAccessible(long organisationId, long projectId, long contactId, long projectContactId, bool excludeCreatedByMe)
        {
            // announcements are public in the project
            var query = _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId
                    && eachFeedItem.ProjectId == projectId
                    && eachFeedItem.IsActive == true
                    && eachFeedItem.Type == "Announcement"
                );

            // `contactId` is compared with the item's creator, so with this flag the user's own
            // posts are left out of both lists.
            if (excludeCreatedByMe)
            {
                query = query.Where(eachFeedItem => eachFeedItem.ContactId != contactId);
            }

            var announcementIds = query.Select(eachFeedItem => eachFeedItem.Id).ToList();

            // chats are readable if I'm a member of the chat
            var chatsThatICanAccessQuery = _context.FeedItems
                .Where(eachFeedItem => eachFeedItem.OrganisationId == organisationId
                    && eachFeedItem.ProjectId == projectId
                    && eachFeedItem.IsActive == true
                    && eachFeedItem.Type != "Announcement"
                    && eachFeedItem.FeedContacts.Where(eachContact => eachContact.ProjectContactId == projectContactId).Any() == true
                );

            if (excludeCreatedByMe)
            {
                chatsThatICanAccessQuery = chatsThatICanAccessQuery.Where(eachFeedItem => eachFeedItem.ContactId != contactId);
            }

            var chatIds = chatsThatICanAccessQuery.Select(eachFeedItem => eachFeedItem.Id).ToList();

            // since chats are private, they can't just search everything
            var feedItemIds = new List<long>();
            // The two lists cannot overlap, because one takes type "Announcement" and the other
            // every other type, so plain concatenation adds no duplicates.
            feedItemIds.AddRange(announcementIds);
            feedItemIds.AddRange(chatIds);
            return feedItemIds;
        }

        /// <summary>
        /// Spans all organisations and projects. `startTime` is exclusive and `endTime` inclusive,
        /// so back-to-back windows neither miss nor repeat an item. The order by creation date then
        /// id keeps paging stable.
        /// </summary>
        public IPagingList<FeedItem> GetPagedByDate(DateTime startTime, DateTime endTime, PagingCriteria pagingCriteria)
        {
            return _context.FeedItems.Include(eachFeedItem => eachFeedItem.Contact)
                .Include(eachFeedItem => eachFeedItem.FeedContacts)
                .Include(eachFeedItem => eachFeedItem.Documents)
                .Include(eachFeedItem => eachFeedItem.Invoices)
                .Where(eachFeedItem => eachFeedItem.CreatedDate > startTime && eachFeedItem.CreatedDate <= endTime)
                .OrderBy(eachFeedItem => eachFeedItem.CreatedDate)
                .ThenBy(eachFeedItem => eachFeedItem.Id)
                .AsQueryable()
                .ToPagingList(pagingCriteria);
        }

        /// <summary>
        /// Returns at most 10 chats (type "Chat" only) in which the contact is a member through a
        /// project contact, most recently updated first. Each entry shows the latest reply's text,
        /// or the chat's own message when there are no replies, plus the member count.
        /// </summary>
        public IList<RecentChat> GetRecentChats(long organisationId, long contactId)
        {
            return _context.FeedItems
                .Where(item=>item.OrganisationId == organisationId && item.FeedContacts.Any(contact=>contact.ProjectContact.Contact.Id == contactId)  && item.Type == "Chat")
                .OrderByDescending(item=>item.UpdatedDate)
                .ThenBy(item=>item.Id)
                .Take(10)
                .Select(item => new RecentChat()
                {
                    Id = item.Id,
                    UpdatedDate = item.UpdatedDate,
                    Subject = item.Subject,
                    Message = item.Replies.Count > 0? item.Replies.OrderByDescending(reply => reply.UpdatedDate).Take(1).FirstOrDefault().ReplyMessage : item.Message,
                    Members = item.FeedContacts.Count,
                    ProjectId = item.ProjectId
                })
                .ToList();
        }
    }
}
