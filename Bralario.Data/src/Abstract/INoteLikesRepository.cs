/*
 * Declares one LikeUnlike member; noteId, contactId and noteCommentId are all nullable.
 */
namespace Bralario.Data.Abstract
{
    public interface INoteLikesRepository
    {
        void LikeUnlike(long organisationId, long? noteId, long? contactId, long? noteCommentId);
    }
}
