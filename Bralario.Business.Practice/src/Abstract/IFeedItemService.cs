/*
 * Declares project feed item operations: creating posts, chats and transmittals, attachments and
 * portal uploads from a Stream, likes, contact membership, hiding, sharing project documents on
 * the portal and listing recent chats. Create and CreateChat default sendEmail to false.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.IO;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeedItemService
    {
        FeedItem Create(long organisationId, long projectId, FeedItem feedItem, bool sendEmail = false);

        FeedItem CreateChat(long organisationId, long projectId, FeedItem feedItem,
                            List<long> projectContactIds, bool sendEmail = false);
        
        /// <summary>
        /// Unlike the two create methods above, this one has no sendEmail flag, requires
        /// shareIndividuallyForExternal, and returns a list rather than one FeedItem.
        /// </summary>
        List<FeedItem> CreateTransmittal(long organisationId, long projectId, FeedItem feedItem,
                            List<long> projectContactIds, Transmittal transmittal, bool shareIndividuallyForExternal);

        FeedItem GetById(long organisationId, long feedItemId);

        Document UploadPortalDocument(long organisationId, long projectId, string fileName, Stream fileContent,
                                      string contentType);

        void AddAttachmentToFeedItem(long organisation, long feedItemId, string fileName, Stream fileContent,
                                     string contentType);

        IPagingList<FeedItem> GetPagedByProjectId(long organisationId,FeedPagingCriteria criteria);

        void LikeUnlikeFeedItem(long organisationId, long feedItemId, long contactId);

        bool IsFeedItemLikedByContact(long organisationId, long feedItemId, long contactId);
        
        void AddProjectContactToFeedItem(long organisationId, long feedItemId, long projectContactId);

        void RemoveProjectContactFromFeedItem(long organisationId, long feedItemId, long projectContactId);

        void Hide(long organisationId, long loggedInUserContactId, long feedItemId);

        /// <summary>
        /// Takes the creator, the logged-in contact, the recipient contact ids and the project
        /// document ids.
        /// </summary>
        FeedItem ShareProjectDocumentsOnPortal(SynergyIdentity creator, long organisationId, long projectId,
            long loggedInUserContactId, List<long> contactIds, string subject, string message,
            List<long> projectDocumentIds);

        /// <summary>
        /// Takes a list of feed item ids and returns the matching FeedItem objects.
        /// </summary>
        List<FeedItem> LoadChildObjects(long organisationId, List<long> feedItems);

        FeedItem GetForInvoice(long organisationId, long projectId, long invoiceId);

        IList<RecentChat> GetRecentChats(long organisationId, long contactId);
    }
}
