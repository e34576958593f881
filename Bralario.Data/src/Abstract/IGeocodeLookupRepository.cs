/*
 * Declares a geocode cache keyed by address text: Find looks a Geocode up by address and Update
 * stores one.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IGeocodeLookupRepository
    {
        void Update(Geocode geocode);
        Geocode Find(string address);
    }
}
