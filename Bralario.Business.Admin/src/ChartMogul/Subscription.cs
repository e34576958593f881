/*
 * Holds a customer's subscriptions as GetSubscriptions returns them; CancelSubscription addresses
 * a subscription by its Uuid in the import path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    public class Subscription
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("plan_uuid")]
        public string PlanUuid { get; set; }
    }

    public class SubscriptionCollection
    {
        [JsonProperty("subscriptions")]
        public List<Subscription> Subscriptions { get; set; } = new List<Subscription>();
    }
}
