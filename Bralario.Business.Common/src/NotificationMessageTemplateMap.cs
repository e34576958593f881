#region Using Statements

// Generic Classes
using System.Collections.Generic;

#endregion

namespace Bralario.Business.Common
{
    /// <summary>
    /// This class maps combinations of notification states to the name of the resource template used for the notification text
    /// </summary>
    public class NotificationMessageTemplateMap
    {
        #region Public Properties
        /// <summary>
        /// The five flags together are the key of an entry. GroupedNotification.Map takes the first
        /// entry whose five flags all equal its own and reads ResxTemplateName from it.
        /// </summary>
        public bool HasCreate { get; private set; }
        public bool HasUpdate { get; private set; }
        public bool HasReply { get; private set; }
        public bool HasMultipleReplies { get; private set; }
        public bool IsAssigned { get; private set; }
        /// <summary>
        /// Holds the name of a resource string, not the text itself; Map passes it to
        /// Strings.ResourceManager.GetString and then fills in the placeholders.
        /// </summary>
        public string ResxTemplateName { get; private set; }
        /// <summary>
        /// Filled once by the static constructor. Map reads it only for parent types other than
        /// LEAVE, and only when no fixed template such as the report-export one has already been
        /// chosen.
        /// </summary>
        public static List<NotificationMessageTemplateMap> Maps { get; private set; }
        #endregion

        /// <summary>
        /// Runs once, before Maps is first read, and adds 22 entries: 12 with HasCreate set, 6 with
        /// HasUpdate but not HasCreate, and 4 with only reply and assignment flags. No two entries
        /// share a flag combination, so the order of the Add calls does not change which entry a
        /// lookup finds. No entry has every flag false or only IsAssigned set. No entry has both
        /// HasReply and HasMultipleReplies true, which matches Map, where the two are set in an
        /// if/else-if.
        /// </summary>
        static NotificationMessageTemplateMap()
        {
            Maps = new List<NotificationMessageTemplateMap>();

            // Flags left out of an initializer keep the bool default of false, so this entry
            // matches HasCreate alone, with no update, reply or assignment.
            var defaultMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,

                ResxTemplateName = "Notification_Object_Created"
            };
            Maps.Add(defaultMap);

            //Has Create With IsAssigned

            var hasCreateWithIsAssignedMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Assignee"
            };
            Maps.Add(hasCreateWithIsAssignedMap);

            //Has create with update
            var hasCreateWithUpdateMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,

                ResxTemplateName = "Notification_Object_Created_Updated"
            };
            Maps.Add(hasCreateWithUpdateMap);

            //Has create with update and isAssignee
            var hasCreateWithUpdateWithIsAssignedMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Assignee"
            };
            Maps.Add(hasCreateWithUpdateWithIsAssignedMap);

            //Has Create with Reply
            var hasCreateWithReplyMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasReply = true,

                ResxTemplateName = "Notification_Object_Created_Replied"
            };
            // HasReply means exactly one reply-type notification is left after Map keeps the
            // newest notification per contact and notification type.
            Maps.Add(hasCreateWithReplyMap);

            //Has Create and reply with :IsAssigned
            var hasCreateWithReplyWithIsAssignedMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasReply = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Replied_Assignee"
            };
            Maps.Add(hasCreateWithReplyWithIsAssignedMap);

            //Has Create With Multi replies
            var hasCreateWithMultipleReplies = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasMultipleReplies = true,
                ResxTemplateName = "Notification_Object_Created_Multiple_Replies"
            };
            // HasMultipleReplies means two or more reply-type notifications are left. Map then
            // also sets OthersCount to that count less one, so three replies give OthersCount 2.
            Maps.Add(hasCreateWithMultipleReplies);

            //Has Create With Multi replies with IsAssigned
            var hasCreateWithMultipleRepliesWithIsAssigned = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                IsAssigned = true,
                HasMultipleReplies = true,
                ResxTemplateName = "Notification_Object_Created_Multiple_Replies_Assignee"
            };
            Maps.Add(hasCreateWithMultipleRepliesWithIsAssigned);


            //Has create, update and Reply
            var hasUpdateWithReplyMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,
                HasReply = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Replied"
            };
            // The variable name leaves out the create flag, but HasCreate is set, so this entry
            // covers create, update and a single reply together.
            Maps.Add(hasUpdateWithReplyMap);

            //Has create, update with reply and IsAssigned
            var hasUpdateWithReplyWithIsAssignedMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,
                HasReply = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Replied_Assignee"
            };
            Maps.Add(hasUpdateWithReplyWithIsAssignedMap);

            //Has create, update with multiple reply
            var hasUpdateWithMultipleRepliesMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,
                HasMultipleReplies = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Multiple_Replies"
            };
            // Same as the create, update and reply entry, but for two or more replies.
            Maps.Add(hasUpdateWithMultipleRepliesMap);

            //Has create, update with multiple reply with IsAssignee
            var hasUpdateWithMultipleRepliesAssignMap = new NotificationMessageTemplateMap()
            {
                HasCreate = true,
                HasUpdate = true,
                HasMultipleReplies = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Multiple_Replies_Assignee"
            };
            Maps.Add(hasUpdateWithMultipleRepliesAssignMap);

            #region NO CREATED STATUS

            //Has Update
            var hasUpdateWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                ResxTemplateName = "Notification_Object_Created_Updated"
            };
            // This entry and the five below reuse the template names of their HasCreate
            // counterparts. Leaving out the create flag therefore still selects the same resource
            // string.
            Maps.Add(hasUpdateWithoutCreatedMap);

            //Has update and IsAssigned
            var hasUpdateAssignWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Assignee"
            };
            Maps.Add(hasUpdateAssignWithoutCreatedMap);

            //Has update and reply
            var hasUpdateAndReplyWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                HasReply = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Replied"
            };
            Maps.Add(hasUpdateAndReplyWithoutCreatedMap);

            //Has update, reply and assigned
            var hasUpdateReplyAndAssignWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                HasReply = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Replied_Assignee"
            };
            Maps.Add(hasUpdateReplyAndAssignWithoutCreatedMap);

            //Has update and multiple replies
            var hasUpdateAndMultipleReplyWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                HasMultipleReplies = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Multiple_Replies"
            };
            Maps.Add(hasUpdateAndMultipleReplyWithoutCreatedMap);

            //Has update, multiple replies and assigned
            var hasUpdateAndMultipleReplyAssignWithoutCreatedMap = new NotificationMessageTemplateMap()
            {
                HasUpdate = true,
                HasMultipleReplies = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Updated_Multiple_Replies_Assignee"
            };
            Maps.Add(hasUpdateAndMultipleReplyAssignWithoutCreatedMap);

            #endregion

            #region NO CREATED AND UPDATED STATUS

            //Has Reply
            var hasReplyOnlyMap = new NotificationMessageTemplateMap()
            {
                HasReply = true,
                ResxTemplateName = "Notification_Object_Created_Replied"
            };
            // A single reply on its own reuses the create-and-reply template names, here and in
            // the assigned entry below.
            Maps.Add(hasReplyOnlyMap);

            //Has Reply and is Assinged
            var hasReplyAssignedOnlyMap = new NotificationMessageTemplateMap()
            {
                HasReply = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Created_Replied_Assignee"
            };
            Maps.Add(hasReplyAssignedOnlyMap);

            //Has multiple replies
            var hasMultipleReplyOnlyMap = new NotificationMessageTemplateMap()
            {
                HasMultipleReplies = true,
                ResxTemplateName = "Notification_Object_Multiple_Replies"
            };
            // Unlike a single reply, multiple replies on their own get template names without
            // Created, here and in the assigned entry below.
            Maps.Add(hasMultipleReplyOnlyMap);

            //Has multiple replies and IsAssigned
            var hasMultipleReplyAssignOnlyMap = new NotificationMessageTemplateMap()
            {
                HasMultipleReplies = true,
                IsAssigned = true,
                ResxTemplateName = "Notification_Object_Multiple_Replies_Assignee"
            };
            Maps.Add(hasMultipleReplyAssignOnlyMap);

            #endregion
        }

        /// <summary>
        /// Private, so instances can only be built inside this class, which happens only in the
        /// static constructor.
        /// </summary>
        private NotificationMessageTemplateMap()
        {

        }
    }
}
