using System;

namespace Bralario.Models
{
    /// <summary>
    /// Holds Entity Type and Notification Type
    /// </summary>
    public class NotificationMasterType
    {
        /// <summary>
        /// Pairs an entity type with a notification type as plain strings.
        /// </summary>
        public string EntityType { get; set; }
        public string NotificationType { get; set; }
    }
}
