/*
 * Queue payload pointing at one transmittal in an organisation, with a migration flag. The
 * constructor sets Type to TransmittalEvents. ToJsonString serializes all four properties, while
 * FromJsonString returns an untyped JSON object.
 */
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class TransmittalQueueMessage
    {
        public TransmittalQueueMessage()
        {
            Type = JobQueueType.TransmittalEvents;
        }

        public JobQueueType Type { get; set; }
        public long OrganisationId { get; set; }
        public long TransmittalId { get; set; }
        public bool IsMigrationTransmittal { get; set; }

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
