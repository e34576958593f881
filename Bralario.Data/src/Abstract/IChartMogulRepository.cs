/*
 * Country support lookup keyed by a two-letter ISO region name: fetch the supported Country, or
 * test whether the country is supported.
 */
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Abstract
{
    public interface IChartMogulRepository
    {
        Country GetSupportedCountryByIsoCode(string TwoLetterISORegionName);

        bool CountrySupportedBychartMogul(string TwoLetterISORegionName);
    }
}
