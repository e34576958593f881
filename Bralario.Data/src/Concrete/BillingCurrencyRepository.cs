/*
 * Seeds, reads, pages and edits billing currency records through one shared practice database
 * context. Onboard inserts a fixed set of seven currencies that are not yet present, then rewrites
 * the Stripe account names for each currency code directly in SQL. GetDefault always means the
 * record with Id 1, and GetById falls back to it for a null or unknown id. Update copies editable
 * fields onto the stored record and returns it without saving.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class BillingCurrencyRepository : IBillingCurrencyRepository
    {
        /// <summary>
        /// Every query and change in this repository goes through this one context, so entities
        /// returned here stay tied to it.
        /// </summary>
        private IPracticeDbContext _db;

        public BillingCurrencyRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Create default records or update existing records if they already exists
        /// </summary>
	    public void Onboard()
        {
            // Seed rows use fixed Ids 1 to 7; Id 1 is the record GetDefault returns, and Ids 4 and
            // 6 both use currency GBP under different names.
            List<BillingCurrency> currencies = new List<BillingCurrency> {
				new BillingCurrency { Id = 1, Name = "Australian Dollar", Culture = "en-AU", TimezoneId = "AUS Eastern Standard Time", Symbol = "$", Currency = "AUD", CreditCardSurCharge = 0, TaxRatePercentage = 10, SurchargeIncludesTax = true, IsStripe = true, IsEWay = false, StripeAccount = "StripeApiKey_AEC", StripePublishableAccount = "StripeApiKeyPk_AEC" },
				new BillingCurrency { Id = 2, Name = "New Zealand Dollar", Culture = "en-NZ", TimezoneId = "New Zealand Standard Time", Symbol = "$", Currency = "NZD", CreditCardSurCharge = 0, TaxRatePercentage = 0, SurchargeIncludesTax = true, IsStripe = true, StripeAccount = "StripeApiKey_AEC", StripePublishableAccount = "StripeApiKeyPk_AEC" },
				new BillingCurrency { Id = 3, Name = "United States Dollar", Culture = "en-US", TimezoneId = "Eastern Standard Time", Symbol = "$", Currency = "USD", CreditCardSurCharge = 0, TaxRatePercentage = 0, SurchargeIncludesTax = false, IsStripe = true, StripeAccount = "StripeApiKey_USA", StripePublishableAccount = "StripeApiKeyPk_USA" },
				new BillingCurrency { Id = 4, Name = "British Pound", Culture = "en-UK", TimezoneId = "GMT Standard Time", Symbol = "₤", Currency = "GBP", CreditCardSurCharge = 0, TaxRatePercentage = 20, SurchargeIncludesTax = false, IsStripe = true, StripeAccount = "StripeApiKey_UK", StripePublishableAccount = "StripeApiKeyPk_UK" },
                new BillingCurrency { Id = 5, Name = "Euro", Culture = "en-UK", TimezoneId = "GMT Standard Time", Symbol = "€", Currency = "EUR", CreditCardSurCharge = 0, TaxRatePercentage = 0, SurchargeIncludesTax = false, IsStripe = true, StripeAccount = "StripeApiKey_UK", StripePublishableAccount = "StripeApiKeyPk_UK" },
                new BillingCurrency { Id = 6, Name = "Non EU Europe", Culture = "en-UK", TimezoneId = "GMT Standard Time", Symbol = "₤", Currency = "GBP", CreditCardSurCharge = 0, TaxRatePercentage = 20, SurchargeIncludesTax = false, IsStripe = true, StripeAccount = "StripeApiKey_UK", StripePublishableAccount = "StripeApiKeyPk_UK" },
                new BillingCurrency { Id = 7, Name = "Canadian Dollar", Culture = "en-US", TimezoneId = "Eastern Standard Time", Symbol = "$", Currency = "CAD", CreditCardSurCharge = 0, TaxRatePercentage = 0, SurchargeIncludesTax = false, IsStripe = true, StripeAccount = "StripeApiKey_USA", StripePublishableAccount = "StripeApiKeyPk_USA" },
			};

            // The whole table is loaded once, so each existence check in the loop below runs in
            // memory rather than as a separate query.
            List<BillingCurrency> allCurrencies = _db.BillingCurrencies.ToList();

            // Add if it does not exist, ignores if it already exists
            foreach (BillingCurrency currency in currencies)
            {
                // A seed row is skipped if any stored row shares its Id or its Name; for example,
                // a stored row with Id 9 named "Euro" blocks seed Id 5. Existing rows are never
                // changed by this loop.
                if (allCurrencies.Where(c => c.Id == currency.Id || c.Name == currency.Name).FirstOrDefault() == null)
                {
                    _db.BillingCurrencies.Add(currency);
                }
            }

            // EDIT COUNTRY/STRIPE ACCOUNT RELATIONSHIP HERE, AVOID CHANGES TO DB
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripeAccount = 'StripeApiKey_AEC' WHERE Currency in ('AUD', 'NZD')");
            // These statements run against the table directly and overwrite the account name on
            // every row with a matching currency code, including rows edited through Update. For
            // example, a GBP row set to another account is reset to StripeApiKey_UK on the next
            // Onboard. The seed values carry the same names, so new rows end up consistent either
            // way.
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripeAccount = 'StripeApiKey_UK' WHERE Currency in ('EUR', 'GBP')");
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripeAccount = 'StripeApiKey_USA' WHERE Currency in ('USD','CAD')");

            // Same currency-to-account mapping as above, applied to the publishable account
            // column.
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripePublishableAccount = 'StripeApiKeyPk_AEC' WHERE Currency in ('AUD', 'NZD')");
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripePublishableAccount = 'StripeApiKeyPk_UK' WHERE Currency in ('EUR', 'GBP')");
            _db.Database.ExecuteSqlCommand("UPDATE BillingCurrencies SET StripePublishableAccount = 'StripeApiKeyPk_USA' WHERE Currency in ('USD','CAD')");
        }

        /// <summary>
        /// List all billing currencies
        /// </summary>
        /// <returns>List of billing currencies</returns>
        public List<BillingCurrency> GetAll()
        {
            // Results are sorted by Name, so the seed order and Id order do not appear here.
            return _db.BillingCurrencies
                .OrderBy(d => d.Name)
                .ToList();
        }

        /// <summary>
        /// Fetch a billing currency by it's ID
        /// </summary>
        /// <param name="id">The ID of the billing currency requested.</param>
        public BillingCurrency GetById(long? id)
        {
            // A null id becomes the default record's Id, which requires a row with Id 1 to exist;
            // otherwise reading Id throws.
            id = id ?? GetDefault().Id;

            // An id with no matching row also yields the default record; for example, GetById(42)
            // with no row 42 returns the Id 1 record, or null if that row is also absent.
            return _db.BillingCurrencies
                .Where(d => d.Id == id)
                .FirstOrDefault() ?? GetDefault();
        }

        public IPagingList<BillingCurrency> GetPaged(FilterCriteria criteria)
        {
            IQueryable<BillingCurrency> query = _db.BillingCurrencies
                .AsQueryable();

            // Null, empty or whitespace-only search text applies no filter, so all records are
            // paged.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // Filters to records whose Name contains the search text anywhere, not only at the
                // start.
                query = query.Where(x => x.Name.Contains(criteria.Search));
            }

            
            // Sorting by Name before paging keeps page contents in a fixed order from one request
            // to the next.
            query = query.OrderBy(x => x.Name);

            return query.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Fetch the default billing currency (AUD).
        /// </summary>
        /// <returns>Billing currency</returns>
        public BillingCurrency GetDefault()
        {
            // Id 1 is the Australian Dollar row seeded by Onboard; this returns null if that row
            // does not exist.
            return _db.BillingCurrencies
                .Where(d => d.Id == 1)
                .FirstOrDefault();
        }


        /// <summary>
        /// Update a BillingCurrency
        /// </summary>
        /// <param name="billingCurrency">BillingCurrency</param>
        /// <returns>BillingCurrency</returns>
        public BillingCurrency Update(BillingCurrency billingCurrency)
        {
            // SingleOrDefault throws if more than one row matches, and returns null when none
            // does.
            var currency = _db.BillingCurrencies
                .SingleOrDefault(x =>  x.Id == billingCurrency.Id);

            if (currency == null)
            {
                // A missing record is reported as an exception rather than by returning null.
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
                         
            // Id is used only for lookup and is never copied. IsEWay is not in this list, so it
            // keeps its stored value.
            currency.Name = billingCurrency.Name;
            currency.Culture = billingCurrency.Culture;
            currency.TimezoneId = billingCurrency.TimezoneId;
            currency.Currency = billingCurrency.Currency;
            currency.CreditCardSurCharge = billingCurrency.CreditCardSurCharge;
            currency.TaxRatePercentage = billingCurrency.TaxRatePercentage;
            currency.SurchargeIncludesTax = billingCurrency.SurchargeIncludesTax;
            currency.IsStripe = billingCurrency.IsStripe;
            currency.StripeAccount = billingCurrency.StripeAccount;
            currency.Symbol = billingCurrency.Symbol;
            currency.StripePublishableAccount = billingCurrency.StripePublishableAccount;
            currency.XeroPrivateApplicationKey = billingCurrency.XeroPrivateApplicationKey;
            currency.XeroPrivateApplicationSecret = billingCurrency.XeroPrivateApplicationSecret;
            currency.XeroProfessionalSalesAccount = billingCurrency.XeroProfessionalSalesAccount;
            currency.XeroBusinessSalesAccount = billingCurrency.XeroBusinessSalesAccount;
            currency.XeroEnterpriseSalesAccount = billingCurrency.XeroEnterpriseSalesAccount;
            currency.XeroTaxCode = billingCurrency.XeroTaxCode;
            currency.XeroTaxFreeCode = billingCurrency.XeroTaxFreeCode;

            // The returned entity is the context's tracked instance with the new values; this
            // method makes no save call.
            return currency;

        }
    }
}
