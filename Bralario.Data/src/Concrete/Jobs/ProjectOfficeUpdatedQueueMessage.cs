/*
 * Queue payload naming a project in an organisation. Its type tag is the get-only MessageType set
 * by the constructor, so the JSON key is MessageType, and there is no FromJsonString.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class ProjectOfficeUpdatedQueueMessage
    {
        public ProjectOfficeUpdatedQueueMessage()
        {
            MessageType = JobQueueType.ProjectOfficeUpdated;
        }

        public JobQueueType MessageType { get; }

        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
