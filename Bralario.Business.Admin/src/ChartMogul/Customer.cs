/*
 * Carries one customer record to and from the ChartMogul REST client as JSON, with Newtonsoft
 * mapping each property to its snake_case field name; every value, dates included, is held as a
 * string.
 */
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    public class Customer
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        /// <summary>
        /// The property name differs from its JSON key: it holds the data source's uuid string, not
        /// a DataSource object.
        /// </summary>
        [JsonProperty("data_source_uuid")]
        public string DataSource { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("zip")]
        public string Zip { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Kept as the raw JSON string, so deserializing never parses or converts this date.
        /// </summary>
        [JsonProperty("free_trial_started_at")]
        public string FreeTrialStartedAt { get; set; }
    }
}
