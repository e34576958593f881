/*
 * Defines data holders for a notification digest: a recipient-level object carrying a list of
 * entries, unread counts and links, a standalone statistics record, and a contact-specific entry
 * type derived from BaseNotificationEmailEntry. The only computed member is the unread total,
 * which sums the two stored counts each time it is read.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Resources.EmailTemplates
{
    public class DailyNotificationEmail
    {
        public string RecipientName { get; set; }
        /// <summary>
        /// Not initialised, so it is null until a list is assigned; it can hold
        /// NotificationEmailEntry, AnnouncementEmailEntry or any other BaseNotificationEmailEntry
        /// subtype.
        /// </summary>
        public List<BaseNotificationEmailEntry> NotificationEntries { get; set; }
        public string ViewNotificationUrl { get; set; }
        public string DisableNotificationUrl { get; set; }
        public string MonthName { get; set; }
        public string DateOfMonth { get; set; }
        public int TotalUnreadNotifications { get; set; }
        public int TotalUnreadSynergyAnnouncements { get; set; }
        /// <summary>
        /// Recomputed on every read rather than stored: 4 unread notifications and 2 unread
        /// announcements give 6.
        /// </summary>
        public int TotalUnread
        {
            get
            {
                return TotalUnreadNotifications + TotalUnreadSynergyAnnouncements;
            }
        }
        public string HeaderText { get; set; }
       
    }

    public class NotificationStatistics
    {
        public int New { get; set; }
        public int Recent { get; set; }
        public int Old { get; set; }
        public DateTime MostRecentNotificationDate { get; set; }
        public int DaysSinceMostRecentNotification { get; set; }
        public int RecentAnnouncementCount { get; set; }
    }

    /// <summary>
    /// Adds contact fields to the shared text and timestamp fields inherited from
    /// BaseNotificationEmailEntry.
    /// </summary>
    public class NotificationEmailEntry : BaseNotificationEmailEntry
    { 
        public long ContactId { get; set; }
        public string ContactName { get; set; }
        public string ProfilePictureUrl { get; set; }
        public string NotificationType { get; set; }
        public string UnfollowUrl { get; set; }
    }
}
