/*
 * Declares notification processing: accepting a new NotificationMessage, processing queued ones,
 * and sending daily notification emails given a base URL.
 */
using System.Collections.Generic;
using Bralario.Models.Notifications;

namespace Bralario.Business.Common.Abstract
{
    public interface INotificationProcessorService
    {
        void New(NotificationMessage message);
        void ProcessQueued();
        List<GroupedNotification> SendDailyNotificationEmail(string username, string baseUrl);
        void SendDailyNotification(string baseUrl);
    }
}
