/*
 * A language entry with a code, a name and a native name, all strings.
 */
namespace Bralario.Models.FreeGeoIP
{
    public class Language
    {
        public string code { get; set; }

        public string name { get; set; }

        public string native { get; set; }
    }
}
