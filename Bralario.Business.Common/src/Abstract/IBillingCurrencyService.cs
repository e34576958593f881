/*
 * Declares billing currency queries that return entities or ListItems, plus exchange rates between
 * two currencies named by strings.
 */
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Common.Abstract
{
    public interface IBillingCurrencyService
    {
        List<BillingCurrency> Active();
        List<ListItem> GetActiveListItems();
        BillingCurrency Get(long id);

        double GetExchangeRate(string baseCurrency, string targetCurrency);
        /// <summary>
        /// Takes a decimal value but returns a double.
        /// </summary>
        double ConvertRate(decimal value, string baseCurrency, string targetCurrency);

    }
}
