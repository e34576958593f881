/*
 * Holds an integer asn and a string isp, under lower-case property names.
 */
namespace Bralario.Models.FreeGeoIP
{
    public class Connection
    {
        public int asn { get; set; }

        public string isp { get; set; }
    }
}
