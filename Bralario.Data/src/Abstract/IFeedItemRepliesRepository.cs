/*
 * Declares storage for replies to feed items: creating, hiding and fetching replies, attaching a
 * document version, liking and unliking by contact, and listing replies by feed item or date
 * range. Most members are scoped by organisationId. GetFeedItemRepliesByFeedItemId and
 * GetPagedByDate take no organisation id.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IFeedItemRepliesRepository
    {
        FeedItemReply Create(long organisationId, FeedItemReply reply);
        FeedItemReply GetById(long organisationId, long replyId);
        FeedDocument AttachDocument(long organisationId, long replyId, long documentId, long versionId);
        void LikeUnlike(long organisationId, long feedItemReplyId, long contactId);
        bool IsLikedByContact(long organisationId, long replyId, long contactId);
        List<FeedItemReply> GetFeedItemRepliesByFeedItemId(long feedItemId);
        /// <summary>
        /// replyCount limits how many replies are returned for each feed item, so one call serves a
        /// batch of items; for example, 3 replies per item across 5 items.
        /// </summary>
        List<FeedItemReply> GetNRepliesForMultiple(long organisationId, List<long> feedItemIds, int replyCount);
        void Hide(long organisationId, long feedItemReplyId);
        IPagingList<FeedItemReply> GetPagedByDate(DateTime start, DateTime end, PagingCriteria pagingCriteria);

    }
}
