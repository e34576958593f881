/*
 * Holds a single country name string, with no other data or behaviour.
 */
namespace Bralario.Models
{
    public class CountryName
    {
        public string Name { get; set; }
    }
}
