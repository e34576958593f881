/*
 * Both directions use the one WindowsToOlson table: FindTimeZone scans it backwards, so each zone
 * pair is entered once. FindTimeZone tries the system's own zone list first and falls back to the
 * table only when the id is not found. That covers Windows ids on systems that know only Olson
 * ids, and the reverse. TimeZoneInfoNameToOlsonTimeZone does no system lookup at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Converts between Windows time zone ids ("AUS Eastern Standard Time"), which the data
    /// holds, and Olson (IANA) ids ("Australia/Sydney"), which browsers and non-Windows systems
    /// use. FindTimeZone finds a zone by either kind of id on any system.
    /// </summary>
    public static class OlsonTimeZoneConverter
    {
        /// <summary>
        /// Windows id to the Olson id of its main city.
        /// </summary>
        private static readonly Dictionary<string, string> WindowsToOlson = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Dateline Standard Time", "Etc/GMT+12" },
            { "UTC-11", "Etc/GMT+11" },
            { "Hawaiian Standard Time", "Pacific/Honolulu" },
            { "Alaskan Standard Time", "America/Anchorage" },
            { "Pacific Standard Time", "America/Los_Angeles" },
            { "US Mountain Standard Time", "America/Phoenix" },
            { "Mountain Standard Time", "America/Denver" },
            { "Central America Standard Time", "America/Guatemala" },
            { "Central Standard Time", "America/Chicago" },
            { "Canada Central Standard Time", "America/Regina" },
            { "Central Standard Time (Mexico)", "America/Mexico_City" },
            { "SA Pacific Standard Time", "America/Bogota" },
            { "Eastern Standard Time", "America/New_York" },
            { "US Eastern Standard Time", "America/Indianapolis" },
            { "Atlantic Standard Time", "America/Halifax" },
            { "SA Western Standard Time", "America/La_Paz" },
            { "Pacific SA Standard Time", "America/Santiago" },
            { "Newfoundland Standard Time", "America/St_Johns" },
            { "E. South America Standard Time", "America/Sao_Paulo" },
            { "Argentina Standard Time", "America/Buenos_Aires" },
            { "SA Eastern Standard Time", "America/Cayenne" },
            { "Greenland Standard Time", "America/Godthab" },
            { "UTC-02", "Etc/GMT+2" },
            { "Azores Standard Time", "Atlantic/Azores" },
            { "Cape Verde Standard Time", "Atlantic/Cape_Verde" },
            { "UTC", "Etc/UTC" },
            { "GMT Standard Time", "Europe/London" },
            { "Greenwich Standard Time", "Atlantic/Reykjavik" },
            { "W. Europe Standard Time", "Europe/Berlin" },
            { "Central Europe Standard Time", "Europe/Budapest" },
            { "Romance Standard Time", "Europe/Paris" },
            { "Central European Standard Time", "Europe/Warsaw" },
            { "W. Central Africa Standard Time", "Africa/Lagos" },
            { "GTB Standard Time", "Europe/Bucharest" },
            { "Middle East Standard Time", "Asia/Beirut" },
            { "Egypt Standard Time", "Africa/Cairo" },
            { "South Africa Standard Time", "Africa/Johannesburg" },
            { "FLE Standard Time", "Europe/Kiev" },
            { "Israel Standard Time", "Asia/Jerusalem" },
            { "Arabic Standard Time", "Asia/Baghdad" },
            { "Arab Standard Time", "Asia/Riyadh" },
            { "Russian Standard Time", "Europe/Moscow" },
            { "E. Africa Standard Time", "Africa/Nairobi" },
            { "Iran Standard Time", "Asia/Tehran" },
            { "Arabian Standard Time", "Asia/Dubai" },
            { "Afghanistan Standard Time", "Asia/Kabul" },
            { "Pakistan Standard Time", "Asia/Karachi" },
            { "India Standard Time", "Asia/Calcutta" },
            { "Sri Lanka Standard Time", "Asia/Colombo" },
            { "Nepal Standard Time", "Asia/Katmandu" },
            { "Bangladesh Standard Time", "Asia/Dhaka" },
            { "Myanmar Standard Time", "Asia/Rangoon" },
            { "SE Asia Standard Time", "Asia/Bangkok" },
            { "China Standard Time", "Asia/Shanghai" },
            { "Singapore Standard Time", "Asia/Singapore" },
            { "Taipei Standard Time", "Asia/Taipei" },
            { "W. Australia Standard Time", "Australia/Perth" },
            { "Tokyo Standard Time", "Asia/Tokyo" },
            { "Korea Standard Time", "Asia/Seoul" },
            { "Cen. Australia Standard Time", "Australia/Adelaide" },
            { "AUS Central Standard Time", "Australia/Darwin" },
            { "E. Australia Standard Time", "Australia/Brisbane" },
            { "AUS Eastern Standard Time", "Australia/Sydney" },
            { "West Pacific Standard Time", "Pacific/Port_Moresby" },
            { "Tasmania Standard Time", "Australia/Hobart" },
            { "Lord Howe Standard Time", "Australia/Lord_Howe" },
            { "Central Pacific Standard Time", "Pacific/Guadalcanal" },
            { "New Zealand Standard Time", "Pacific/Auckland" },
            { "Fiji Standard Time", "Pacific/Fiji" },
            { "Chatham Islands Standard Time", "Pacific/Chatham" },
            { "Tonga Standard Time", "Pacific/Tongatapu" },
            { "Samoa Standard Time", "Pacific/Apia" },
            { "Line Islands Standard Time", "Pacific/Kiritimati" }
        };

        /// <summary>
        /// The Olson id for a Windows id; an id that is not a known Windows id is returned as it
        /// is.
        /// </summary>
        public static string TimeZoneInfoNameToOlsonTimeZone(string windowsTimeZoneId)
        {
            // Null and empty come back unchanged, so null stays null. A whitespace-only id is not
            // caught here and is returned as it is by the lookup below.
            if (string.IsNullOrEmpty(windowsTimeZoneId))
            {
                return windowsTimeZoneId;
            }
            string olson;
            // The table's comparer ignores case, so "aus eastern standard time" also gives
            // "Australia/Sydney". An Olson id passed in is not a key and comes back unchanged.
            return WindowsToOlson.TryGetValue(windowsTimeZoneId, out olson) ? olson : windowsTimeZoneId;
        }

        /// <summary>
        /// The time zone of an Olson id; throws TimeZoneNotFoundException for an unknown id.
        /// </summary>
        public static TimeZoneInfo OlsonTimeZoneToTimeZoneInfo(string olsonTimeZoneId)
        {
            // The same lookup as FindTimeZone, so a Windows id works here too, and an empty id
            // gives UTC rather than throwing.
            return FindTimeZone(olsonTimeZoneId);
        }

        /// <summary>
        /// Finds the zone by the id as given, else by its counterpart in the other naming. An empty
        /// id gives UTC.
        /// </summary>
        public static TimeZoneInfo FindTimeZone(string timeZoneId)
        {
            // Null, empty and whitespace-only ids all mean UTC.
            if (string.IsNullOrWhiteSpace(timeZoneId))
            {
                return TimeZoneInfo.Utc;
            }
            try
            {
                // Tried first so that whatever naming the running system uses wins without a table
                // lookup.
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                string other;
                // First as a Windows id: "AUS Eastern Standard Time" on a system with only Olson
                // ids becomes "Australia/Sydney".
                if (!WindowsToOlson.TryGetValue(timeZoneId, out other))
                {
                    // Then as an Olson id, by scanning the values case-insensitively:
                    // "australia/sydney" on Windows gives "AUS Eastern Standard Time". The scan is
                    // linear over the table, and FirstOrDefault takes the first pair that matches.
                    other = WindowsToOlson.Where(p => string.Equals(p.Value, timeZoneId, StringComparison.OrdinalIgnoreCase)).Select(p => p.Key).FirstOrDefault();
                }
                if (other == null)
                {
                    // An id found in neither column rethrows the original exception with its
                    // stack.
                    throw;
                }
                // The counterpart may itself be unknown to the system, in which case this call
                // throws TimeZoneNotFoundException.
                return TimeZoneInfo.FindSystemTimeZoneById(other);
            }
        }
    }
}
