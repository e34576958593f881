/*
 * Reads and records which feed items and replies a portal contact has read, all through the
 * database unit of work. Marking feed items read also marks every reply on those items read for
 * the same contact, and everything is committed once at the end. GetUnreadCount resolves the
 * current user to a contact, requires Admin-level portal access on the project, and counts the
 * accessible items that have no read record.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Portals
{
    public class FeedItemReadService : IFeedItemReadService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public FeedItemReadService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public List<FeedRead> GetForMultipleFeedItemReplies(long organisationId, long contactId, List<long> feedItemIdReplyIds)
        {
            return _unitOfWork.FeedReads.GetForMultipleFeedItemReply(organisationId, contactId, feedItemIdReplyIds);
        }

        public List<FeedRead> GetForMultipleFeedItems(long organisationId, long contactId, List<long> feedItemIds)
        {
            return _unitOfWork.FeedReads.GetForMultipleFeedItem(organisationId, contactId, feedItemIds);
        }

        /// <summary>
        /// Marks the items read, collects the replies of each item, and marks each reply read
        /// before the single SaveChanges at the end. A FeedRead without a FeedItemId throws on
        /// .Value. A reply that can't be found throws before SaveChanges is reached.
        /// </summary>
        public void MarkFeedItemAsRead(long organisationId, List<FeedRead> feedReads, long contactId)
        {
            _unitOfWork.FeedReads.MarkFeedItemRead(organisationId, feedReads, contactId);

            var allReplies = new List<FeedItemReply>();
            foreach (var feedRead in feedReads)
            {
                allReplies.AddRange(_unitOfWork.FeedItemReplies.GetFeedItemRepliesByFeedItemId(feedRead.FeedItemId.Value));
            }

            foreach (var feedItemReply in allReplies)
            {
                MarkFeedItemReplyAsRead(organisationId, feedItemReply.Id, contactId);
            }

            this._unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Throws ValidationException when the reply is not found in the organisation, and passes
        /// the reply's own ProjectId to the repository. It calls no SaveChanges, so a caller must
        /// commit, as MarkFeedItemAsRead does.
        /// </summary>
        public void MarkFeedItemReplyAsRead(long organisationId, long feedItemReplyId, long contactId)
        {
            FeedItemReply feedItemReply = _unitOfWork.FeedItemReplies.GetById(organisationId, feedItemReplyId);
            if (feedItemReply == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            _unitOfWork.FeedReads.MarkFeedItemReplyRead(organisationId, feedItemReply.ProjectId,feedItemReplyId, contactId);
        }

        /// <summary>
        /// Returns 0 when no project-contact rows come back or none has Admin portal access. The
        /// user lookup is dereferenced without a null check. Except yields distinct ids, so
        /// duplicates count once. Example: accessible {1,2,2,3} and read {2} give {1,3}, which is
        /// 2.
        /// </summary>
        public long GetUnreadCount(long organisationId, long projectId)
        {
            var user = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, this._unitOfWork.CurrentUser.UserName, projectId);
            var projectContactResults = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { user.Id });
            if (projectContactResults == null)
            {
                return 0;
            }

            // The first row with portal access at Admin level supplies the project contact Id used
            // by the accessibility query below.
            ProjectContact userProjectContactResult = projectContactResults.Where(eachProjectContact => eachProjectContact.HasPortalAccess && eachProjectContact.PortalAccessLevel == (int) PortalAccessLevel.Admin).FirstOrDefault();

            
            if (userProjectContactResult == null)
            {
                return 0;
            }

            var allFeedItemIdsByContact = _unitOfWork.FeedItems.GetAllAccessible(organisationId, projectId, user.Id, userProjectContactResult.Id, true);
            var allFeedItemReadFeedItemIds = _unitOfWork.FeedReads.GetFeedItemReadIds(organisationId, projectId, user.Id);


            return allFeedItemIdsByContact.Except(allFeedItemReadFeedItemIds).Count();
        }
    }
}
