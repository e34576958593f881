using System.Configuration;
using System.Globalization;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Typed reads of app settings; a missing or unreadable value gives the default.
    /// </summary>
    public static class Setting
    {
        public static bool GetBoolean(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        public static decimal GetDecimal(string key, decimal defaultValue = 0m)
        {
            decimal value;
            return decimal.TryParse(ConfigurationManager.AppSettings[key], NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
