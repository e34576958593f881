/*
 * Declares operations on replies to feed items: lookup, adding a reply to a chat, attaching a file
 * Stream, toggling likes, fetching recent replies and hiding. GetNRecentForMultiple takes a list
 * of feed item ids and an int count of replies to load for them.
 */
using System.Collections.Generic;
using System.IO;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface  IFeedItemReplyService
    {
        FeedItemReply GetReplyById(long organisationId, long feedItemReplyId);

        FeedItemReply AddReplyToChat(long organisationId, long feedItemId, FeedItemReply reply);

        void AddAttachmentToFeedItemReply(long organisationId, long feedItemReplyId, string fileName,
                                          Stream fileContent, string contentType);

        void LikeUnlikeFeedItemReply(long organisationId, long feedItemReplyId, long contactId);
        bool IsFeedItemReplyLikedByContact(long organisationId, long feedItemId, long contactId);

        List<FeedItemReply> GetNRecentForMultiple(long organisationId, List<long> feedItemId, int numberOfRepliesToLoad);

        void Hide(long id, long contactId, long feedItemReplyId);
    }
}
