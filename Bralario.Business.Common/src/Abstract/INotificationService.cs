/*
 * Declares notification reads for a user, such as segmented lists, paged and grouped pages, counts
 * and the sent log, along with update, bulk dismissal and delete.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Notifications;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Business.Common.Abstract
{
    public interface INotificationService
    {
        /// <summary>
        /// Returns Bralario.Models.Notification, which is a different type from the aliased
        /// Notification used by the other members.
        /// </summary>
        ISegmentedList<Bralario.Models.Notification> Get(string username, string nextId, int limit);
        long GetUnreadNotificationCount(string userName);
        int GetNotificationCount(string userName);
        IPagingList<Notification> GetPaged(PagingCriteria criteria);
        IPagingList<GroupedNotification> GetGrouped(NotificationsCriteria criteria);
        SentNotificationLog GetLog(string username);
        void CleanUpNotificationLog();
        Notification FindById(long id);
        Notification Update(Notification notification);
        void Dismiss(long[] notificationIds);
        void Delete(long id);
    }
}
