/*
 * Queue payload for a migration job on one organisation and subscription, naming a Section and
 * carrying a RetryCount. The constructor sets Type to Migration; RetryCount starts at zero and
 * nothing here increments it.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class MigrationMessage
    {
        public MigrationMessage()
        {
            Type = JobQueueType.Migration;
        }

        public long OrganisationId { get; set; }
        public long SubscriptionId { get; set; }
        public string Section { get; set; }
        public int RetryCount { get; set; }
        public JobQueueType Type { get; set; }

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
