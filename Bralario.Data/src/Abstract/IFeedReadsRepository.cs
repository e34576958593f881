/*
 * Declares read tracking for feed items and their replies, per contact. Items and replies can be
 * marked read, checked one by one, or fetched in bulk for lists of ids. MarkAsUnread resets an
 * item for everyone except the listed contacts, and GetFeedItemReadIds lists the item ids a
 * contact has read in a project.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IFeedReadsRepository
    {
        /// <summary>
        /// Takes a list of FeedRead records with one contactId, so several items can be marked in a
        /// single call, while replies are marked one at a time.
        /// </summary>
        void MarkFeedItemRead(long organisationId, List<FeedRead> feedReads, long contactId);
        bool HasReadFeedItem(long organisationId, long projectId, long feedItemId, long contactId);
        void MarkFeedItemReplyRead(long organisationId, long projectId, long feedItemReplyId, long contactId);
        bool HasReadFeedItemReply(long organisationId, long projectId, long feedItemReplyId, long contactId);
        List<FeedRead> GetForMultipleFeedItem(long organisationId, long contactId, List<long> feedItemIds);
        List<FeedRead> GetForMultipleFeedItemReply(long organisationId, long contactId, List<long> feedItemIdReplyIds);
        void MarkAsUnread(long organisationId, long feedItemId, List<long> excludeContactIds);
        List<long> GetFeedItemReadIds(long organisationId, long projectId, long contactId);
    }
}
