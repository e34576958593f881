/*
 * Declares adding and removing a FeedItemLike within an organisation.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IFeedItemLikesRepository
    {
        FeedItemLike Create(long organisationId, FeedItemLike like);
        void Remove(long organisationId, long likeId);
    }
}
