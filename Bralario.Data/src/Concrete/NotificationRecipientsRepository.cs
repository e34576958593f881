/*
 * Maintains the rows that link a notification to each username that should see it, and each row
 * carries the notification's organisation id and a read flag. Create always adds a new unread row
 * and links both sides of the relationship in memory. AddNotificationRecipient instead reuses any
 * row that already exists for the same notification and username. RemoveNotificationRecipient
 * deletes the first match, if there is one. None of these methods save.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Models.Notifications;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Data.Concrete
{
    public class NotificationRecipientsRepository : INotificationRecipientsRepository
    {
        private IPracticeDbContext _db;

        public NotificationRecipientsRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public NotificationRecipient Create(Notification notification, string username)
        {
            // DbSet.Create can return a change-tracking proxy, which new would not.
            var notificationRecipient = _db.NotificationRecipients.Create();
            notificationRecipient.Notification = notification;
            notificationRecipient.OrganisationId = notification.OrganisationId;
            notificationRecipient.Username = username;
            notificationRecipient.IsRead = false;

            // The collection is created on demand, so the new recipient shows up on the
            // notification before anything is saved.
            if (notification.NotificationRecipients == null)
            {
                notification.NotificationRecipients = new List<NotificationRecipient>();
            }

            notification.NotificationRecipients.Add(notificationRecipient);

            _db.NotificationRecipients.Add(notificationRecipient);

            return notificationRecipient;
        }

        public NotificationRecipient AddNotificationRecipient(Notification notification, string username)
        {
            //check for existing record
            var notificationRecipient = _db.NotificationRecipients.Where(eachRecipient => 
                eachRecipient.NotificationId == notification.Id && 
                eachRecipient.Username == username).FirstOrDefault();

            // Adding a recipient who already has a row marks that row unread again and clears
            // ReadDate, rather than inserting a second row.
            if (notificationRecipient != null)
            {
                notificationRecipient.IsRead = false;
                notificationRecipient.ReadDate = null;
            }
            else
            {
                notificationRecipient = _db.NotificationRecipients.Create();
                notificationRecipient.IsRead = false;
                notificationRecipient.ReadDate = null;
                notificationRecipient.Username = username;
                notificationRecipient.OrganisationId = notification.OrganisationId;
                // Unlike Create, this branch sets the NotificationId foreign key instead of the
                // Notification navigation, and it does not add to the notification's collection
                // itself.
                notificationRecipient.NotificationId = notification.Id;
                _db.NotificationRecipients.Add(notificationRecipient);
            }

            

            return notificationRecipient;
        }

        public void RemoveNotificationRecipient(long notificationId, string username)
        {
            // If no row matches, the method does nothing.
            var notificationRecipient = _db.NotificationRecipients.Where(eachRecipient =>
                eachRecipient.NotificationId == notificationId &&
                eachRecipient.Username == username).FirstOrDefault();

            if (notificationRecipient != null)
            {
                _db.NotificationRecipients.Remove(notificationRecipient);                
            }
        }
    }
}
