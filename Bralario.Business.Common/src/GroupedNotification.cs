#region Using Statements

// Generic Classes
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

// Model class used in this file
using Bralario.Models.Notifications;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.L10n;
using Notification = Bralario.Models.Notifications.Notification;

#endregion

namespace Bralario.Business.Common
{
    #region GroupedNotification

    /// <summary>
    /// This class is used to map all properties that will be required on the front end (Both API and Client side application)
    /// </summary>
    public class GroupedNotification
    {
        #region Static

        /// <summary>
        /// This regular expression is used to find occurrences of {} that have values between the two brackets specified
        /// </summary>
        private static readonly Regex parameterNamePattern = new Regex("({[A-za-z0-9.]*})+");
        /// <summary>
        /// Per-instance state that Map sets; its values select the template row in
        /// NotificationMessageTemplateMap.Maps.
        /// </summary>
        private bool HasCreate = false;
        private bool HasUpdate = false;
        private bool HasReply = false;
        private bool HasMultipleReply = false;
        private bool IsAssigned = false;

        /// <summary>
        /// A notification type counts as create, update or reply only if it is listed here; the
        /// comparison is exact and case sensitive.
        /// </summary>
        private static List<string> CreatedTypeNotifications = new List<string>
        {
            "NEW_ANNOUNCEMENT",
            "NEW_CHAT",
            "TODO_CREATED"
        };
        private static List<string> UpdatedTypeNotifications = new List<string>
        {
            "NOTE_UPDATED",
            "TODO_UPDATED"
        };
        private static List<string> ReplyTypeNotifications = new List<string>
        {
            "NEW_CHAT_REPLY",
            "NEW_ANNOUNCEMENT_REPLY",
            "TODO_REPLIED",
            "NOTE_REPLIED"
        };

        #endregion

        #region constructor

        public GroupedNotification()
        {
            Notifications = new List<Bralario.Models.Notifications.Notification>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The one that triggerd the event
        /// </summary>
        public string EntityType { get; private set; }

        /// <summary>
        /// For Feed Item Replied notifications this will have the parent entity detail
        /// </summary> 
        public string ParentEntityType { get; private set; }

        /// <summary>
        /// For Feed Item Replied notifications this will have the parent entity's Id value
        /// </summary>
        public string ParentEntityId { get; private set; }


        /// <summary>
        /// This is the text that will show on the notification list
        /// </summary>
        public string Text { get; private set; }

        public string AdditionalText { get; private set; }

        /// <summary>
        /// This is returned based on when the notification was created
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// This is the url where the user will be directed to upon clicking on the notification
        /// </summary>
        public string DetailsInfoUrl { get; private set; }

        /// <summary>
        /// This is the notification type which will be used in conjuction with template replacement
        /// Most used type for Synergy2000 are
        /// 1. NEW_UPDATE - update that was added to the system like note, to-do, new announcement, announcement reply, new calendar event, emailed report, raised invoice
        /// 2. ALERT - alerts from processes like Billing Cut Off, Late Time Entries, Report Publishing 
        /// </summary>
        public string NotificationType { get; private set; }

        /// <summary>
        /// This is the DateTime to be used when ordering the notification list
        /// </summary>
        public DateTime CreatedOn { get; private set; }

        public long? ProjectId { get; private set; }

        public long? ContactId { get; private set; }

        public string ContactEmail { get; private set; }

        public string ContactName { get; private set; }

        public bool? ContactIsStaff { get; private set; }
        public long? LoggedInContactId { get; private set; }
        public bool? LoggedInContactIsStaff { get; private set; }

        public long OrganisationId { get; private set; }

        public string SelectedResxTemplate { get; private set; }

        /// <summary>
        /// This will hold the records of notifications that have been grouped together
        /// </summary>
        public IList<Bralario.Models.Notifications.Notification> Notifications { get; private set; }


        #endregion

        /// <summary>
        /// Builds the display fields from the newest notification by CreatedDate. The list must not
        /// be empty, or firstNotification is null and the next line throws.
        /// </summary>
        public void Map(List<Bralario.Models.Notifications.Notification> notifications, string loggedInUsername, Contact loggedInContact = null, string loggedInTimeZoneId = null)
        {
            var firstNotification = notifications.OrderByDescending(eachNotification => eachNotification.CreatedDate).FirstOrDefault();
            EntityType = firstNotification.EntityType;
            ParentEntityType = firstNotification.ParentEntityType;
            ParentEntityId = firstNotification.ParentEntityId;
            CreatedOn = firstNotification.CreatedDate;
            NotificationType = firstNotification.NotificationType;
            DetailsInfoUrl = firstNotification.DetailInfoUrl;
            Notifications = notifications;
            ProjectId = firstNotification.ProjectId;
            ContactId = firstNotification.ContactId;
            OrganisationId = firstNotification.OrganisationId;

            if (firstNotification.Contact != null)
            {
                ContactEmail = firstNotification.Contact.Email;
                ContactName = firstNotification.Contact.Name;
                ContactIsStaff = firstNotification.Contact.IsStaff;
            }

            if (loggedInContact != null)
            {
                LoggedInContactId = loggedInContact.Id;
                LoggedInContactIsStaff = loggedInContact.IsStaff;
            }

            // get parameters object from the entity
            var keyValuePairs = firstNotification.GetParameters();

            // This part of the code is responsible to generate the text on the notification system.
            // It will take the text from the resource file and will map it with the key value pair
            // to associate with the dynamic data that needs to display as well
            Dictionary<string, string> commonParameters = new Dictionary<string, string>();

            // TimeAgo is relative to StartDate when it is present, and to CreatedDate otherwise.
            commonParameters.Add("TimeAgo", firstNotification.StartDate.HasValue ? firstNotification.StartDate.Value.Elapsed() : firstNotification.CreatedDate.Elapsed());

            // Keeps one notification per contact and type, the one with the latest StartDate, so
            // repeats from the same person count once.
            var groupedNotifications = notifications.GroupBy(eachNotification => new { eachNotification.ContactId, eachNotification.NotificationType })
                                                            .Select(eachGrouped => eachGrouped.OrderByDescending(eachEntryInGrouped => eachEntryInGrouped.StartDate)
                                                                                                    .FirstOrDefault()).ToList();

            commonParameters.Add("CreateVerb", Strings.Created.ToLower());
            // For example, three grouped entries give a count of 2, as in "and 2 others".
            commonParameters.Add("GroupedRecordCountLessOne", (groupedNotifications.Count - 1).ToString());

            // The flags are computed on the deduplicated groups, not on the raw list.
            HasCreate = groupedNotifications.Where(eachNotification => CreatedTypeNotifications.Contains(eachNotification.NotificationType)).Any();
            var updatedNotifications = groupedNotifications.Where(eachNotification => UpdatedTypeNotifications.Contains(eachNotification.NotificationType)).OrderByDescending(eachNotification => eachNotification.StartDate).ToList();
            HasUpdate = updatedNotifications.Count() > 0;

            if (updatedNotifications.Count() > 0)
            {
                var notification = updatedNotifications.FirstOrDefault();
                if (notification != null)
                {
                    var parameters = notification.GetParameters();
                    if (parameters.ContainsKey("Contact.Name"))
                    {
                        commonParameters.Add("UpdatedBy.Name", parameters["Contact.Name"].ToString());
                    }
                }
            }

           

            var repliedNotifications = groupedNotifications.Where(eachNotification => ReplyTypeNotifications.Contains(eachNotification.NotificationType)).OrderByDescending(eachNotification => eachNotification.StartDate).ToList();

            // Exactly one reply sets HasReply and two or more set HasMultipleReply, so both are
            // never true together, as the map lookup requires.
            if (repliedNotifications.Count() == 1)
            {
                HasReply = true;
            }
            else if (repliedNotifications.Count() > 1)
            {
                HasMultipleReply = true;
                // For example, four replies give OthersCount 3.
                commonParameters.Add("OthersCount", (repliedNotifications.Count() - 1).ToString());
            }

            if (HasReply || HasMultipleReply)
            {
                if(repliedNotifications.FirstOrDefault() != null)
                {
                    // The replier name comes from the newest reply.
                    var replyParameters = repliedNotifications.FirstOrDefault().GetParameters();
                    if (replyParameters.ContainsKey("Contact.Name"))
                        commonParameters.Add("RepliedBy.Name", (replyParameters["Contact.Name"] != null ? replyParameters["Contact.Name"].ToString() : string.Empty));
                }
                    
            }
           

            // The indexer on keyValuePairs throws if a key is missing, so each branch relies on
            // the parameters holding its entity's keys.
            if (firstNotification.ParentEntityType == "FEED_ITEM")
            {
                var type = keyValuePairs["FeedItem.Type"] != null ? keyValuePairs["FeedItem.Type"].ToString() : string.Empty;
                switch (type)
                {
                    case "Invoice":
                        commonParameters.Add("Objecttype", Strings.Invoice.ToLower());
                        break;

                    case "Transmittal":
                        // A transmittal overwrites the default "created" verb with "sent".
                        commonParameters["CreateVerb"] = Strings.Sent.ToLower();
                        commonParameters.Add("Objecttype", Strings.Transmittal.ToLower());
                        break;

                    case "Chat":
                        commonParameters.Add("Objecttype", Strings.Chat.ToLower());
                        break;

                    default:
                        commonParameters.Add("Objecttype", Strings.Announcement.ToLower());
                        break;
                }

                commonParameters.Add("Subject", keyValuePairs["FeedItem.Subject"] == null ? string.Empty : keyValuePairs["FeedItem.Subject"].ToString());
                AdditionalText = ReplaceParamsWithValues(Strings.Portal_Notification_Additional_Info, keyValuePairs, new Dictionary<string, string>());
            }
            else if (firstNotification.ParentEntityType == "NOTE")
            {
                commonParameters.Add("Subject", keyValuePairs["Note.Subject"] == null ? string.Empty : keyValuePairs["Note.Subject"].ToString());
                commonParameters.Add("Objecttype", Strings.Note.ToLower());
                AdditionalText = ReplaceParamsWithValues(Strings.Note_Notification_Additional_Info, keyValuePairs, new Dictionary<string, string>());
            }
            else if (firstNotification.ParentEntityType == "TODO")
            {
                commonParameters.Add("Subject", keyValuePairs["ToDo.Subject"] != null ? keyValuePairs["ToDo.Subject"].ToString() : string.Empty);
                var ToDoCurrentlyAssignedUserName = keyValuePairs.ContainsKey("ToDo.AssignedContact.Username") && keyValuePairs["ToDo.AssignedContact.Username"] != null ? keyValuePairs["ToDo.AssignedContact.Username"].ToString() : string.Empty;
                if (!string.IsNullOrWhiteSpace(ToDoCurrentlyAssignedUserName) && loggedInUsername == ToDoCurrentlyAssignedUserName)
                {
                    IsAssigned = true;
                }
                commonParameters.Add("Objecttype", Strings.ToDo.ToLower());
                AdditionalText = ReplaceParamsWithValues(Strings.ToDo_Notification_Additional_Info, keyValuePairs, new Dictionary<string, string>());
            }
            else if (firstNotification.ParentEntityType == "LEAVE")
            {
                commonParameters.Add("Subject", keyValuePairs["Leave.Subject"] != null ? keyValuePairs["Leave.Subject"].ToString() : string.Empty);
                commonParameters.Add("Objecttype", Strings.Leave.ToLower());

                if (keyValuePairs["Leave.StartDate"] != null)
                {
                    var startDate = Convert.ToDateTime(keyValuePairs["Leave.StartDate"]);
                    commonParameters.Add("StartDate", startDate.ToShortDateString());
                }

                if (keyValuePairs["Leave.EndDate"] != null)
                {
                    var endDate = Convert.ToDateTime(keyValuePairs["Leave.EndDate"]);
                    commonParameters.Add("EndDate", endDate.ToShortDateString());
                }
            }
            else if(firstNotification.ParentEntityType == "REPORT")
            {
                commonParameters.Add("Report.FileName", keyValuePairs["Report.FileName"].ToString());
                commonParameters.Add("Folder.Url", keyValuePairs["Folder.Url"].ToString());                
            }

            // we need to show the same replacement as it is the same record with different reply
            string Template = string.Empty;
            if (firstNotification.ParentEntityType != "LEAVE")
            {
                // Non-staff replies to announcements get their own template unless the viewer is
                // staff or is the replier. The && binds tighter than ||, so a null contact always
                // takes the first template.
                if (firstNotification.ParentEntityType == "FEED_ITEM" && firstNotification.EntityType == "FEED_ITEM_REPLY" && firstNotification.NotificationType == "NEW_ANNOUNCEMENT_REPLY" && firstNotification.Contact != null && firstNotification.Contact.IsStaff == false)
                {
                    if (loggedInContact == null || loggedInContact.IsStaff == false && firstNotification.Contact.Id != loggedInContact.Id)
                    {
                        Template = "Notification_Announcement_External_User_Replied";
                    }
                    else
                    {
                        // FirstOrDefault is dereferenced directly, so a flag combination with no
                        // row in Maps throws, for example all flags false.
                        Template = NotificationMessageTemplateMap.Maps.Where(eachMap => eachMap.HasCreate == HasCreate && eachMap.HasUpdate == HasUpdate && eachMap.HasReply == HasReply && eachMap.HasMultipleReplies == HasMultipleReply && eachMap.IsAssigned == IsAssigned).FirstOrDefault().ResxTemplateName;
                    }
                }  
                else if (firstNotification.NotificationType == "REPORT_EXPORT_COMPLETED")
                {
                   Template = "Notification_Report_Export_Completed";
                }
                else
                {
                    Template = NotificationMessageTemplateMap.Maps.Where(eachMap => eachMap.HasCreate == HasCreate && eachMap.HasUpdate == HasUpdate && eachMap.HasReply == HasReply && eachMap.HasMultipleReplies == HasMultipleReply && eachMap.IsAssigned == IsAssigned).FirstOrDefault().ResxTemplateName;
                }
               
            }
            else
            {
                // Leave notifications choose the template by type only; an unlisted type leaves
                // Template empty, and Text stays unset.
                switch(firstNotification.NotificationType)
                {
                    case "LEAVE_ADDED":
                        Template = "Notification_Leave_Added";
                        break;
                    case "LEAVE_REQUESTED":
                        Template = "Notification_Leave_Requested";
                        break;
                    case "LEAVE_ADDED_MANAGER":
                        Template = "Notification_Leave_Added_Manager";
                        break;
                    case "LEAVE_CHANGE_STATUS":
                        Template = "Notification_Leave_Change_Status";
                        break;
                    case "LEAVE_CHANGE_STATUS_MANAGER":
                        Template = "Notification_Leave_Change_Status_Manager";
                        break;
                    case "LEAVE_UPDATED":
                        Template = "Notification_Leave_Updated";
                        break;
                    case "LEAVE_UPDATED_MANAGER":
                        Template = "Notification_Leave_Updated_Manager";
                        break;
                }
            }
           
            if (!string.IsNullOrWhiteSpace(Template))
            {
                var resx = Strings.ResourceManager.GetString(Template);
                SelectedResxTemplate = resx;
                Text = ReplaceParamsWithValues(resx, keyValuePairs, commonParameters);
            }

            Timestamp = firstNotification.StartDate.HasValue ? firstNotification.StartDate.Value.Elapsed() : firstNotification.CreatedDate.Elapsed();
            if (firstNotification.ExpiryDate.HasValue && loggedInTimeZoneId != null)
            {
                // The expiry suffix is added only when a time zone is supplied.
                Timestamp = Timestamp + " - " + firstNotification.ExpiryDate.Value.ExpiryDateDisplay(loggedInTimeZoneId);
            }

        }

        #region Utility Methods

        /// <summary>
        /// This will replace the parameters with values
        /// </summary>
        /// <param name="template">This should contain the named params that need to be replaced</param>
        /// <param name="parameters"> This should contain the key value pair of parameter name and the value that needs to be replaced</param>
        /// <returns>The template post replacement of the named params</returns>
        private static string ReplaceParamsWithValues(string template, Dictionary<string, object> parameters, Dictionary<string, string> commonParameters)
        {
            string templateToReturn = template;

            // Each {Name} placeholder is looked up first in the entity parameters and then in the
            // common parameters. A placeholder found in neither is left in the text unchanged.
            for (Match match = parameterNamePattern.Match(template); match != null && match.Success; match = match.NextMatch())
            {
                string matchingKey = match.Value.Replace("{", string.Empty).Replace("}", string.Empty);

                if (parameters.ContainsKey(matchingKey))
                {
                    var value = parameters[matchingKey];
                    // String.Replace replaces every occurrence, so a repeated placeholder is
                    // filled in on its first match.
                    templateToReturn = templateToReturn.Replace(match.Value, value == null ? string.Empty : value.ToString());
                }
                else if (commonParameters.ContainsKey(matchingKey))
                {
                    var value = commonParameters[matchingKey];
                    templateToReturn = templateToReturn.Replace(match.Value, value.ToString());
                }

            }

            return templateToReturn;
        }

        #endregion
    }

    #endregion
}
