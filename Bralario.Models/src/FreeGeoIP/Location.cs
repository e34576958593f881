/*
 * Location details: a nullable geoname_id and is_eu, a capital, a languages array, flag fields and
 * a calling code. The nullable types let missing values stay null rather than default to zero or
 * false.
 */
using Newtonsoft.Json;

namespace Bralario.Models.FreeGeoIP
{
    public class Location
    {
        public int? geoname_id { get; set; }

        public string capital { get; set; }

        public Language[] languages { get; set; }

        public string country_flag { get; set; }

        public string country_flag_emoji { get; set; }

        public string country_flag_emoji_unicode { get; set; }

        public string calling_code { get; set; }

        public bool? is_eu { get; set; }
    }
}
