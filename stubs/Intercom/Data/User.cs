// Stand-in for the Intercom client's User model (the Intercom client is not served here).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intercom.Data
{
    /// <summary>
    /// Property names are the service's JSON field names.
    /// </summary>
    public class User
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public Dictionary<string, object> custom_attributes { get; set; }

        /// <summary>
        /// Sent as a list of companies; the service answers with a company list object
        /// ({"type": "company.list", "companies": [ ... ]}), whose companies are read into this list.
        /// </summary>
        [JsonConverter(typeof(CompanyListConverter))]
        public List<Company> companies { get; set; }

        private class CompanyListConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(List<Company>);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;

                return JObject.Load(reader)["companies"].ToObject<List<Company>>(serializer);
            }
        }
    }
}
