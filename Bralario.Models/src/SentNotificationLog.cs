using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Holds Sent Notification table to observe sent Daily Notifications in last 24hours.
    /// </summary>
    public class SentNotificationLog
    {
        /// <summary>
        /// Logs sends to a user so daily sends in the last 24 hours can be checked.
        /// </summary>
        public long Id { get; set; }

        [MaxLength(256), Index("IX_SentNotificationLog_Username")]
        public string Username { get; set; }

        /// <summary>
        /// Either id may be null, so a row can point to a notification, an announcement, or
        /// neither.
        /// </summary>
        public long? NotificationId { get; set; }
        public virtual Notifications.Notification Notification { get; set; }

        public long? AnnouncementId { get; set; }
        public virtual Announcements.Announcement Announcement { get; set; }

        /// <summary>
        /// Last Sent Time of any Notification including Daily Notifications. 
        /// </summary>
        public DateTime? LastDailyNotificationSentTime { get; set; }

        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }
        public System.DateTime UpdatedDate { get; set; }
    }
}
