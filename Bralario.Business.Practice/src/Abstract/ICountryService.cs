/*
 * Declares a country lookup by text whose maxRows limit is nullable and defaults to 10.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICountryService
    {
        List<Country> GetCountries(string country, int? maxRows = 10);
    }
}
