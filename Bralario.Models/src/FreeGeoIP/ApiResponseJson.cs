/*
 * Maps the JSON reply of an IP geolocation lookup for Newtonsoft.Json; the properties keep the
 * reply's lowercase snake_case key names, so each binds by name without attributes.
 */
using Newtonsoft.Json;

namespace Bralario.Models.FreeGeoIP
{
    public class ApiResponseJson
    {
        public string ip { get; set; }
        public string type { get; set; }
        public string continent_code { get; set; }
        public string continent_name { get; set; }
        public string country_code { get; set; }
        public string country_name { get; set; }
        public string region_code { get; set; }
        public string region_name { get; set; }
        public string city { get; set; }
        public string zip { get; set; }
        /// <summary>
        /// Nullable so that a reply with a missing or null coordinate deserializes to null instead
        /// of failing on a non-nullable decimal.
        /// </summary>
        public decimal? latitude { get; set; }
        public decimal? longitude { get; set; }
        public Location location { get; set; }
        public Time_Zone time_zone { get; set; }
        public Currency currency { get; set; }
        public Connection connection { get; set; }
    }
}
