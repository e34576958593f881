/*
 * Queue payload for resourcing recalculation in one organisation. The constructor sets Type to
 * ResourcingRecalculation, and RecalcSource carries a ResourcingRecalculationSource value.
 * ToJsonString serializes both, while FromJsonString returns an untyped JSON object.
 */
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class ResourceCalculationQueueMessage
    {
        public ResourceCalculationQueueMessage()
        {
            Type = JobQueueType.ResourcingRecalculation;
        }

        public JobQueueType Type { get; set; }
        public long OrganisationId { get; set; }
        public ResourcingRecalculationSource RecalcSource { get; set; }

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
