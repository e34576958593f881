/*
 * Currency details: a code, singular and plural names, a symbol and a native symbol, all strings.
 */
namespace Bralario.Models.FreeGeoIP
{
    public class Currency
    {
        public string code { get; set; }

        public string name { get; set; }

        public string plural { get; set; }

        public string symbol { get; set; }

        public string symbol_native { get; set; }
    }
}
