/*
 * Queue payload naming a rate and rate variation within an organisation; it has no Type property,
 * so its JSON carries only the three ids.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class RateRecalculateMessage
    {
        public long OrganisationId { get; set; }
        public long RateId { get; set; }
        public long RateVariationId { get; set; }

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
