using Newtonsoft.Json;
using Bralario.Models.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models.Notifications
{
    /// <summary>
    /// Stored notification for an organisation, with its recipients and JSON parameters.
    /// </summary>
    public class Notification : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Holds the localised text generated for this notification. 
        /// This can be shown to the recipients in the Notification Center display.
        /// </summary>
        [Required]
        public string Text { get; set; }

        /// <summary>
        /// Notification type e.g Tasks Assigned To, Task Completed etc
        /// </summary>
        [Required]
        [MaxLength(255)]
        public string NotificationType { get; set; }

        /// <summary>
        /// Notification Family (grouping) is useful to ensure you only have one notification per Project/Staff/Task or any other combination.
        /// </summary>
        [MaxLength(255)]
        public string NotificationFamily { get; set; }

        /// <summary>
        /// This is the gateway URL that will be requested to get more details about this notification.
        /// </summary>
        public string DetailInfoUrl { get; set; }

        /// <summary>
        /// Identifier that was used to trigger this notification. e.g. project, company
        /// </summary>
        [Index("IX_Notification_EntityType")]
        [MaxLength(256)]
        public string EntityType { get; set; }

        /// <summary>
        /// Id of entity that was used to trigger this notification.
        /// </summary>
        [Index("IX_Notification_EntityId")]
        [MaxLength(256)]
        public string EntityId { get; set; }

        /// <summary>
        /// The parent identifier that was used to trigger this notification. e.g. project, company
        /// If the Entity is a Task Group, the parent entity will be the Company
        /// If the Entity is a Project, the Parent Entity will be the Company
        /// If the Entity is a Task, the Parent Entity will be the Task Group. 
        /// </summary>
        [Index("IX_Notification_ParentEntityType")]
        [MaxLength(256)]
        public string ParentEntityType { get; set; }

        /// <summary>
        /// The parent id of the entity that was used to trigger this notification.
        /// </summary>
        [Index("IX_Notification_ParentEntityId")]
        [MaxLength(256)]
        public string ParentEntityId { get; set; }

        /// <summary>
        /// The Contact that triggered this notification e.g Assigned To
        /// </summary>
        public long? ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        /// <summary>
        /// Serialized json notification parameters.
        /// Parameters are useful to store in a serialized way extra information that is specific to the entity, notification type or simply useful to recreate the notification at any time.
        /// </summary>
        public string Parameters { get; set; }

        public long? ProjectId { get; set; }

        public virtual Project Project { get; set; }

        /// <summary>
        /// Notification start date
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Notification expiry date
        /// </summary>
        public DateTime? ExpiryDate { get; set; }

        public virtual List<NotificationRecipient> NotificationRecipients { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Cache of the parsed Parameters; never mapped to a column.
        /// </summary>
        [NotMapped]
        private Dictionary<string, object> _deserialsedParameters;

        /// <summary>
        /// Sets the parameters by serializing them to JSON stored into the Notification.Parameters property.
        /// </summary>
        public void SetParameters(Dictionary<string, object> parameters)
        {
            // Clears the cache so a later GetParameters cannot return values from before this
            // call.
            _deserialsedParameters = null;
            Parameters = JsonConvert.SerializeObject(parameters);
        }

        /// <summary>
        /// Extracts parameters from the serialized Notification.Parameters property.
        /// </summary>
        public Dictionary<string, object> GetParameters()
        {
            // The cache is never filled here, so every call without it parses Parameters again and
            // returns a new dictionary.
            if(_deserialsedParameters != null)
            {
                return _deserialsedParameters;
            } else if (!string.IsNullOrWhiteSpace(Parameters))
            {
                // Nested JSON values come back as Json.NET token objects, not as plain
                // dictionaries or lists.
                return JsonConvert.DeserializeObject<Dictionary<string, object>>(Parameters);
            }

            // Null, not an empty dictionary, when Parameters is null, empty or whitespace.
            return null;
        }

        /// <summary>
        /// A missing name or missing parameters gives an empty string, while a key stored with a
        /// null value gives null.
        /// </summary>
        private string GetParameterByName(string name)
        {
            var parameters = GetParameters();
            if(parameters == null || !parameters.ContainsKey(name))
            {
                return string.Empty;
            }

            return parameters[name]?.ToString();
        }
    }
}
