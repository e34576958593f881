/*
 * Declares project feed queries: an unread count returned as int, three paged lists built from
 * FeedPagingCriteria, and single comment and chat lookups.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeedService
    {
        int GetUnreadCount(long organisationId, long projectId);

        IPagingList<Feed> GetPagedChatsByProjectId(FeedPagingCriteria criteria);

        IPagingList<Feed> GetPagedByProjectId(FeedPagingCriteria criteria);

        IPagingList<Feed> GetPagedInvoicesByProjectId(FeedPagingCriteria criteria);

        Feed GetCommentById(long organisationId, long noteId);

        Feed GetChatById(long organisationId, long chatId);
    }
}
