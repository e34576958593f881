/*
 * Records and queries which feed items and feed item replies a contact has read, as FeedRead rows
 * in the context's FeedReads set. The Mark methods add rows and MarkAsUnread removes them, and
 * none of these methods saves changes, so the caller must commit the context. Item reads and reply
 * reads share one set: a row carries a FeedItemId or a FeedItemReplyId, so the queries test the
 * relevant id for null before comparing it or reading its Value.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class FeedReadsRepository : IFeedReadsRepository
    {
        private IPracticeDbContext _context;

        public FeedReadsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Adds a read row for each item in feedReads that this contact has no existing row for in
        /// this organisation, so repeat calls do not duplicate rows. Only FeedItemId and ProjectId
        /// are taken from each entry; organisation and contact come from the parameters.
        /// </summary>
        public void MarkFeedItemRead(long organisationId, List<FeedRead> feedReads, long contactId)
        {
            var feedWatchContext = _context;
            foreach (var eachFeedRead in feedReads)
            {
                var existingRead = _context.FeedReads.Where(eachRead => eachRead.ReadByContactId == contactId && eachRead.OrganisationId == organisationId && eachRead.FeedItemId == eachFeedRead.FeedItemId).FirstOrDefault();
                if (existingRead == null)
                {
                    var feedWatch = new FeedRead
                    {
                        OrganisationId = organisationId,
                        FeedItemId = eachFeedRead.FeedItemId,
                        ReadByContactId = contactId,
                        ProjectId = eachFeedRead.ProjectId,
                    };
                    feedWatchContext.FeedReads.Add(feedWatch);
                }
            }
        }

        /// <summary>
        /// Matches on organisation, item and contact only. The null check keeps reply rows, which
        /// have no FeedItemId, out of the match.
        /// </summary>
        public bool HasReadFeedItem(long organisationId, long projectId, long feedItemId, long contactId)
        {
            var feedWatchContext = _context;
            return feedWatchContext.FeedReads.Where(eachFeedRead => eachFeedRead.OrganisationId == organisationId && eachFeedRead.FeedItemId != null && eachFeedRead.FeedItemId == feedItemId && eachFeedRead.ReadByContactId == contactId).Any();
        }

        /// <summary>
        /// Checks before adding so that a reply gets at most one read row per contact.
        /// </summary>
        public void MarkFeedItemReplyRead(long organisationId, long projectId, long feedItemReplyId, long contactId)
        {
            var hasAlreadyRead = HasReadFeedItemReply(organisationId, projectId, feedItemReplyId, contactId);
            if (hasAlreadyRead == false)
            {

                _context.FeedReads.Add(new FeedRead()
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    FeedItemReplyId = feedItemReplyId,
                    ReadByContactId = contactId
                });
            }
        }

        public bool HasReadFeedItemReply(long organisationId, long projectId, long feedItemReplyId, long contactId)
        {
            var feedWatchDbContext = _context;
            return feedWatchDbContext.FeedReads.Where(eachFeedRead => eachFeedRead.OrganisationId == organisationId && eachFeedRead.FeedItemReplyId != null && eachFeedRead.FeedItemReplyId == feedItemReplyId && eachFeedRead.ReadByContactId == contactId).Any();
        }

        /// <summary>
        /// Returns the contact's read rows whose item id is in feedItemIds, so a caller can mark a
        /// whole page of items in one query.
        /// </summary>
        public List<FeedRead> GetForMultipleFeedItem(long organisationId, long contactId, List<long> feedItemIds)
        {
            return _context.FeedReads.Where(eachFeedRead => eachFeedRead.OrganisationId == organisationId && eachFeedRead.ReadByContactId == contactId && eachFeedRead.FeedItemId != null && feedItemIds.Contains(eachFeedRead.FeedItemId.Value) == true).ToList();
        }

        public List<FeedRead> GetForMultipleFeedItemReply(long organisationId, long contactId, List<long> feedItemIdReplyIds)
        {
            return _context.FeedReads.Where(eachFeedRead => eachFeedRead.OrganisationId == organisationId && eachFeedRead.ReadByContactId == contactId && eachFeedRead.FeedItemReplyId != null && feedItemIdReplyIds.Contains(eachFeedRead.FeedItemReplyId.Value) == true).ToList();
        }

        /// <summary>
        /// A null exclude list is treated as empty, which resets the item for every reader. For
        /// example, with readers 5, 7 and 9 and excludes [7], the rows for 5 and 9 are removed.
        /// </summary>
        public void MarkAsUnread(long organisationId, long feedItemId, List<long> excludeContactIds)
        {
            excludeContactIds = excludeContactIds == null ? new List<long>() : excludeContactIds;
            // ToList materialises the matches before any Remove call, so the set is not changed
            // while the query is still being enumerated.
            _context.FeedReads.Where(eachFeedRead => excludeContactIds.Contains(eachFeedRead.ReadByContactId) == false && eachFeedRead.FeedItemId != null && eachFeedRead.FeedItemId == feedItemId).ToList().ForEach(eachFeedRead =>
            {
                _context.FeedReads.Remove(eachFeedRead);
            });
        }

        /// <summary>
        /// Returns only the item ids, not reply ids, that the contact has read within the given
        /// project.
        /// </summary>
        public List<long> GetFeedItemReadIds(long organisationId, long projectId, long contactId)
        {
            return _context.FeedReads.Where(eachRead => eachRead.OrganisationId == organisationId && eachRead.ProjectId == projectId && eachRead.ReadByContactId == contactId && eachRead.FeedItemId != null).Select(eachRead => eachRead.FeedItemId.Value).ToList();
        }
    }
}
