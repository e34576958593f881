using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// Narrowing a note's followers down to those a change is sent to.
    /// </summary>
    public static class NoteNotificationExtensions
    {
        public static List<NoteNotification> FilterActive(this List<NoteNotification> notifications)
        {
            return notifications.Where(n => n.IsActive).ToList();
        }

        /// <summary>
        /// Leaves out the followers who are any of the given contacts (e.g. the one who made the
        /// change).
        /// </summary>
        public static List<NoteNotification> FilterOutContactsIDs(this List<NoteNotification> notifications, List<long> contactIds)
        {
            return notifications.Where(n => !contactIds.Contains(n.ContactId)).ToList();
        }

        /// <summary>
        /// Keeps the followers who are staff with a user name (the contact must be loaded).
        /// </summary>
        public static List<NoteNotification> FilterStaffWithUsernames(this List<NoteNotification> notifications)
        {
            return notifications.Where(n => n.Contact != null && n.Contact.IsStaff && !string.IsNullOrWhiteSpace(n.Contact.UserName)).ToList();
        }
    }
}
