/*
 * Caches geocoded addresses in the semi-permanent application cache under one key, each address
 * stored lower-cased and trimmed.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete.Shared
{
    public class GeocodeLookupRepository : IGeocodeLookupRepository
    {
        private List<Geocode> Data
        {
            get
            {
                // Each read returns a fresh copy of the cached list and creates an empty list on
                // first use. Edits to the copy reach the cache only through Update.
                return ApplicationDataCache.GetOrAddSemiPermanent("geolocation_cache", () => new List<Geocode>()).ToList();
            }
        }

        public Geocode Find(string address)
        {
            // Example: " 10 High St " is looked up as "10 high st", and no match returns null.
            address = address.ToLower().Trim();
            return Data.Where(g => g.Address == address).FirstOrDefault();
        }

        public void Update(Geocode geocode)
        {
            geocode.Address = geocode.Address.ToLower().Trim();
            
            List<Geocode> data = new List<Geocode>();
            // Dropping entries with the same normalized address keeps one entry per address before
            // the whole list is written back.
            data = Data.Where(g => g.Address != geocode.Address).ToList();
            data.Add(geocode);
            ApplicationDataCache.SetSemiPermanent("geolocation_cache", data);
        }
    }
}
