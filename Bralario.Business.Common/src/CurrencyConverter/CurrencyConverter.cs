using System;
using System.Configuration;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Bralario.Data.CurrencyConverter.Concrete
{
    /// <summary>
    /// Asks the currency converter service for an exchange rate. The address comes from the
    /// CurrencyConverterApiUrl setting and the key from CurrencyConverterApiKey.
    /// </summary>
    public class CurrencyConverter
    {
        /// <summary>
        /// Returns how many units of toCurrency one unit of fromCurrency buys, or 0 when the
        /// service gives no rate.
        /// </summary>
        public double ConversionRate(string fromCurrency, string toCurrency)
        {
            if (String.Equals(fromCurrency, toCurrency, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            string pair = (fromCurrency + "_" + toCurrency).ToUpperInvariant();
            string baseUrl = ConfigurationManager.AppSettings["CurrencyConverterApiUrl"] ?? "https://free.currconv.com/api/v7/";
            string url = string.Format("{0}{1}convert?q={2}&compact=ultra&apiKey={3}", baseUrl, baseUrl.EndsWith("/") ? "" : "/", Uri.EscapeDataString(pair), Uri.EscapeDataString(ConfigurationManager.AppSettings["CurrencyConverterApiKey"] ?? ""));

            try
            {
                using (var client = new WebClient())
                {
                    JToken rate = JObject.Parse(client.DownloadString(url))[pair];
                    return rate == null ? 0 : rate.Value<double>();
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
