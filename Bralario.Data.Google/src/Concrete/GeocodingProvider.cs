/*
 * Resolves a free-text address to latitude and longitude by calling the Google Geocoding web
 * service and reading its JSON reply into the response classes. The API key and the service URL
 * are read from app settings on every call. Any result is reported in the returned Geocode, which
 * carries the input address and either coordinates or an Error text, so callers check Error
 * instead of catching exceptions. Only the first match's location is used.
 */
using System;
using System.Configuration;
using System.Net.Http;
using Newtonsoft.Json;
using Bralario.Data.Google.Entities;

namespace Bralario.Data.Google.Concrete
{
    public class GeocodingProvider : Abstract.IGeocodingProvider
    {
        public Geocode LookupAddress(string address)
        {
            // Built before the try so the caller's address comes back even when the request fails;
            // Latitude and Longitude stay 0 unless the status is OK.
            var geocode = new Geocode() { Address = address };

            try
            {
                var geocodeRequest = new GeocodeRequest()
                {
                    Address = address,
                    Key = ConfigurationManager.AppSettings["GoogleApiKey"] ?? "YOUR_API_KEY"
                };

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                // A null address is sent as empty. Escaping keeps spaces and ampersands from
                // splitting the query string.
                // The service address comes from the GoogleGeocodingUrl setting when one is given.
                var url = string.Format((ConfigurationManager.AppSettings["GoogleGeocodingUrl"] ?? "https://maps.googleapis.com/maps/api/geocode/json") + "?key={0}&address={1}&sensor=false", geocodeRequest.Key, Uri.EscapeDataString(geocodeRequest.Address ?? string.Empty));

                // Downloads the reply synchronously; Json.NET fills GeocodeResponse by matching
                // its lowercase property names to the JSON keys.
                var geocodeResponse = JsonConvert.DeserializeObject<GeocodeResponse>(new System.Net.WebClient().DownloadString(url));

                if (geocodeResponse != null && geocodeResponse.status == "OK")
                {
                    // Only the first result is read; an OK reply with an empty list throws here
                    // and the catch records its message.
                    geocode.Latitude = geocodeResponse.results[0].geometry.location.lat;
                    geocode.Longitude = geocodeResponse.results[0].geometry.location.lng;
                }
                else if (geocodeResponse != null)
                {
                    // The service's own status string is passed through as the error text.
                    geocode.Error = geocodeResponse.status;
                }
                else
                {
                    // Reached when the body deserializes to null, such as an empty reply.
                    geocode.Error = "Error!";
                }
            }
            catch (Exception ex)
            {
                // Network, parsing and indexing failures all end here instead of reaching the
                // caller.
                geocode.Error = ex.Message;
            }

            return geocode;
        }
    }
}
