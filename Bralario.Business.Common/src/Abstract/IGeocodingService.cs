/*
 * Declares looking up an address as a Geocode, plus caching Geocode results and searching that
 * cache by address.
 */
using Bralario.Models;

namespace Bralario.Business.Common.Abstract
{
    public interface IGeocodingService
    {
        Geocode LookupAddress(string address);
        void CacheLookup(Geocode model);
        Geocode SearchCache(string address);
    }
}
