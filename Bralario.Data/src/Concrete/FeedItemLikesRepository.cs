using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

/*This repository contains all the functions wich potents to handle operations against FeedItemLike(s) table
 */
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for FeedItemLike records. Create and Remove only change the context; the caller
    /// saves.
    /// </summary>
    public class FeedItemLikesRepository : IFeedItemLikesRepository
    {
        private IPracticeDbContext _context;

        public FeedItemLikesRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public FeedItemLike Create(long organisationId, FeedItemLike like)
        {
            like.OrganisationId = organisationId;
            return _context.FeedItemLikes.Add(like);
        }

        /// <summary>
        /// Does nothing when the like is not found in the organisation.
        /// </summary>
        public void Remove(long organisationId, long likeId)
        {
            var like = _context.FeedItemLikes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == likeId);
            if (like != null)
            {
                _context.FeedItemLikes.Remove(like);
            }
        }
    }
}
