/*
 * Declares storage for Notification from Bralario.Models.Notifications. It has per-user paged and
 * grouped reads by username, and lookups by parent entity type and id strings.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Notifications;

namespace Bralario.Data.Abstract
{
    public interface INotificationsRepository
    {
        Notification Create(Notification notification);

        IPagingList<Notification> Get(string username, PagingCriteria criteria); 

        /// <summary>
        /// Each page item is itself a List&lt;Notification&gt;.
        /// </summary>
        IPagingList<List<Notification>> GetGrouped(string username, NotificationsCriteria criteria);

        Notification Get(string parentEntityType, string parentEntityId, string notificationType);

        List<Notification> GetByParentEntity(string parentEntityType, string parentEntityId );

        Notification GetById(long id);

        Notification Update(Notification notification);

        /// <summary>
        /// Dismiss is keyed by username and notification id, while Delete takes only the id.
        /// </summary>
        void Dismiss(string username, long notificationId);

        void Delete(long id);
    }
}
