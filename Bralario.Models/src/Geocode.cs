/*
 * Holds an address, its latitude and longitude as floats, and an error text.
 */
namespace Bralario.Models
{
    public class Geocode
    {
        public string Address { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public string Error { get; set; }
    }
}
