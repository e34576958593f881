/*
 * Serializes objects to JSON and reads JSON back into a type, using Newtonsoft.Json. ToJson keeps
 * property names as declared and writes enums as their names. The other two serializers camel-case
 * property names and differ in how they treat objects that reference each other.
 */
using System.IO;
using Newtonsoft.Json;

namespace Bralario.Infrastructure {

    public static class JsonExtensions {

        public static string ToJson(this object entity) {

            JsonSerializer js = new JsonSerializer();
            // Writes enum values as their names instead of integers.
            js.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());

            using (StringWriter sw = new StringWriter()) {

                js.Serialize(sw, entity);

                return sw.ToString();
            }
        }

        public static string ToJsonNoRecursive(this object entity) {


            // Ignore skips a property that would loop back to an object already being written,
            // instead of throwing.
            JsonSerializerSettings settings = new JsonSerializerSettings {
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };


            string json = JsonConvert.SerializeObject(entity, settings);

            return json;
        }
        public static string ToJsonReferenceHandlingRecursive(this object entity) {


            // Adds $id/$ref markers so shared and circular references are kept in the output
            // rather than repeated or rejected.
            JsonSerializerSettings settings = new JsonSerializerSettings {
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize,
                PreserveReferencesHandling = PreserveReferencesHandling.All,
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };


            string json = JsonConvert.SerializeObject(entity, settings);

            return json;
        }
        public static T FromJson<T>(this string value) where T : new() {

            // Uses default settings, so no camel-case or reference markers are assumed.
            return (T)JsonConvert.DeserializeObject(value, typeof(T));
        }

    }
}
