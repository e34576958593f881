/*
 * Declares a queue of NotificationMessage items with add and delete members. GetMessage returns an
 * IEnumerable rather than a single message.
 */
using Bralario.Models.Notifications;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface INotificationQueueRepository
    {
        void AddMessageToQueue(NotificationMessage message);
        void DeleteMessageFromQueue(NotificationMessage message);
        IEnumerable<NotificationMessage> GetMessage();
    }
}
