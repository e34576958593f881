/*
 * Works out where a visitor is and which billing settings suit them. GetIPaddress reads the
 * machine's public address from a check-IP page. GetLocationFromFreeGeoIP uses the ipstack API to
 * turn an IP into country, region, coordinates and time zone, falling back to United States. The
 * remaining methods map those results to a billing country, a time zone standard name, a billing
 * currency id or a culture. Most lookup failures are logged and answered with a default value
 * rather than thrown.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Utilities;
using Bralario.Models.FreeGeoIP;

namespace Bralario.Business.Common.Concrete
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// Read once from app settings in the constructor and appended to every ipstack request
        /// URL.
        /// </summary>
        private readonly string IPStackApiKey;
        private readonly IBillingCurrencyService _billingCurrencies;

        public LocationService(IBillingCurrencyService billingCurrencies)
        {
            _billingCurrencies = billingCurrencies;
            IPStackApiKey = ConfigurationManager.AppSettings["IPStackApiKey"];
        }

        /// <summary>
        /// Uses http://checkip.dyndns.org/ to get the public IP address of this machine
        /// </summary>
        public string GetIPaddress()
        {
            string ip = "";

            try
            {
                WebRequest request = WebRequest.Create(ConfigurationManager.AppSettings["CheckIpUrl"] ?? "http://checkip.dyndns.org/");
                // One-second timeout; a slow or failed request is logged, and the method returns
                // whatever ip held at that point, empty if the read never completed.
                request.Timeout = 1000;
                using (WebResponse response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    ip = reader.ReadToEnd();
                }

                // The address sits between the text Address: and the closing body tag; adding 9
                // skips the nine characters of Address: including its trailing space.
                int first = ip.IndexOf("Address: ") + 9;
                int last = ip.LastIndexOf("</body>");
                ip = ip.Substring(first, last - first);

                TraceLogger.LogTrace("LocationService.GetIPaddress - Resolved IP address as " + ip);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }

            return ip;
        }

        /// <summary>
        /// Use ipstack to get country information from IP
        /// </summary>
        public Response GetLocationFromFreeGeoIP(string ip)
        {
            // The request URL is the configured base, or the built-in default, followed by the IP,
            // the access key and a JSON output flag.
            string url = (ConfigurationManager.AppSettings["IPStackApiUrl"] ?? "http://api.ipstack.com/") + ip + "?access_key=" + IPStackApiKey + "&output=json";
            var response = new Response();

            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // Four-second timeout; a timeout lands in the catch below and yields the United
                // States fallback.
                request.Timeout = 4000;
                request.Method = "GET";

                using (var sr = new StreamReader((request.GetResponse() as HttpWebResponse).GetResponseStream()))
                {
                    // Deserialize the response and load into our custom response container class
                    ApiResponseJson jsr = JsonConvert.DeserializeObject<ApiResponseJson>(sr.ReadToEnd());
                    response.Ip = jsr.ip;
                    response.Latitude = jsr.latitude.GetValueOrDefault();
                    response.Longitude = jsr.longitude.GetValueOrDefault();
                    response.CountryCode = jsr.country_code;
                    response.CountryName = jsr.country_name;
                    response.RegionCode = jsr.region_code;
                    response.RegionName = jsr.region_name;
                    response.City = jsr.city;
                    response.ZipCode = jsr.zip;
                    // A missing time_zone object throws here, which the catch turns into the
                    // United States fallback while keeping the fields already set above.
                    response.TimeZone = jsr.time_zone.id;
                    
                    // If no country was resolved fall back to United States
                    if (String.IsNullOrWhiteSpace(response.CountryName))
                    {
                        response.CountryName = "United States";
                        response.CountryCode = "US";
                        response.TimeZone = "America/Chicago";
                    }

                    TraceLogger.LogTrace("LocationService.GetLocationFromFreeGeoIP - IP address = " + ip + ". Resolved GeoLocation info from FreeGeoIP service: " + "Country: " + response.CountryName + ", CountryCode: " + response.CountryCode + ", TimeZone: " + response.TimeZone);
                    
                }
            }
            catch (Exception ex)
            {
                // If any exception occurs set the country to United States
                response.CountryName = "United States";
                response.CountryCode = "US";
                response.TimeZone = "America/Chicago";
                TraceLogger.LogError("LocationService.GetLocationFromFreeGeoIP - Error while trying to resolve country information from IP: " + ip + " using FreeGeoIP. Falling back to United States");
                TraceLogger.LogException(ex);
            }
            // Checked after both the success and the fallback paths, ignoring case; only
            // CountryName changes, while CountryCode and TimeZone keep their values.
            if (response.CountryName?.ToLower() == "reserved")
            {
                response.CountryName = "Australia";
            }
            return response;
        }
        

        /// <summary>
        /// Get the closest billing country from the time zone offset matching the look up location result.
        /// </summary>
        /// <param name="location">The result from IPStack API GeoLocation</param>
        /// <returns>Returns the closest billing country, or null if no time zone offset matches</returns>
        public Country GetBillingCounytryBasedonLocation(Response location)
        {
            // find a offset from the list based on offset 
            TimeZoneOffset zone = WellKnownData.TimeZoneOffsets.Where(a => a.LongitudeFrom <= location.Longitude && a.LongitudeTo >= location.Longitude).FirstOrDefault();
            Country result = null;
            if (zone != null)
            {
                result = WellKnownData.Countries.Where(a => a.Id == zone.ClosestBillingCountryId).FirstOrDefault();
            }
            return result;
        }
        /// <summary>
        /// Get the closest billing country from the time zone offset in hours.
        /// </summary>
        /// <param name="timeZoneOffset">The time zone offset in hours</param>
        /// <returns>Returns the closest billing country, or null if no time zone offset matches</returns>
        public Country GetBillingCounytryBasedOnTimeZoneHours(int timeZoneOffset)
        {
            // find an offset from the list based on offset 
            TimeZoneOffset zone = WellKnownData.TimeZoneOffsets.Where(a => a.TimeZoneOffsetFrom <= timeZoneOffset && a.TimeZoneOffsetTo >= timeZoneOffset).FirstOrDefault();
            Country result = null;
            if (zone != null)
            {
                result = WellKnownData.Countries.Where(a => a.Id == zone.ClosestBillingCountryId).FirstOrDefault();
            }
            return result;
        }

        public string ResolveTimeZoneId(string olsonTimeZone, string defaultValue)
        {
            string result = defaultValue;
            TimeZoneInfo info = null;
            try
            {
                // Converts an Olson id such as America/Chicago to a TimeZoneInfo and returns its
                // StandardName; a throw is logged and leaves info null, so defaultValue is
                // returned.
                info = OlsonTimeZoneConverter.OlsonTimeZoneToTimeZoneInfo(olsonTimeZone);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            if (info != null)
            {
                return info.StandardName;
            }
            return result;
        }

        public long ResolveBillingCurrencyForCountry(string countryCode, string defaultValue)
        {
            var currencies = _billingCurrencies.Active().ToList();
            // Id of the active currency whose code equals defaultValue, or 0 if none matches; this
            // is also the result when the country can't be resolved.
            long defaultCurrencyId = currencies.Where(c => c.Currency == defaultValue).Select(c => c.Id).FirstOrDefault();
            long currencyId = defaultCurrencyId;

            try
            {
                // Resolve the billing currency from the country ID
                string regionCurrency = new RegionInfo(countryCode).ISOCurrencySymbol;
                string regionName = new RegionInfo(countryCode).EnglishName;
                // European countries are matched by English name: a true entry selects the
                // currency named Euro, and false selects Non EU Europe. First throws if that
                // currency isn't active, and the catch then keeps the default.
                if (WellKnownConstants.EuropeanCountries.ContainsKey(regionName))
                {
                    currencyId = WellKnownConstants.EuropeanCountries[regionName]
                        ? currencies.Where(c => c.Name == "Euro").Select(c => c.Id).First()
                        : currencies.Where(c => c.Name == "Non EU Europe").Select(c => c.Id).First();
                    return currencyId;
                }

                // Other countries match on ISO currency code, for example AU gives AUD; if no
                // active currency has that code the result is 0, which is replaced by the default
                // below.
                currencyId = currencies.Where(c => c.Currency == regionCurrency).Select(c => c.Id).FirstOrDefault();

                // If currency is zero default to what we have set it up
                if (currencyId == 0)
                {
                    currencyId = defaultCurrencyId;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return currencyId;
        }

        public string ResolveCultureFromCountryCode(string countryCode, string defaultValue)
        {
            string result = defaultValue;
            try
            {
                // Resolve culture from the country code
                RegionInfo regionInfo = new RegionInfo(countryCode);
                // Reads the RegionInfo's non-public culture data and its SNAME culture name by
                // reflection. If those members don't exist, the reflection lookup returns null,
                // the next call throws, and defaultValue is kept.
                object cultureData = typeof(RegionInfo).GetField("m_cultureData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(regionInfo);
                result = CultureInfo.GetCultureInfo((string)cultureData.GetType().GetProperty("SNAME", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cultureData)).Name;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return result;
        }

        public CultureInfo ResolveCultureInfoFromCountryCode(string countryCode, string defaultValue)
        {
            // Built before the try, so an invalid defaultValue throws CultureNotFoundException to
            // the caller instead of being logged.
            CultureInfo result = CultureInfo.GetCultureInfo(defaultValue);
            try
            {
                // Resolve culture from the country code
                RegionInfo regionInfo = new RegionInfo(countryCode);
                object cultureData = typeof(RegionInfo).GetField("m_cultureData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(regionInfo);
                // Same reflection path as ResolveCultureFromCountryCode, but returning the
                // CultureInfo rather than its name.
                result = CultureInfo.GetCultureInfo((string)cultureData.GetType().GetProperty("SNAME", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cultureData));
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return result;
        }

        public string GetCountryCode(string country)
        {
            string result = "US";
            // Exact, case-sensitive match on English country names; any other name, including
            // null, gives US.
            switch (country)
            {
                case "Australia":
                    result = "AU";
                    break;
                case "Hong Kong":
                    result = "HK";
                    break;
                case "New Zealand":
                    result = "NZ";
                    break;
                case "Papua New Guinea":
                    result = "PG";
                    break;
                case "Singapore":
                    result = "SG";
                    break;
                case "United Kingdom":
                    result = "GB";
                    break;
                case "United States":
                    result = "US";
                    break;

            }
            return result;

        }
    }
}
