/*
 * Reads and changes feed item replies, their attached documents and their likes through the
 * injected practice database context. Most queries are scoped to an organisation id.
 * AttachDocument and Hide reuse GetById, so they act only on a reply within that organisation.
 * Writes only add to, remove from or modify tracked sets and never save, so the caller must commit
 * the context afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
	public class FeedItemRepliesRepository : IFeedItemRepliesRepository
    {
		private IPracticeDbContext _context;

        public FeedItemRepliesRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The organisation id is stamped onto the reply before it is added, overriding any value
        /// the caller set.
        /// </summary>
        public FeedItemReply Create(long organisationId, FeedItemReply reply)
        {
            reply.OrganisationId = organisationId;
            return _context.FeedItemReplies.Add(reply);
        }

        /// <summary>
        /// Returns every reply of the feed item, including inactive ones, with no related data
        /// loaded.
        /// </summary>
        public List<FeedItemReply> GetFeedItemRepliesByFeedItemId(long feedItemId)
        {
            return _context.FeedItemReplies.Where(x => x.FeedItemId == feedItemId).ToList();
        }

        /// <summary>
        /// Eagerly loads the documents, contact, feed item and project. Returns null when the id is
        /// missing or belongs to another organisation.
        /// </summary>
        public FeedItemReply GetById(long organisationId, long replyId)
        {
            return _context.FeedItemReplies
                .Include(eachReply => eachReply.FeedDocuments)
                .Include(eachReply => eachReply.Contact)
                .Include(eachReply => eachReply.FeedItem)
                .Include(eachReply => eachReply.Project)
                .Where(eachReply => eachReply.OrganisationId == organisationId && eachReply.Id == replyId).FirstOrDefault();



        }

        /// <summary>
        /// The limit applies to the combined list, not to each feed item. For feed item ids 1 and 2
        /// with replyCount 3, the three newest active replies across both items are returned. A
        /// replyCount of zero or less returns all of them.
        /// </summary>
        public List<FeedItemReply> GetNRepliesForMultiple(long organisationId, List<long> feedItemIds, int replyCount)
        {
            var replies = _context.FeedItemReplies
                .Include(eachReply => eachReply.FeedDocuments)
                .Include(eachReply => eachReply.Contact)
                .Include(eachReply => eachReply.FeedItemReplyLikes)
                .Where(eachReply => eachReply.OrganisationId == organisationId && eachReply.IsActive == true && feedItemIds.Contains(eachReply.FeedItemId) == true)
                .OrderByDescending(eachReply => eachReply.CreatedDate);

            if (replyCount > 0)
            {
                return replies.Take(replyCount).ToList();
            }

            return (replies.ToList());
        }

		/// <summary>
		/// Returns null without adding anything when the reply isn't found in the organisation.
		/// Otherwise the new link takes its project id from the reply.
		/// </summary>
		public FeedDocument AttachDocument(long organisationId, long replyId, long documentId, long versionId)
        {
            var reply = GetById(organisationId, replyId);

            if (reply == null)
            {
                return null;
            }

			var feedDoc = new FeedDocument
            {
                OrganisationId = organisationId,
                ProjectId = reply.ProjectId,
                DocumentId = documentId,
                DocumentVersionId = versionId,
                FeedItemReplyId = reply.Id
            };

            return _context.FeedDocuments.Add(feedDoc);
        }

        public bool IsLikedByContact(long organisationId, long replyId, long contactId)
        {
            return _context.FeedItemLikes.Where(eachReply => eachReply.OrganisationId == organisationId && eachReply.FeedItemReplyId == replyId && eachReply.ContactId == contactId).Any();
        }

        /// <summary>
        /// Toggles the contact's like. An existing like is removed; otherwise a new one is added
        /// carrying the reply's project id.
        /// </summary>
        public void LikeUnlike(long organisationId, long feedItemReplyId, long contactId)
        {
            var itemLiked = _context.FeedItemLikes.Where(eachLike => eachLike.OrganisationId == organisationId && eachLike.FeedItemReplyId == feedItemReplyId && eachLike.ContactId == contactId).FirstOrDefault();

            if (itemLiked != null)
            {
                _context.FeedItemLikes.Remove(itemLiked);
            }
            else
            {
                var feedItem = _context.FeedItemReplies.Where(eachFeedItemReply => eachFeedItemReply.Id == feedItemReplyId).FirstOrDefault();
                var isFlagged = new FeedItemLike
                {
                    OrganisationId = organisationId,
                    FeedItemReplyId = feedItem.Id,
                    ProjectId = feedItem.ProjectId,
                    ContactId = contactId
                };

                _context.FeedItemLikes.Add(isFlagged);
            }
        }

        /// <summary>
        /// Hides the reply by setting IsActive to false rather than deleting it, which drops it
        /// from GetNRepliesForMultiple results.
        /// </summary>
        public void Hide(long organisationId, long feedItemReplyId)
        {
            this.GetById(organisationId, feedItemReplyId).IsActive = false;
        }

        /// <summary>
        /// Start is exclusive and end is inclusive, and replies from every organisation are
        /// included. Ties on creation date put higher ids first.
        /// </summary>
        public IPagingList<FeedItemReply> GetPagedByDate(DateTime start, DateTime end, PagingCriteria pagingCriteria)
        {
            return _context.FeedItemReplies
                .Include(eachReply => eachReply.Contact)
                .Include(eachReply => eachReply.FeedItem)
                .Where(eachReply => eachReply.CreatedDate > start && eachReply.CreatedDate <= end)
                .OrderBy(eachReply => eachReply.CreatedDate)
                .ThenByDescending(eachReply => eachReply.Id)
                .ToPagingList(pagingCriteria, true);
        }
    }
}
