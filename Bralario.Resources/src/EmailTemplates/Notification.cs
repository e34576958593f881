/*
 * Defines BaseNotificationEmailEntry, which holds text and a preformatted timestamp string, an
 * announcement entry that extends it, and a separate storage-usage record whose sizes and
 * percentage are kept as text.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class AnnouncementEmailEntry : BaseNotificationEmailEntry
    {
        public string AnnouncementType { get; set; }
        public string Content { get; set; }
        public string ElapsedTime { get; set; }
    }

    public class BaseNotificationEmailEntry
    {
        public string NotificationText { get; set; }
        public string AdditionalText { get; set; }
        public string Timestamp { get; set; }
    }

    public class StorageUsageWarning
    {
        /// <summary>
        /// Empty constructor, so every property of a new instance is null.
        /// </summary>
        public StorageUsageWarning()
        {

        }
        public string OrganisationName { get; set; }
        public string RecipientName { get; set; }
        public string SubscriptionPageUrl { get; set; }
        public string AllocatedStorageInGB { get; set; }
        public string UsedStorageInGB { get; set; }
        public string UsedPercentage { get; set; }
    }
}
