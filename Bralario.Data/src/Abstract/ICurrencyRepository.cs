/*
 * Declares per-organisation currency management, onboarded from a culture id string. Create, Edit,
 * Update and Delete each return a Currency. FindById takes no organisation id, unlike the other
 * lookups.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICurrencyRepository
    {
        void Onboard(long organisationId, string cultureId);
        /// <summary>
        /// GetAllPages and GetPaged have the same parameters and both return an
        /// IPagingList&lt;Currency&gt;.
        /// </summary>
        IPagingList<Currency> GetAllPages(long organisationId, FilterCriteria criteria);
        IList<Currency> GetAll(long organisationId);
        Currency FindById(long id);
        Currency Default(long organisationId);
        Currency Create(long organisationId, Currency currency);
        Currency Edit(long organisationId, Currency currency);
        Currency Update(long organisationId, Currency currency);
        Currency Delete(long organisationId, long currencyId);
        IPagingList<Currency> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Returns ListItem entries rather than Currency objects. IsUnique checks a currency code
        /// together with an id.
        /// </summary>
        IList<ListItem> GetActiveItems(long organisationId);
        bool IsUnique(long organisationId, long id, string code);
        bool IsUsed(long organisationId, long id);
    }
}
