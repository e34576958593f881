/*
 * Toggles whether a contact follows a note by keeping one NoteNotification row per organisation,
 * note and contact and flipping its IsActive flag.
 */
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class NoteNotificationsRepository : EfRepository<IPracticeDbContext, NoteNotification>, INoteNotificationsRepository
    {
        public NoteNotificationsRepository(IPracticeDbContext context) : base(context)
        {
        }

        public void FollowUnfollow(long organisationId, long noteId, long contactId)
        {
            // The first call for a combination inserts an active row, and later calls flip it:
            // none becomes active, the second call makes it inactive, the third makes it active
            // again. Unfollowed rows are kept rather than deleted.
            var noteNotification = Context.NoteNotifications.Where(o => o.OrganisationId == organisationId && o.NoteId == noteId && o.ContactId == contactId).FirstOrDefault();
            if (noteNotification == null)
            {
               Context.NoteNotifications.Add(new NoteNotification()
               {
                   OrganisationId = organisationId,
                   NoteId = noteId,
                   ContactId = contactId,
                   IsActive = true
               });

            }
            else
            {
                noteNotification.IsActive = !noteNotification.IsActive;
            }
        }
    }
}
