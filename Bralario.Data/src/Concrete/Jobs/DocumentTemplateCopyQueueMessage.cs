/*
 * Queue payload for a template copy in one organisation, with optional project, contact and staff
 * ids and the status fields IsCreated, IsError and ErrorMessage, which start cleared. The
 * constructor does not set Type, so it holds the enum's zero value until a caller assigns it.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class DocumentTemplateCopyQueueMessage
    {
        public DocumentTemplateCopyQueueMessage()
        {
            IsCreated = false;
            IsError = false;
            ErrorMessage = null;
        }

        public long OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long? ContactId { get; set; }
        public long? StaffId { get; set; }
        public JobQueueType Type { get; set; }
        /// <summary>
        /// Read-only and recomputed on every read, so the serialized value is the moment
        /// ToJsonString runs.
        /// </summary>
        public DateTime CreatedDate { get { return DateTime.UtcNow; } }
        public dynamic CreatedUser { get; set; }

        public bool IsCreated { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public dynamic FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }

    }
}
