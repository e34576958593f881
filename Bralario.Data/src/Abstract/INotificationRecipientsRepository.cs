/*
 * Declares adding and removing notification recipients by username. The Notification alias points
 * at Bralario.Models.Notifications, and the members also spell out that full name.
 */
using Bralario.Models;
using Bralario.Models.Notifications;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Data.Abstract
{
    public interface INotificationRecipientsRepository
    {
        NotificationRecipient Create(Bralario.Models.Notifications.Notification notification, string username);

        NotificationRecipient AddNotificationRecipient(Bralario.Models.Notifications.Notification notification, string username);

        /// <summary>
        /// Removal takes a notification id rather than the Notification object.
        /// </summary>
        void RemoveNotificationRecipient(long notificationId, string username);
    }
}
