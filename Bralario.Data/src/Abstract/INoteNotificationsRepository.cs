/*
 * Declares a single FollowUnfollow member taking the organisation, note and contact ids as
 * non-nullable longs.
 */
namespace Bralario.Data.Abstract
{
    public interface INoteNotificationsRepository
    {
        void FollowUnfollow(long organisationId, long noteId, long contactId);
    }
}
