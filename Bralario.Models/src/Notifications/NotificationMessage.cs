/*
 * Carries a notification request as a message type, string attributes and an email flag, and
 * round-trips it through JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bralario.Models.Notifications
{
    public class NotificationMessage
    {
        public NotificationMessage()
        {
            // By default we want to send the notification email if not otherwise specified.
            SendEmail = true;
        }

        public string MessageType { get; set; }

        public bool SendEmail { get; set; }

        public Dictionary<string, string> Attributes { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Newtonsoft runs the constructor first, so JSON without SendEmail yields a message that
        /// still sends email. Properties that are absent keep their defaults.
        /// </summary>
        public static NotificationMessage FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject<NotificationMessage>(jsonString);
        }
    }
}
