/*
 * Contract for turning a free-text address into a Geocode result.
 */
using Bralario.Data.Google.Entities;


namespace Bralario.Data.Google.Abstract
{
    public interface IGeocodingProvider
    {
        Geocode LookupAddress(string address);
    }
}
