/*
 * Declares location helpers: getting a FreeGeoIP Response for an IP, choosing a billing Country
 * from that response or from an integer time zone offset, and mapping time zones and country codes
 * to ids, cultures and currencies.
 */
using Bralario.Infrastructure.Models;
using Bralario.Models.FreeGeoIP;

namespace Bralario.Business.Common.Abstract
{
    public interface ILocationService
    {
        Response GetLocationFromFreeGeoIP(string ip);
        string GetIPaddress();
        Country GetBillingCounytryBasedonLocation(Response location);
        Country GetBillingCounytryBasedOnTimeZoneHours(int timeZoneOffset);
        string ResolveTimeZoneId(string olsonTimeZone, string defaultValue);

        /// <summary>
        /// Returns a long currency id, while its fallback value is passed as a string.
        /// </summary>
        long ResolveBillingCurrencyForCountry(string countryCode, string defaultValue);
        string ResolveCultureFromCountryCode(string countryCode, string defaultValue);
        System.Globalization.CultureInfo ResolveCultureInfoFromCountryCode(string countryCode, string defaultValue);

        string GetCountryCode(string country);
    }
}
