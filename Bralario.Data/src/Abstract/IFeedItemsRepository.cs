/*
 * Declares storage and querying of project feed items: creating and hiding items, paging them by
 * project or date, paging the document versions in a feed, attaching documents, liking, and adding
 * or removing the project contacts on an item. Paged project queries take the current user's
 * ProjectContact. GetAllAccessible returns only ids, which a caller can then expand through
 * LoadChildObjects.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IFeedItemsRepository
    {
        FeedItem Create(long organisationId, long projectId, FeedItem feedItem);
        /// <summary>
        /// This overload takes no organisationId. The next overload looks up the same feed item id
        /// within one organisation.
        /// </summary>
        FeedItem GetById(long feedItemId);
        FeedItem GetById(long organisationId, long feedItemId);
        IPagingList<FeedItem> GetPagedByProject(long organisationId, ProjectContact currentUserProjectContact, FeedPagingCriteria feedPagingCriteria);
        IPagingList<DocumentVersion> GetPagedDocuments(long organisationId, ProjectContact projectContactForCurrentUser, FeedPagingCriteria criteria);
        FeedDocument AttachDocument(long organisationId, long feedItemId, long documentId, long documentVersionId);
        void LikeUnlike(long organisationId, long feedItemId, long contactId);
        bool IsLikedByContact(long organisationId, long feedItemId, long contactId);
        void AddProjectContactToFeedItem(long organisationId, long feedItemId, long projectContactId);
        void RemoveProjectContactFromFeedItem(long organisationId, long feedItemId, long projectContactId);
        void Hide(long organisationId, long feedItemId);
        FeedItem GetForInvoice(long organisationId, long projectId, long invoiceId);
        List<FeedItem> LoadChildObjects(long organisationId, List<long> feedItems);
        bool HasAnyFeedItems(long organisationId, long projectId);
        /// <summary>
        /// excludeCreatedByMe lets a caller leave out items created by the given contact, for
        /// example when working out what that contact has not yet seen.
        /// </summary>
        List<long> GetAllAccessible(long organisationId, long projectId, long contactId, long projectContactId, bool excludeCreatedByMe);
        IPagingList<FeedItem> GetPagedByDate(DateTime startTime, DateTime endTime, PagingCriteria pagingCriteria);
        /// <summary>
        /// Unlike most members here, this takes no projectId, so the recent chats returned for a
        /// contact span the whole organisation.
        /// </summary>
        IList<RecentChat> GetRecentChats(long organisationId,long contactId);
       
    }
}
