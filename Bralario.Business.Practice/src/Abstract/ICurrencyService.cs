/*
 * Declares organisation-scoped currency management: CRUD, the default currency, and several list
 * shapes: all, active only, paged, and active ones projected to TypeItem or ListItem.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICurrencyService
    {
        IList<Infrastructure.Models.TypeItem> GetActiveTypeItems(long organisationId);

        Currency GetDefault(long organisationId);

        IPagingList<Currency> GetPaged(long organisationId, FilterCriteria criteria);

        IList<Currency> GetAll(long organisationId);

        IList<Currency> GetActive(long organisationId);

        IList<Infrastructure.Models.ListItem> GetActiveItems(long organisationId);

        Currency Get(long organisationId, long id);

        /// <summary>
        /// Update and Create take only the Currency, with no organisation id.
        /// </summary>
        Currency Update(Currency category);

        Currency Create(Currency category);

        void Delete(long organisationId, long id);
    }
}
