/*
 * Declares follow state by parent entity type and id; GetNotFollowing takes and returns arrays of
 * ids, and the username for UnFollow is optional.
 */
using Bralario.Models;

namespace Bralario.Business.Common.Abstract
{
    public interface IEntityNonFollowerService
    {
        long[] GetNotFollowing(long parentEntityType, long[] parentEntityIds);
        void Follow(long parentEntityType, long parentEntityId);
        NotificationUnfollow UnFollow(long parentEntityType, long parentEntityId, string username = null);
    }
}
