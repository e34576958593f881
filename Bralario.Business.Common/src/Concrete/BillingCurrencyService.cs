/*
 * Reads all billing currencies from the unit of work sorted by name, shapes them into list items,
 * and converts amounts using exchange rates from a currency converter. Rates are cached per
 * currency pair. Get and GetActiveListItems both go through Active, which reloads the full list on
 * every call.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.CurrencyConverter.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Common.Concrete
{
    public class BillingCurrencyService : IBillingCurrencyService
    {
        private IDatabaseUnitOfWork _db;

        public BillingCurrencyService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public List<BillingCurrency> Active()
        {
            return _db.BillingCurrencies.GetAll().OrderBy(a => a.Name).ToList();
        }

        public List<ListItem> GetActiveListItems()
        {
            return Active().Select(x => new ListItem
            {
                Value = x.Id,
                Text = string.Format("{0} - {1}", x.Name, x.Currency)
            }).ToList();
        }

        public BillingCurrency Get(long id)
        {
            // Returns null when no currency has the id.
            return Active().Where(a => a.Id == id).FirstOrDefault();
        }

        public double GetExchangeRate(string baseCurrency, string targetCurrency)
        {
            // The key keeps the pair's order, so swapping base and target makes a separate cache
            // entry.
            return ApplicationDataCache.GetOrAdd($"exchange_rate_from_{baseCurrency}_to_{targetCurrency}", () =>
            {
                CacheDouble c = new CacheDouble();
                var converter = new CurrencyConverter();
                var rate = converter.ConversionRate(baseCurrency, targetCurrency);
                // A rate of zero or less is stored as 1, so the amount passes through unconverted.
                if (rate <= 0) rate = 1;

                c.Value = rate;
                return c;
            }).Value;
        }

        public double ConvertRate(decimal value, string baseCurrency, string targetCurrency)
        {
            double r = 0;
            try
            {
                // The decimal goes through its string form into a double, and the product is
                // rounded to a whole number: 10.4 at rate 1.5 gives 15.6, returned as 16. Any
                // exception leaves the result at 0.
                r = Math.Round(GetExchangeRate(baseCurrency, targetCurrency) * double.Parse(value.ToString()));
            }
            catch
            {

            }

            return r;
        }
    }
}
