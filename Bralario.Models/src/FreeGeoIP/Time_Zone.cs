/*
 * Time zone details: an id, the current time, a nullable GMT offset, a code and a daylight-saving
 * flag.
 */
using System;

namespace Bralario.Models.FreeGeoIP
{
    public class Time_Zone
    {
        public string id { get; set; }

        public DateTime current_time { get; set; }

        public int? gmt_offset { get; set; }

        public string code { get; set; }

        public bool is_daylight_saving { get; set; }
    }
}
