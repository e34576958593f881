using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class CountryService : ICountryService
    {
        public List<Country> GetCountries(string country, int? maxRows = 10)
        {
            // Keyed by three-letter ISO region code, so several cultures sharing a region (en-US
            // and es-US both give USA) collapse into one entry, with the last culture enumerated
            // overwriting earlier ones.
            var allCountries = new Dictionary<string, RegionInfo>();

            foreach (var cultureInfo in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                try
                {
                    // Some specific cultures have an LCID that RegionInfo rejects with
                    // ArgumentException; those cultures are skipped and the loop goes on to the
                    // next one.
                    var regionInfo = new RegionInfo(cultureInfo.LCID);
                    allCountries[regionInfo.ThreeLetterISORegionName] = regionInfo;
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }

            var countryList = new List<Country>();

            // Substring match against the lowercased English name; an empty query matches every
            // country.
            allCountries.Where(a => a.Value.EnglishName.ToLower().Contains(country)).ToList().ForEach(c => {
                countryList.Add(new Country() { Name = c.Value.EnglishName });
            });

            // Sorting happens before Take, so the result is the alphabetically first maxRows
            // matches rather than the first ones found.
            return countryList.OrderBy(c => c.Name).Take(maxRows.Value).ToList();
        }
    }
}
