/*
 * Declares per-contact read tracking for feed items and replies, plus a per-project unread count
 * returned as long. MarkFeedItemAsRead takes a list of FeedRead records, while
 * MarkFeedItemReplyAsRead takes one feed item id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeedItemReadService
    {
        List<FeedRead> GetForMultipleFeedItems(long organisationId, long contactId, List<long> feedItemIds);

        List<FeedRead> GetForMultipleFeedItemReplies(long organisationId, long contactId, List<long> feedItemIdReplyIds);

        void MarkFeedItemAsRead(long organisationId, List<FeedRead> feedReads, long contactId);
        
        void MarkFeedItemReplyAsRead(long organisationId, long feedItemId, long contactId);

        long GetUnreadCount(long organisationId, long projectId);
    }
}
