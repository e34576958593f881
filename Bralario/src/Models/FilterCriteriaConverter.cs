/*
 * Json.NET converter that reads any FilterCriteria type by creating the concrete requested type
 * and populating it from the JSON. Writing is left to the default serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;
using System.Web;

namespace Bralario.Models {
    public class FilterCriteriaConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return (typeof(FilterCriteria).IsAssignableFrom(objectType));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JObject json = JObject.Load(reader);

            JToken filterOptionsJToken = json["filterOptions"];
            // Accepts the filter list under either the camelCase or the PascalCase key.
            if (filterOptionsJToken  == null) filterOptionsJToken = json["FilterOptions"];

            // The requested type must have a public parameterless constructor.
            var target = Activator.CreateInstance(objectType);
            // Constructors add default options, and Populate appends to an existing list, so the
            // list is first swapped for an empty one. Without this, an
            // OrganisationInvoicesCriteria would hold its eleven built-in options followed by the
            // incoming ones.
            if (filterOptionsJToken != null) {
                ((dynamic)target).FilterOptions = new List<FilterOption>();
            }
            serializer.Populate(json.CreateReader(), target);

            return target;
        }

        public override bool CanWrite {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }
    }
}
