/*
 * Geocode is the public result handed back to callers; the internal classes mirror the geocoding
 * service's JSON reply, and their lowercase property names must match its keys for deserialization
 * to fill them.
 */
using System.Collections.Generic;

namespace Bralario.Data.Google.Entities
{
    public class Geocode
    {
        public string Address { get; set; }
        /// <summary>
        /// Left at 0 when the lookup fails, so 0,0 alone does not show success.
        /// </summary>
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        /// <summary>
        /// Null on success; otherwise holds the service status or the exception message.
        /// </summary>
        public string Error { get; set; }
    }

    class GeocodeRequest
    {
        public string Address { get; set; }
        public string Key { get; set; }
    }

    class GeocodeResponse
    {
        public List<GeocodeResponseResults> results { get; set; }
        public string status { get; set; }
    }

    class GeocodeResponseResults
    {
        public string formatted_address { get; set; }
        public GeocodeReponseGeometry geometry { get; set; }
    }

    class GeocodeReponseGeometry
    {
        public GeocodeReponseLocation location { get; set; }
    }

    class GeocodeReponseLocation
    {
        public float lat { get; set; }
        public float lng { get; set; }
    }
}
