/*
 * Queue payload for an Outlook item, tied to an organisation, project and EmailDocumentId. It
 * carries RequestToken and EwsUrl with the item's Id and Name. It also carries sender, subject,
 * attachment count and conversation and internet message ids. The constructor sets Type to
 * OutlookItem.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;
using System.Collections.Generic;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class OutlookAttachmentQueueMessage
    {
        public OutlookAttachmentQueueMessage()
        {
            Type = JobQueueType.OutlookItem;
        }

        public long OrganisationId { get; set; }

        public string RequestToken { get; set; }
        public string EwsUrl { get; set; }

        public string Id { get; set; }
        public string Name { get; set; }

        public long EmailDocumentId { get; set; }
        /// <summary>
        /// The sender is kept as a loose key/value map, serialized as a JSON object, and it is null
        /// unless assigned.
        /// </summary>
        public IDictionary<string, object> FromAddress { get; set; }
        public string Subject { get; set; }
        public int AttachmentCount { get; set; }
        public string ConversationId { get; set; }
        public string InternetMessageId { get; set; }
        public long ProjectId { get; set; }


        public JobQueueType Type { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public object FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
