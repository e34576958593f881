/*
 * Resolves addresses to Geocode results through an external provider and keeps a database cache of
 * them. LookupAddress writes to that cache on success and CacheLookup writes directly; SearchCache
 * reads it back.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bralario.Data.Google.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Common.Concrete
{
    public class GeocodingService : IGeocodingService
    {
        IGeocodingProvider geolocationProvider;
        IGeocodeLookupRepository geocodeLookupRespository;

        public GeocodingService(IGeocodingProvider geolocationProvider, IGeocodeLookupRepository geocodeLookupRespository)
        {
            this.geolocationProvider = geolocationProvider;
            this.geocodeLookupRespository = geocodeLookupRespository;
        }

        public Geocode LookupAddress(string address)
        {
            // The provider's result is copied into a new Geocode before it is checked or stored.
            Geocode model = geolocationProvider.LookupAddress(address).CopyToNew<Geocode>();

            // Only error-free results are cached; a result carrying an Error is returned to the
            // caller without touching the repository.
            if (String.IsNullOrEmpty(model.Error))
            {
                // Cache in database...
                geocodeLookupRespository.Update(model);
            }

            return model;
        }

        public void CacheLookup(Geocode model)
        {
            geocodeLookupRespository.Update(model);
        }

        public Geocode SearchCache(string address)
        {
            return geocodeLookupRespository.Find(address);
        }
    }
}
