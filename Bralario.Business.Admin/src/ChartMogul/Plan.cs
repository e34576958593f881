/*
 * Holds plans as GetPlans returns them; PlanCollection carries the plans array and stays an empty
 * list when the answer lacks it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    public class Plan
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class PlanCollection
    {
        [JsonProperty("plans")]
        public List<Plan> Plans { get; set; } = new List<Plan>();
    }
}
