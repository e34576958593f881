/*
 * Converts a work breakdown list to and from JSON, using camel-case property names in both
 * directions so that output and input match.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Bralario.Models;

namespace Bralario.Business.Practice
{
    public static class WbsSerializer
    {
        public static string Serialize(IList<WbsItem> workBreakDown)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            return JsonConvert.SerializeObject(workBreakDown, settings);
        }

        public static IList<WbsItem> DeSerialize(string wbsJson)
        {
            // Null, empty or whitespace input returns a new empty list instead of reaching the
            // parser.
            if (string.IsNullOrWhiteSpace(wbsJson))
            {
                return new List<WbsItem>();
            }
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            // The JSON literal null still yields null here rather than an empty list.
            return JsonConvert.DeserializeObject<IList<WbsItem>>(wbsJson, settings);
        }
    }
}
