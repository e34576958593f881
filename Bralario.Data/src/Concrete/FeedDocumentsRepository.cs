/*
 * Answers read-only questions about feed documents, the rows that tie a document and a document
 * version to a feed item or a feed item reply within an organisation. Every query filters by
 * organisation id first and goes through the injected context. The access lookup runs three
 * separate queries (announcements, chats the user owns, chats the user was added to), concatenates
 * their rows and groups them by document version. The shared-with lookup merges direct shares and
 * reply shares into one per-document list of parent feed items. The download audit builds a single
 * paged query that pairs each recipient of a sharing feed item with their earliest download of the
 * shared version.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

/*This repository contains all the functions wich potents to handle operations against FeedDocument table
 */
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Reads feed document data only; nothing in this class adds, removes or saves rows.
    /// </summary>
    public class FeedDocumentsRepository : IFeedDocumentsRepository
    {
        //Provides Instance to extract functions in charge to query from DB
        private IPracticeDbContext _context;

        //Provides Instance to extract functions in charge to query from DB
        public FeedDocumentsRepository(IPracticeDbContext context)
        {
            // The context is stored as given, with no null check, and every query below reads its
            // sets.
            _context = context;
        }

        /// <summary>
        /// Eager-loads both possible parents so callers can read FeedItem or FeedItemReply without
        /// another query; returns null when the id does not exist within the organisation.
        /// </summary>
        public FeedDocument GetById(long organisationId, long feedDocumentId)
        {
            return (_context.FeedDocuments.Include(eachDocument => eachDocument.FeedItem)
                .Include(eachDocument => eachDocument.FeedItemReply)
                .Where(eachDocument => eachDocument.OrganisationId == organisationId &&
                                       eachDocument.Id == feedDocumentId)
                .FirstOrDefault());
        }

        //function determines whether the document version is shared through any feed item
        public bool IsDocumentShared(long organisationId, long documentId, long documentVersionId)
        {
            // Only rows attached directly to a feed item count, so a version attached only through
            // a reply returns false; the match is on the exact document and version pair.
            return _context.FeedDocuments.Where(fd =>
                                                fd.OrganisationId == organisationId &&
                                                fd.FeedItemId != null &&
                                                fd.DocumentId == documentId &&
                                                fd.DocumentVersionId == documentVersionId)
                                        .Any();
        }

        /// <summary>
        /// Returns a map from document version id to the feed document rows the user may see;
        /// versions with no visible rows are absent, and an empty id list yields an empty map.
        /// </summary>
        public Dictionary<long, List<FeedDocument>> GetAccessibleFeedItemsForDocumentVersion(long organisationId, long loggedInUserContactId, long loggedInUserProjectContactId, List<long> documentVersionIds)
        {
            //Loading all announcement share records first
            var announcementDocs = _context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                                     documentVersionIds.Contains(eachFeedDocument.DocumentVersionId) == true &&
                                                                                     ((eachFeedDocument.FeedItemId != null && eachFeedDocument.FeedItem.Type == "Announcement") ||
                                                                                      (eachFeedDocument.FeedItemReplyId != null && eachFeedDocument.FeedItemReply.FeedItem.Type == "Announcement")))
                                                         .Select(eachFeedDocument => eachFeedDocument)
                                                         .ToList();

            //Loading all chat types where the contact is the owner.
            List<string> chatTypes = new List<string> { "Chat", "Invoice", "Transmittal" };
            // Announcement rows above need no ownership or IsActive check, but chat-type rows
            // (Chat, Invoice, Transmittal) here need an active item or reply whose parent feed
            // item's ContactId is the logged-in contact.
            var chatDocs = _context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                             documentVersionIds.Contains(eachFeedDocument.DocumentVersionId) == true &&
                                                                             ((eachFeedDocument.FeedItemId != null && eachFeedDocument.FeedItem.IsActive == true && eachFeedDocument.FeedItem.ContactId == loggedInUserContactId && chatTypes.Contains(eachFeedDocument.FeedItem.Type)) ||
                                                                              (eachFeedDocument.FeedItemReplyId != null && eachFeedDocument.FeedItemReply.IsActive == true && eachFeedDocument.FeedItemReply.FeedItem.ContactId == loggedInUserContactId && chatTypes.Contains(eachFeedDocument.FeedItemReply.FeedItem.Type))))
                                                 .ToList();

            //Loading all chat type feed items where the user is added to the message thread as a contact
            var chatWithUserDocs = _context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                                     documentVersionIds.Contains(eachFeedDocument.DocumentVersionId) == true &&
                                                                                     ((eachFeedDocument.FeedItemId != null && eachFeedDocument.FeedItem.IsActive == true && eachFeedDocument.FeedItem.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContactId == loggedInUserProjectContactId).Any() == true && chatTypes.Contains(eachFeedDocument.FeedItem.Type)) ||
                                                                                      (eachFeedDocument.FeedItemReplyId != null && eachFeedDocument.FeedItemReply.IsActive == true && eachFeedDocument.FeedItemReply.FeedItem.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContactId == loggedInUserProjectContactId).Any() == true && chatTypes.Contains(eachFeedDocument.FeedItemReply.FeedItem.Type))))
                                                    .ToList();

            // The three result lists are concatenated without removing duplicates, so a row that
            // passes more than one query, such as a chat the user both owns and is listed on,
            // appears more than once in its version's list.
            var allFeedDocuments = new List<FeedDocument>();
            allFeedDocuments.AddRange(announcementDocs);
            allFeedDocuments.AddRange(chatDocs);
            allFeedDocuments.AddRange(chatWithUserDocs);

            // Groups the combined rows by version; for example rows for versions 5, 5 and 9 become
            // {5: two rows, 9: one row}.
            var documentVersionIdFeedDocumentMap = allFeedDocuments.GroupBy((eachFeedDocument) =>
                                                                        {
                                                                            return eachFeedDocument.DocumentVersionId;
                                                                        })
                                                                  .Select((eachGrouped) =>
                                                                            {
                                                                                return new { versionId = eachGrouped.Key, feedDocuments = eachGrouped.ToList() };
                                                                            });

            //Map of document versionId with all the feed documents
            Dictionary<long, List<FeedDocument>> returnVal = new Dictionary<long, List<FeedDocument>>();
            documentVersionIdFeedDocumentMap.ToList().ForEach((eachGrouped) =>
            {
                // GroupBy yields each key once, so this branch adds a new list for every group and
                // AddRange then fills it.
                if (!returnVal.ContainsKey(eachGrouped.versionId))
                {
                    returnVal.Add(eachGrouped.versionId, new List<FeedDocument>());
                }
                returnVal[eachGrouped.versionId].AddRange(eachGrouped.feedDocuments);
            });

            // Version ids that matched no query are missing from the map rather than mapped to an
            // empty list, so callers must check for the key.
            return returnVal;
        } //function ends - GetAccessibleFeedItemsForDocumentVersion()

        /// <summary>
        /// True when the user created the feed item or is listed in its FeedContacts by project
        /// contact id; it mirrors the ownership and membership tests the chat queries above run in
        /// SQL.
        /// </summary>
        private bool IsFeedItemAccessible(FeedItem feedItem, long loggedInUserContactId, long loggedInUserProjectContactId)
        {
            // Reads the FeedContacts collection on the passed item, so it must be reachable from
            // the feed item given.
            return feedItem.ContactId == loggedInUserContactId || feedItem.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContactId == loggedInUserProjectContactId).Any();
        } //function ends - IsFeedItemAccessible()

        //Get the FeedItems - originaly share record creating FeedItem - Transmittal/Chat, for each document
        //Page : New Document Page
        public Dictionary<long, List<FeedItem>> GetSharedWithForDocuments(long organisationId, List<long> documentIds)
        {
            //Querying the shared records from the original feed items
            var queryResult = _context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                               documentIds.Contains(eachFeedDocument.DocumentId) &&
                                                                               eachFeedDocument.FeedItemId != null &&
                                                                               eachFeedDocument.FeedItem.IsActive == true)
                                                    .Include(eachFeedDocument => eachFeedDocument.FeedItem)
                                                    .Select(eachFeedDocument => new { documentId = eachFeedDocument.DocumentId, feedItem = eachFeedDocument.FeedItem })
                                                    .ToList();

            //Querying the shared feed item reply records
            queryResult.AddRange(_context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                                  documentIds.Contains(eachFeedDocument.DocumentId) &&
                                                                                  eachFeedDocument.FeedItemReplyId != null &&
                                                                                  eachFeedDocument.FeedItemReply.IsActive == true &&
                                                                                  eachFeedDocument.FeedItemReply.FeedItem.IsActive == true)
                                                       .Include(eachFeedDocument => eachFeedDocument.FeedItem)
                                                       .Select(eachFeedDocument => new { documentId = eachFeedDocument.DocumentId, feedItem = eachFeedDocument.FeedItemReply.FeedItem })
                                                       .ToList());

            // Rows from both queries are keyed by document id; a document with no active share is
            // absent from the result.
            Dictionary<long, List<FeedItem>> documentIdAndFeedItemMap = new Dictionary<long, List<FeedItem>>();
            queryResult.ForEach((eachQueryResult) =>
            {
                if (!documentIdAndFeedItemMap.ContainsKey(eachQueryResult.documentId))
                {
                    documentIdAndFeedItemMap.Add(eachQueryResult.documentId, new List<FeedItem>());
                }
                // Contains compares feed item objects, and a tracking context returns one instance
                // per key, so an item that shares a document directly and again through one of its
                // replies is listed once; for document 10 shared by item A and by a reply on A,
                // the map is {10: [A]}.
                if (!documentIdAndFeedItemMap[eachQueryResult.documentId].Contains(eachQueryResult.feedItem))
                {
                    documentIdAndFeedItemMap[eachQueryResult.documentId].Add(eachQueryResult.feedItem);
                }
            });
            return documentIdAndFeedItemMap;
        } //function ends - GetSharedWithForDocuments

        /// <summary>
        /// Only direct rows on a feed item of type "Transmittal" count, for the exact version
        /// given; rows attached through replies and other versions are ignored, and the item's
        /// IsActive flag is not checked.
        /// </summary>
        public bool IsDocumentPartOfAnyTransmittal(long organisationId, long documentId, long documentVersionId)
        {
            return _context.FeedDocuments.Where(eachFeedDocument => eachFeedDocument.OrganisationId == organisationId &&
                                                                   eachFeedDocument.DocumentId == documentId &&
                                                                   eachFeedDocument.DocumentVersionId == documentVersionId &&
                                                                   eachFeedDocument.FeedItemId != null &&
                                                                   eachFeedDocument.FeedItem.Type == "Transmittal")
                                            .Any();
        } //function ends - IsDocumentPartOfAnyTransmittal()

        /// <summary>
        /// One row per recipient of each feed item that shared the document, newest share first,
        /// with the first time that recipient downloaded the shared version through that item
        /// (null when never).
        /// </summary>
        public IPagingList<DocumentShareAudit> GetDownloadAudit(long organisationId, long documentId, PagingCriteria criteria)
        {
            // Inner joins produce one row per share and recipient pair, so shares whose feed item
            // has no FeedContacts rows drop out of the audit; rows attached only to a reply are
            // excluded by the FeedItemId test.
            var audits = from share in _context.FeedDocuments
                         where share.OrganisationId == organisationId && share.DocumentId == documentId && share.FeedItemId != null
                         join recipient in _context.FeedContacts on share.FeedItemId equals recipient.FeedItemId
                         join projectContact in _context.ProjectContacts on recipient.ProjectContactId equals projectContact.Id
                         orderby share.CreatedDate descending, share.Id, recipient.Id
                         select new DocumentShareAudit
                         {
                             // SharedBy is the feed item's creator and SharedWith the recipient's
                             // contact. DownloadedOn is a correlated subquery restricted to the
                             // same organisation, version, feed item and recipient contact; the
                             // cast to DateTime? makes Min return null instead of failing when no
                             // download exists.
                             OrganisationId = share.OrganisationId,
                             SharedOn = share.CreatedDate,
                             SharedWith = projectContact.Contact,
                             SharedBy = share.FeedItem.Contact,
                             FeedItemSubject = share.FeedItem.Subject,
                             FeedItemType = share.FeedItem.Type,
                             DownloadedOn = _context.DocumentDownloads
                                 .Where(d => d.OrganisationId == organisationId && d.DocumentVersionId == share.DocumentVersionId && d.FeedItemId == share.FeedItemId && d.ContactId == projectContact.ContactId)
                                 .Min(d => (DateTime?)d.CreatedDate),
                             Document = share.Document,
                             DocumentVersion = share.DocumentVersion,
                             FeedItemId = share.FeedItemId,
                             FeedItemReplyId = share.FeedItemReplyId
                         };
            // The query is still unexecuted here; the ordering by date, then share id, then
            // recipient id gives rows with equal share dates a fixed order, so each row lands on
            // the same page from one request to the next.
            return audits.ToPagingList(criteria);
        }
    } //class ends - FeedDocumentsRepository
} //Namespace - Bralario.Data.Concrete
