/*
 * Toggles a like by a contact on either a note or a note comment: an existing matching like is
 * removed, otherwise a new one is added to the context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class NoteLikesRepository : EfRepository<IPracticeDbContext, NoteLike>, INoteLikesRepository
    {
        public NoteLikesRepository(IPracticeDbContext context) : base(context)
        {
        }

        public void LikeUnlike(long organisationId, long? noteId, long? contactId, long? noteCommentId)
        {
            NoteLike noteLike = new NoteLike();
            // noteId takes precedence: when both ids are given, only likes on the note are
            // searched, but a newly added like stores both ids.
            if (noteId != null)
            {
                noteLike = Context.NoteLikes.Where(o => o.OrganisationId == organisationId && o.NoteId == noteId.Value && o.ContactId == contactId).FirstOrDefault();
            }
            else if (noteCommentId != null)
            {
                noteLike = Context.NoteLikes.Where(o => o.OrganisationId == organisationId && o.NoteCommentId == noteCommentId.Value && o.ContactId == contactId).FirstOrDefault();
            }

            if (noteLike == null)
                Context.NoteLikes.Add(new NoteLike { OrganisationId = organisationId, NoteId = noteId, ContactId = contactId, NoteCommentId = noteCommentId });
            else
                Context.NoteLikes.Remove(noteLike);
        }
    }
}
