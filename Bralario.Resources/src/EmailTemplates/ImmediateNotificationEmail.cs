/*
 * Same recipient, entry list and link fields as the daily digest, without counts or date text; the
 * list starts null.
 */
using System.Collections.Generic;

namespace Bralario.Resources.EmailTemplates
{
    public class ImmediateNotificationEmail
    {
        public string RecipientName { get; set; }
        public List<BaseNotificationEmailEntry> NotificationEntries { get; set; }
        public string ViewNotificationUrl { get; set; }
        public string DisableNotificationUrl { get; set; }
    }
}
