namespace Bralario.Business.Common
{
    /// <summary>
    /// The NotificationType values a notification is stored with; each value is its own name.
    /// </summary>
    public static class NotificationType
    {
        public const string NEW_CHAT = "NEW_CHAT";
        public const string NEW_CHAT_REPLY = "NEW_CHAT_REPLY";
        public const string ADD_CONTACTS_TO_CHAT = "ADD_CONTACTS_TO_CHAT";
        public const string REMOVE_CONTACTS_FROM_CHAT = "REMOVE_CONTACTS_FROM_CHAT";
        public const string NEW_ANNOUNCEMENT = "NEW_ANNOUNCEMENT";
        public const string NEW_ANNOUNCEMENT_REPLY = "NEW_ANNOUNCEMENT_REPLY";
        public const string NOTE_UPDATED = "NOTE_UPDATED";
        public const string NOTE_REPLIED = "NOTE_REPLIED";
        public const string NOTE_DELETED = "NOTE_DELETED";
        public const string TODO_CREATED = "TODO_CREATED";
        public const string TODO_UPDATED = "TODO_UPDATED";
        public const string TODO_REPLIED = "TODO_REPLIED";
        public const string LEAVE_ADDED = "LEAVE_ADDED";
        public const string LEAVE_REQUESTED = "LEAVE_REQUESTED";
        public const string LEAVE_ADDED_MANAGER = "LEAVE_ADDED_MANAGER";
        public const string LEAVE_CHANGE_STATUS = "LEAVE_CHANGE_STATUS";
        public const string LEAVE_CHANGE_STATUS_MANAGER = "LEAVE_CHANGE_STATUS_MANAGER";
        public const string LEAVE_UPDATED = "LEAVE_UPDATED";
        public const string LEAVE_UPDATED_MANAGER = "LEAVE_UPDATED_MANAGER";
        public const string REPORT_EXPORT_COMPLETED = "REPORT_EXPORT_COMPLETED";
    }

    /// <summary>
    /// The NotificationFamily values: which area a notification belongs to.
    /// </summary>
    public static class NotificationFamily
    {
        public const string PORTALS = "PORTALS";
        public const string NOTES = "NOTES";
        public const string TODO = "TODO";
        public const string LEAVE = "LEAVE";
        public const string REPORT = "REPORT";
    }

    /// <summary>
    /// The EntityType and ParentEntityType names of a notification, and the numeric entity type ids
    /// that non-follower records and unsubscribe links use (feed item 11, note 7, to-do 12,
    /// leave 15, report 10).
    /// </summary>
    public static class EntityType
    {
        public const string FEED_ITEM = "FEED_ITEM";
        public const string FEED_ITEM_REPLY = "FEED_ITEM_REPLY";
        public const string NOTE = "NOTE";
        public const string TODO = "TODO";
        public const string LEAVE = "LEAVE";
        public const string REPORT = "REPORT";

        public const long NOTEID = 7;
        public const long REPORTID = 10;
        public const long TODOID = 12;
        public const long LEAVEID = 15;
    }

    /// <summary>
    /// The FeedItem.Type values.
    /// </summary>
    public static class FeedItemType
    {
        public const string Announcement = "Announcement";
        public const string Chat = "Chat";
        public const string Invoice = "Invoice";
        public const string Transmittal = "Transmittal";
    }

    /// <summary>
    /// What an unsubscribe link turns off, sent as its number.
    /// </summary>
    public enum NotificationSubscriptionType
    {
        AllNotifications,
        SingleItem,
        ImmediateNotifications
    }
}
