/*
 * Administers price lines for product and billing currency pairs: paged listing, single summaries,
 * create, copy, update and delete. Listing and summaries add the product name and currency to rows
 * from the repository, and convert staff and storage amounts to AUD using the billing currency
 * service's exchange rate, rounded to two decimals. Writes check their inputs first, then call the
 * price line repository and SaveChanges. Delete refuses a line that any subscription still uses,
 * and afterwards asks the repository to mark the latest remaining line for that product and
 * currency as active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using IBillingCurrencyService = Bralario.Business.Common.Abstract.IBillingCurrencyService;

namespace Bralario.Business.Admin.Concrete
{
    public class PriceLineService : BaseService, IPriceLineService
    {
        private readonly IDatabaseUnitOfWork _db;
        private readonly IProductService _productService;
        private readonly IAdminTableContext _legacytable;
        private readonly IBillingCurrencyService _billingCurrencyService;
        private readonly ISubscriptionsService _subscriptionService;

        public PriceLineService(
            IDatabaseUnitOfWork db,
            IProductService productService,
            IAdminTableContext legacytable,
            IBillingCurrencyService billingCurrencyService,
            ISubscriptionsService subscriptionService,
            ICurrentUser currentUser) : base(currentUser)
        {
            _db = db;
            _productService = productService;
            _legacytable = legacytable;
            _billingCurrencyService = billingCurrencyService;
            _subscriptionService = subscriptionService;
        }

        /// <summary>
        /// A non-empty search is matched, ignoring case, against product names and active currency
        /// names. The matching ids replace ProductIds and CurrencyIds on the caller's criteria
        /// object before the repository query runs.
        /// </summary>
        public IPagingList<PriceLineSummary> GetPagedPriceLines(PriceLineCriteria criteria)
        {
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                var productIds = _productService.GetAllProducts()
                            .Where(a => a.Text.ToLower().Contains(criteria.Search.ToLower()))
                            .Select(a => a.Value).ToList();
                var currencyIds = _billingCurrencyService.GetActiveListItems()
                            .Where(a => a.Text.ToLower().Contains(criteria.Search.ToLower()))
                            .Select(a => a.Value).ToList();

                criteria.ProductIds = productIds;
                criteria.CurrencyIds = currencyIds;
            }

            IPagingList<PriceLineSummary> priceLines = _db.PriceLines.GetPagedPriceLines(criteria);

            // Each row costs its own product, currency and exchange-rate lookups.
            foreach (var ln in priceLines.Items)
            {
                ln.ProductName = _db.Products.GetByProductId(ln.ProductId).ProductName;
                ln.BillingCurrency = GetBillingCurrencyString(ln.BillingCurrencyId);
                ln.BillingCurrencyName = GetBillingCurrencyName(ln.BillingCurrencyId);

                // The rate converts the line's currency into AUD; an unknown currency id gives an
                // empty currency code here.
                double exchangeRate = _billingCurrencyService.GetExchangeRate(ln.BillingCurrency, "AUD");
                
                // The double rate goes through its string form into a decimal, so decimal
                // arithmetic can follow. Example: 120.00 staff value at rate 0.65 gives 78.00.
                // Math.Round on a decimal rounds midpoints to even, so 2.345 gives 2.34.
                ln.CurrentStaffValueInAUD = Math.Round(ln.CurrentStaffValue * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);
                ln.CurrentStorageValueInAUD = Math.Round(ln.CurrentStorageValue * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);
                ln.CurrentStaffPriceBreak1AUD = Math.Round(ln.CurrentStaffPriceBreak1 * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);
                ln.CurrentStaffPriceBreak2AUD = Math.Round(ln.CurrentStaffPriceBreak2 * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);
            }

            return priceLines;
        }

        /// <summary>
        /// Returns the currency code of the billing currency, or an empty string when none is
        /// found.
        /// </summary>
        private string GetBillingCurrencyString(long billingCurrencyId)
        {
            var currency = "";
            var billingCurrency = _billingCurrencyService.Get(billingCurrencyId);

            if (billingCurrency != null)
            {
                currency = $"{billingCurrency.Currency}";
            }

            return currency;
        }

        /// <summary>
        /// Returns the billing currency's display name, or an empty string when none is found.
        /// </summary>
        private string GetBillingCurrencyName(long billingCurrencyId)
        {
            var result = "";
            var billingCurrency = _billingCurrencyService.Get(billingCurrencyId);

            if (billingCurrency != null)
            {
                result = billingCurrency.Name;
            }

            return result;
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it fills the product name and currency, and
        /// converts each variation's staff and storage prices to AUD with one exchange rate.
        /// </summary>
        public PriceLineSummary GetPriceLineSummary(long id)
        {
            var ln = _db.PriceLines.GetPriceLineSummary(id);
            if (ln == null) return null;
            ln.ProductName = _db.Products.GetByProductId(ln.ProductId).ProductName;
            ln.BillingCurrency = GetBillingCurrencyString(ln.BillingCurrencyId);

            double exchangeRate = _billingCurrencyService.GetExchangeRate(ln.BillingCurrency, "AUD");
            foreach (var pl in ln.PriceLineVariations)
            {
                pl.StaffInAUD = Math.Round(pl.Staff * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);
                pl.StorageInAUD = Math.Round(pl.Storage * Decimal.Parse(exchangeRate.ToString(), NumberStyles.Float), 2);

                // Each variation gets the parent line's currency string, fetched again on every
                // pass.
                pl.BillingCurrency = GetBillingCurrencyString(ln.BillingCurrencyId);
            }

            return ln;
        }

        public IList<PriceLine> GetAllPriceLines()
        {
            return _db.PriceLines.GetAllPriceLines();
        }

        public PriceLine Create(PriceLine item)
        {
            // The product and billing currency pair must be unique, and this check runs before the
            // zero-currency check.
            if (!_db.PriceLines.IsUnique(item.ProductId, item.BillingCurrencyId)) throw new Exception(Strings.AdminPricelineAlreadyExist);

            // A zero currency id means none was chosen; the message names the field as Country.
            if (item.BillingCurrencyId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Country));
            }

            PriceLine result = _db.PriceLines.Create(item);
            _db.SaveChanges();
            
            return result;
        }

        /// <summary>
        /// Only checks that the source line exists by id; the repository copies the passed object,
        /// not the loaded one.
        /// </summary>
        public PriceLine Copy(PriceLine priceLine)
        {
            var ln = _db.PriceLines.GetPriceLine(priceLine.Id);
            if (ln == null) throw new Exception(Strings.RecordNotFound);

            PriceLine result = _db.PriceLines.Copy(priceLine);
            _db.SaveChanges();

            return result;
        }

        public void Delete(long id)
        {
            // Checks run in order: a non-zero id, then an existing line, then no subscription
            // using it.
            if (id == 0) throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.PriceLine));

            var priceLine = GetPriceLineSummary(id);
            if (priceLine == null) throw new Exception(Strings.RecordNotFound);

            if (_subscriptionService.IsPriceLineUsed(priceLine.Id) == true)
            {
                throw new ValidationException(string.Format(
                        Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, string.Format("{0} - {1}", priceLine.ProductName, priceLine.BillingCurrency), Strings.Subscriptions));
            }

            // The deletion is saved before SetLatestToActive runs, and that second change is saved
            // separately.
            _db.PriceLines.Delete(id);
            _db.SaveChanges();
            _db.PriceLines.SetLatestToActive(priceLine.ProductId, priceLine.BillingCurrencyId);
            _db.SaveChanges();
        }

        public PriceLine GetPriceLine(long id)
        {
            return _db.PriceLines.GetPriceLine(id);
        }

        /// <summary>
        /// Both currency and product must be non-zero before the repository update is called.
        /// </summary>
        public void Update(PriceLine priceLine)
        {
            if(priceLine.BillingCurrencyId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Country));
            }
            if (priceLine.ProductId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Product));
            }

            _db.PriceLines.Update(priceLine);
            _db.SaveChanges();
        }
    }
}
