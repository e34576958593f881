using Bralario.Data.Abstract;

/*This repository contains all the functions wich potents to handle operations against FeedItemLike(s) table
 */
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for FeedItemLike records. It declares no members of its own.
    /// </summary>
    public class FeedItemLikesRepository : IFeedItemLikesRepository
    {
    }
}
