/*
 * Prices subscription plans and applies plan changes: it builds SubscriptionDetails snapshots from
 * stored subscriptions, prices them through the payment service, and turns the result into
 * invoices, purchase history and account updates. CalculateSubscriptionDetailsById gathers the
 * stored plan, the storage split and live usage from GetUsageById, then hands the details to
 * CalculatePlanMonthlyFee, which fills in rates and the prorated amount due now.
 * PrepareInvoiceAndDecideOnPayment checks the requested staff and storage against usage,
 * recalculates the fee, and then takes one of three routes: a renewal or trial-to-paid invoice, a
 * charged mid-term change, or a no-cost change applied at once. The trial-switching methods
 * rewrite the product type, record a history entry and run a change script for each organisation
 * before saving. Writes go through the shared database unit of work and are committed by its
 * SaveChanges calls.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class SubscriptionService : BaseService, ISubscriptionService
    {
        private readonly IOrganisationsService _orgService;
        private readonly IAdminTableContext _table;
        private readonly IPurchaseHistoryService _purchaseHistoryService;
        private readonly IPriceLineService _priceLineService;
        /// <summary>
        /// Holds the ISubscriptionsService passed in as organisationsService; GetSubscription
        /// lookups that need the billing currency, and the payment retry update, go through it.
        /// </summary>
        private readonly ISubscriptionsService _organisationsService;
        private readonly ISubscriptionPaymentService _invoicesServices;
        private readonly IInvoiceStatusService _invoiceStatusService;
        private readonly IStaffService _staffService;
        /// <summary>
        /// Repository unit of work; every SaveChanges in this class goes through it, so changes
        /// made by earlier repository calls are committed together at that point.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly IProductService _productService;
        /// <summary>
        /// Used only by GetUsageById, which switches ForceAllowAllOrganisations on for its queries
        /// and then restores the value it read first.
        /// </summary>
        private readonly IPracticeDbContext _context;
        /// <summary>
        /// Source of every "now" in this class except the approval date in AcceptTAndCs, which
        /// reads DateTime.UtcNow directly.
        /// </summary>
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IChartMogulService _chartMogulService;
        private readonly IProductsRepository _productsRepository;

        public SubscriptionService(
            IAdminTableContext table,
            ISubscriptionsService organisationsService,
            IPurchaseHistoryService purchaseHistoryService,
            IPriceLineService priceLineService,
            ISubscriptionPaymentService invoicesServices,
            IInvoiceStatusService invoiceStatusService,
            IStaffService staffService,
            IProductService productService,
            IDatabaseUnitOfWork db,
            ITableUnitOfWork tableUnitOfWork,
            IOrganisationsService orgService,
            ICurrentUser currentUser,
            IPracticeDbContext context,
            IDateTimeProvider dateTimeProvider,
            IChartMogulService chartMogulService,
            IProductsRepository productsRepository) 
            : base(currentUser)
        {
            this._table = table;
            this._organisationsService = organisationsService;
            this._purchaseHistoryService = purchaseHistoryService;
            this._priceLineService = priceLineService;
            this._invoicesServices = invoicesServices;
            this._invoiceStatusService = invoiceStatusService;
            this._staffService = staffService;
            this._productService = productService;
            this._db = db;
            this._tableUnitOfWork = tableUnitOfWork;
            this._orgService = orgService;
            this._context = context;
            this._dateTimeProvider = dateTimeProvider;
            this._chartMogulService = chartMogulService;
            this._productsRepository = productsRepository;
        }

        /// <summary>
        /// Loads the latest payment headers through the repository method keyed by this id. It then
        /// decorates each header in place with its invoice status term, currency code and product
        /// name, doing one currency lookup and one product lookup per header.
        /// </summary>
        public IList<SubscriptionPaymentHeader> FindAllBySubscriptionId(long id)
        {
            var headers = _db.SubscriptionPayments.GetLastSubscriptionPaymentsByOrganisationId(id);
            foreach (var head in headers)
            {
                var status = _invoiceStatusService.GetInvoiceTerm(head);
                head.Status = status.Status;
                head.Color = status.Color;
                head.Description = status.Description;

                BillingCurrency currency = _db.BillingCurrencies.GetById(head.BillingCurrencyId);
                head.Currency = currency.Currency;
                
                Product product = _db.Products.GetByProductId(head.ProductId);
                head.ProductName = product.ProductName;
            }

            return headers;
        }

        /// <summary>
        /// Paged counterpart of FindAllBySubscriptionId. It applies the same per-item enrichment
        /// through ConvertPagingList and passes the same criteria back to it.
        /// </summary>
        public IPagingList<SubscriptionPaymentHeader> GetPagedBySubscriptionId(long id, FilterCriteria criteria)
        {
            var paging = _db.SubscriptionPayments.GetPagedLastSubscriptionPaymentsByOrganisationId(id, criteria);
            return paging.ConvertPagingList(from =>
            {
                var status = _invoiceStatusService.GetInvoiceTerm(from);
                from.Status = status.Status;
                from.Color = status.Color;
                from.Description = status.Description;

                BillingCurrency currency = _db.BillingCurrencies.GetById(from.BillingCurrencyId);
                from.Currency = currency.Currency;
                
                Product product = _db.Products.GetByProductId(from.ProductId);
                from.ProductName = product.ProductName;

                return from;
            }, criteria);
        }

        /// <summary>
        /// Returns whole days until Expiry, counted from UtcNow or from a planned trial end that is
        /// still ahead. Trial subscriptions skip the count and return the number of days in the
        /// expiry month.
        /// </summary>
        public long CalculateDaysLeftBeforeExpire(long subscriptionId)
        {
            Subscription subscription = this._db.Subscriptions.GetById(subscriptionId);
            var dtToUse = this._dateTimeProvider.UtcNow;

            if (subscription.IsTrial)
            {
                // For example, a trial expiring in April gets 30 no matter how many days actually
                // remain.
                return DateTime.DaysInMonth(subscription.Expiry.Year, subscription.Expiry.Month);
            }
            else if (
                subscription.PlannedTrialExpiry != null &&
                subscription.PlannedTrialExpiry > this._dateTimeProvider.UtcNow &&
                subscription.PlannedTrialExpiry < subscription.Expiry)
            {
                // A planned trial end that is still in the future and falls before Expiry becomes
                // the starting point. Only the stretch after the trial is then counted.
                dtToUse = subscription.PlannedTrialExpiry.Value;
            }

            // The span is first rounded to two places, then formatting with "0" rounds it to a
            // whole number. For example, 10.63 days becomes "11" and so 11; -2.4 days becomes -2.
            var difference = Math.Round((subscription.Expiry.Subtract(dtToUse).TotalDays), 2);
            var differenceInInts = int.Parse((difference).ToString("0"));
            return differenceInInts;
        }

        /// <summary>
        /// Date-based variant used when invoices are created. It counts days from Today to the
        /// details' ExpiryDate, but returns a fixed month length for expired and trial
        /// subscriptions.
        /// </summary>
        protected long CalculateDaysLeftBeforeExpire(SubscriptionDetails subscriptionDetails)
        {
            DateTime now = _dateTimeProvider.Today;
            Subscription subscription = this._db.Subscriptions.GetById(subscriptionDetails.SubscriptionId);
            
            // Once expired, ignoring grace, a full month is charged: the length of the expiry
            // month while in grace, otherwise the length of the current month (for example 29 for
            // February in a leap year).
            if(subscription.ExpiredExcludingGracePeriod)
            {
                if (subscriptionDetails.InGracePeriod)
                {
                    return DateTime.DaysInMonth(subscriptionDetails.ExpiryDate.Year, subscriptionDetails.ExpiryDate.Month);
                }

                return DateTime.DaysInMonth(_dateTimeProvider.Now.Year, _dateTimeProvider.Now.Month);
            }
            else if (subscription.IsTrial)
            {
                // Length of the month that follows Expiry, found through AddMonths. For example,
                // 31 Jan plus one month is 28 Feb in a non-leap year, which gives 28. Results
                // outside 28–31 fall back to 30.
                int trialDaysAtMonth = ((subscription.Expiry.AddMonths(1)) - subscription.Expiry).Days;

                if (trialDaysAtMonth < 28 || trialDaysAtMonth > 31)
                {
                    return 30;
                }
                else
                {
                    return trialDaysAtMonth;
                }
            }
            else if (subscription != null &&
                subscription.PlannedTrialExpiry != null &&
                subscription.PlannedTrialExpiry > this._dateTimeProvider.Today &&
                subscription.PlannedTrialExpiry < subscriptionDetails.ExpiryDate)
            {
                // As in the other overload, a future planned trial end that falls before expiry
                // replaces today as the start of the count.
                now = subscription.PlannedTrialExpiry.Value;
            }

            // TimeSpan.Days truncates, so an expiry 3 days and 20 hours away gives 3.
            return (subscriptionDetails.ExpiryDate - now).Days;
        }

        /// <summary>
        /// Builds the plan-change invoice header for the details and persists it through Create,
        /// which receives the day count from the date-based overload.
        /// </summary>
        public SubscriptionPaymentHeader PrepareInvoiceForRenewOrTrialToActive(long subscriptionId, SubscriptionDetails subscriptionDetails)
        {
            SubscriptionPaymentHeader invoice = _invoicesServices.CreateInvoiceHeaderForSubcriptionPlanChange(subscriptionId, subscriptionDetails);
            long daysLeftBeforeExpiry = CalculateDaysLeftBeforeExpire(subscriptionDetails);

            this._invoicesServices.Create(invoice, daysLeftBeforeExpiry);
            return invoice;
        }

        /// <summary>
        /// Trial products are evaluated as upgrades (evalUpgrade true), which maps them to a
        /// non-trial product and dates the change from now. Other products are described as they
        /// stand.
        /// </summary>
        public SubscriptionDetails GetDefaultUpgradeSubscription(long subscriptionId)
        {
            SubscriptionDetails details = new SubscriptionDetails();
            var subscription = this._organisationsService.GetSubscription(subscriptionId);

            if (subscription.ProductTypeId == ProductType.ProfessionalTrial ||
                subscription.ProductTypeId == ProductType.BusinessTrial || 
                subscription.ProductTypeId == ProductType.EnterpriseTrial) 
            {
                details = this.CalculateSubscriptionDetailsById(subscriptionId, true);
            }
            else
            {
                details = this.CalculateSubscriptionDetailsById(subscriptionId, false);
            }

            return details;
        }

        /// <summary>
        /// Seats left are the licensed Staff minus the active staff of organisation id. For
        /// example, 10 licensed and 12 active gives -2. Trials always report 1000, whatever the
        /// count.
        /// </summary>
        public int CalculateUsersLeft(long subscriptionId, long id)
        {
            var activeUsers = this._db.Staff.GetActiveOrganisationStaffItems(id);
            Subscription subscription = this._db.Subscriptions.GetByIDWithoutOrganisation(subscriptionId);
            int usersLeft = (int)subscription.Staff - activeUsers.Count();
            if (subscription.IsTrial)
            {
                usersLeft = 1000;
            }

            return usersLeft;
        }

        /// <summary>
        /// The delegate copies only the two gateway ids and SaveForFuturePayment onto the stored
        /// row, and the row is then saved.
        /// </summary>
        public void UpdateSubscription(Subscription subscription)
        {
            this._db.Subscriptions.UpdateById(subscription.Id,
                delegate(Subscription s)
            {
                s.EWayGatewayId = subscription.EWayGatewayId;
                s.StripeGatewayId = subscription.StripeGatewayId;
                s.SaveForFuturePayment = subscription.SaveForFuturePayment;
            });

            this._db.SaveChanges();
        }

        /// <summary>
        /// Prefers the subscription's stored PriceLineId when that line exists in the
        /// subscription's currency and matches its product. Otherwise it takes the newest line for
        /// the product that took effect on or before UpdatedDate. Returns null when no line
        /// matches.
        /// </summary>
        private PriceLine GetPriceLineForSubscription(Subscription subscription)
        {
            var priceLines = _priceLineService.GetAllPriceLines().Where(c => c.BillingCurrencyId == subscription.BillingCurrencyId).ToList();
            PriceLine priceLine = null;
            if (subscription.PriceLineId.HasValue)
            {
                priceLine = priceLines.Where(pl => pl.Id == subscription.PriceLineId.Value).FirstOrDefault();
            }

            if (priceLine == null || priceLine.ProductId != subscription.ProductTypeId)
            {
                priceLine = priceLines
                    .Where(e => e.ProductId == subscription.ProductTypeId && e.EffectiveDate <= subscription.UpdatedDate)
                    .OrderByDescending(prl => prl.EffectiveDate)
                    .FirstOrDefault();
            }

            return priceLine;
        }

        /// <summary>
        /// Newest price line in the details' currency (BillingCountryId is compared with
        /// BillingCurrencyId) for ProductId, effective now or earlier; returns null if none.
        /// </summary>
        private PriceLine GetPriceLineForSubscriptionDetails(SubscriptionDetails subscriptionDetails)
        {
            return _priceLineService
                .GetAllPriceLines()
                    .Where(c => c.BillingCurrencyId == subscriptionDetails.BillingCountryId)
                    .ToList()
                        .Where(e => e.ProductId == subscriptionDetails.ProductId && e.EffectiveDate <= _dateTimeProvider.Now)
                        .OrderByDescending(prl => prl.EffectiveDate)
                        .FirstOrDefault();        
        }

        /// <summary>
        /// FreeStorage becomes staff times the free allowance per user on the current price line;
        /// for example, 5 staff × 10 GB gives 50 GB. If no price line matches, dereferencing
        /// priceLine throws a NullReferenceException.
        /// </summary>
        public void UpdateFreeStorageForDetails(SubscriptionDetails subscriptionDetails)
        {
            var subscription = _db.Subscriptions.GetById(subscriptionDetails.SubscriptionId);
            var priceLine = GetPriceLineForSubscriptionDetails(subscriptionDetails);
            var freeForPurchasingStaff = subscriptionDetails.Staff * priceLine.FreeStoragePerUser;
            subscriptionDetails.FreeStorage = freeForPurchasingStaff;
        }

        /// <summary>
        /// Reads the stored free and purchased storage as they are, with no recalculation.
        /// </summary>
        public void GetSubscriptioStorageDetails(Subscription subscription, out long purchasedStorage, out long freeStorage)
        {
            freeStorage = subscription.FreeStorageGB;
            purchasedStorage = subscription.PurchasedStorageGB;
        }

        /// <summary>
        /// Free storage is taken as stored, and purchased storage is whatever the total exceeds it
        /// by, floored at zero. With no required total, StorageSpaceGB is used. For example, 120 GB
        /// total and 50 free gives 70 purchased; 40 total and 50 free gives 0.
        /// </summary>
        private void UpdateSubscriptionDetailsStorageFromSubscription(Subscription subscription, SubscriptionDetails subscriptionDetails, long totalRequiredStorage = 0)
        {
            long purchasedStorage;
            long freeStorage;

            this.GetSubscriptioStorageDetails(subscription, out purchasedStorage, out freeStorage);
            subscriptionDetails.FreeStorage = freeStorage;

            if(totalRequiredStorage == 0)
                subscriptionDetails.PurchasedStorage = Math.Max(0, subscription.StorageSpaceGB - subscriptionDetails.FreeStorage);
            else
                subscriptionDetails.PurchasedStorage = Math.Max(0, totalRequiredStorage - subscriptionDetails.FreeStorage);
        }

        /// <summary>
        /// Builds the details used for plan display and pricing. It copies the stored plan, splits
        /// storage, optionally recasts a trial as starting now on a non-trial product, overlays
        /// live usage, and finally prices the result.
        /// </summary>
        public SubscriptionDetails CalculateSubscriptionDetailsById(long subscriptionId, bool evalUpgrade)
        {
            Subscription subscription = this._db.Subscriptions.GetById(subscriptionId);

            SubscriptionDetails details = new SubscriptionDetails()
            {
                SubscriptionId = subscription.Id,
                ProductId = subscription.ProductTypeId,
                BillingCountryId = subscription.BillingCurrencyId,
                ProductName = this._productService.GetProduct(subscription.ProductTypeId).ProductName,
                Staff = subscription.Staff,
                ExpiryDate = subscription.Expiry,
                EffectiveDate = subscription.Expiry,
                PriceLineId = subscription.PriceLineId.GetValueOrDefault(),
                BillingCurrencyTaxRatePercentage = subscription.BillingCurrency.TaxRatePercentage,
                CreditRemaining = subscription.CreditRemaining,
                OwnerRequiresTAndCAcceptance = subscription.OwnerRequiresTAndCAcceptance,
                OwnerEmail = subscription.OwnerEmail,
                Expired = subscription.Expired,
                IsMigrated = subscription.IsMigrated,
                ActiveGracePeriodDaysRemaining = subscription.ActiveGracePeriodDaysRemaining,
                InGracePeriod = subscription.InGracePeriod,
                GracePeriodExpiryMessage = GetGracePeriodExpiryMessage(subscription)
            };

            // The storage split runs before any staff increase below, so FreeStorage starts as the
            // stored value.
            UpdateSubscriptionDetailsStorageFromSubscription(subscription, details);
            if (evalUpgrade)
            {
                // With evalUpgrade the product id maps to its non-trial counterpart and both dates
                // move to now, so pricing treats the change as starting today.
                details.ProductId = WellKnownData.TrialToNonTrial(subscription.ProductTypeId);
                details.ProductName = WellKnownData.ProductIDToProductName(subscription.ProductTypeId);
                details.ExpiryDate = this._dateTimeProvider.UtcNow;
                details.EffectiveDate = this._dateTimeProvider.UtcNow;
            }

            var currentUsage = GetUsageById(subscriptionId);
            details.UsedStaff = currentUsage.UsedStaff;
            details.UsedStorageInGigabytes = currentUsage.UsedStorageInGigabytes;
            // When more staff are active than licensed, the plan is raised to the used count. Free
            // storage is then recomputed for that headcount, using the first matching price line
            // in the subscription's currency; the lines are not ordered by date here. For example,
            // 5 licensed and 7 used gives Staff 7 and FreeStorage 7 × FreeStoragePerUser.
            if (currentUsage.UsedStaff > details.Staff)
            {
                //Set to Used staff with StorageFree.
                details.Staff = (long)currentUsage.UsedStaff;

                var priceLine = _priceLineService
                    .GetAllPriceLines()
                        .Where(c => c.BillingCurrencyId == subscription.BillingCurrencyId)
                        .ToList()
                        .Where(e => e.ProductId == details.ProductId && e.EffectiveDate <= _dateTimeProvider.Now)
                        .FirstOrDefault();

                var freeForPurchasingStaff = details.Staff * priceLine.FreeStoragePerUser;
                details.FreeStorage = freeForPurchasingStaff;
            }

            // CalculatePlanMonthlyFee fills in and returns this same details object, so
            // CreditExistsOrUsed, set afterwards, also appears on the returned value.
            var updatedSubscriptionDetails =  CalculatePlanMonthlyFee(details);
            // Credit counts as existing if any earlier payment applied credit or some credit is
            // still left.
            var creditCheck = subscription.SubscriptionPayments != null && subscription.SubscriptionPayments.Any(sp => sp.CreditApplied > 0);
            details.CreditExistsOrUsed = creditCheck || details.CreditRemaining > 0;

            return updatedSubscriptionDetails;
        }



        /// <summary>
        /// Looks the subscription up by organisation slug and returns null when nothing matches.
        /// Staff and usage figures come from GetUsageById, and no pricing is done.
        /// </summary>
        public SubscriptionDetails GetSubscriptionDetailsBySlug(string slug)
        {
            var org = _db.Subscriptions.GetByOrganisationSlug(slug);
            SubscriptionDetails details = null;
            if (org != null)
            {
                var usage = this.GetUsageById(org.Subscription.Id);

                details = new SubscriptionDetails()
                {
                    SubscriptionId = org.Subscription.Id,
                    OwnerEmail = org.Subscription.OwnerEmail,
                    ProductId = org.Subscription.ProductTypeId,
                    BillingCountryId = org.Subscription.BillingCurrencyId,
                    ProductName = this._productService.GetProduct(org.Subscription.ProductTypeId).ProductName,
                    Staff = usage.Staff,
                    UsedStaff = usage.UsedStaff,
                    UsedStorageInGigabytes = usage.UsedStorageInGigabytes,
                    CreatedDate = org.Subscription.CreatedDate,
                    ExpiryDate = org.Subscription.Expiry,
                    EffectiveDate = org.Subscription.Expiry,
                    PriceLineId = org.Subscription.PriceLineId.GetValueOrDefault(),
                    ActiveGracePeriodDaysRemaining = org.Subscription.ActiveGracePeriodDaysRemaining,
                    InGracePeriod = org.Subscription.InGracePeriod
                };

                UpdateSubscriptionDetailsStorageFromSubscription(org.Subscription, details);
            }

            return details;
        }

        public List<PaymentCardAudit> GetRecentPaymentCardHistory(long subscriptionId)
        {
            return this._db.PaymentCardAudits.GetRecentBySubscriptionId(subscriptionId);
        }

        /// <summary>
        /// Prices the coming month at the current staff and purchased storage, without proration.
        /// DueThisMonth is set equal to the full monthly total.
        /// </summary>
        public SubscriptionDetails CalculateNextMonthFee(long subscriptionId)
        {
            decimal price = default(decimal), storagePayment = default(decimal), totalPayment = default(decimal);
            var freeForPurchasingStaff = 0L;
            var subscriptionDetails = new SubscriptionDetails();
            var subscription = this._organisationsService.GetSubscription(subscriptionId);

            subscriptionDetails.CurrencySymbol = subscription.BillingCurrency.Symbol;
            subscriptionDetails.Currency = subscription.BillingCurrency.Currency;
            subscriptionDetails.Staff = subscription.Staff;
            UpdateSubscriptionDetailsStorageFromSubscription(subscription, subscriptionDetails);
            subscriptionDetails.BillingCountryId = subscription.BillingCurrencyId;
            subscriptionDetails.ExpiryDate = subscription.Expiry;
            subscriptionDetails.ProductId = subscription.ProductTypeId;
            subscriptionDetails.ActiveGracePeriodDaysRemaining = subscription.ActiveGracePeriodDaysRemaining;
            subscriptionDetails.InGracePeriod = subscription.InGracePeriod;

            // Trial product types are replaced by the fixed paid product ids below, which drive
            // the product name and the price line choice. All other types keep their own id.
            switch (subscription.ProductTypeId)
            {
                case ProductType.ProfessionalTrial:
                    subscriptionDetails.ProductId = 300;
                    break;
                case ProductType.BusinessTrial:
                    subscriptionDetails.ProductId = 400;
                    break;
                case ProductType.EnterpriseTrial:
                    subscriptionDetails.ProductId = 500;
                    break;
            }

            subscriptionDetails.ProductName = this._productService.GetProduct(subscriptionDetails.ProductId).ProductName;

            // Takes the first price line in the subscription's currency for the chosen product
            // that is effective by one month after expiry. The lines are not ordered by date, so
            // the first match in GetAllPriceLines order wins.
            var priceLine = _priceLineService
                .GetAllPriceLines()
                    .Where(c => c.BillingCurrencyId == subscription.BillingCurrencyId)
                    .ToList()
                        .Where(e => e.ProductId == subscriptionDetails.ProductId && e.EffectiveDate <= subscriptionDetails.ExpiryDate.AddMonths(1))
                        .FirstOrDefault();

            // Without a matching price line every amount stays zero, so MonthlyRate, DueThisMonth
            // and FreeStorage all come out as 0.
            if (priceLine != null)
            {
                price = this._invoicesServices.CalculateStafffPriceUsingTiers(subscription.ProductTypeId, subscription.Staff, priceLine);
                subscriptionDetails.PriceLineId = priceLine.Id;
                freeForPurchasingStaff = subscription.Staff * priceLine.FreeStoragePerUser;
                // Storage is charged only when purchased storage is above zero; the free allowance
                // costs nothing.
                if (subscription.PurchasedStorageGB > 0)
                {
                    storagePayment = this._invoicesServices.GetStorageCost(subscription.PurchasedStorageGB, priceLine);
                }
            }

            totalPayment = Math.Round(price + storagePayment, 2);
            subscriptionDetails.MonthlyRate = totalPayment;
            subscriptionDetails.FreeStorage = (long)freeForPurchasingStaff;

            subscriptionDetails.DueThisMonth = totalPayment;

            return subscriptionDetails;
        }

        /// <summary>
        /// Fills in the monthly rate, staff price, storage price and free storage from the payment
        /// service. For paid plans that change mid-term, it then works out the prorated amount due
        /// now, along with its staff and storage split.
        /// </summary>
        public SubscriptionDetails CalculatePlanMonthlyFee(SubscriptionDetails subscriptionDetails)
        {
            decimal price = 0.00M, storagePayment = 0.00M;
            var freeForPurchasingStaff = 0L;


            var subscription = this._organisationsService.GetSubscription(subscriptionDetails.SubscriptionId);
            subscriptionDetails.CurrencySymbol = subscription.BillingCurrency.Symbol;
            subscriptionDetails.Currency = subscription.BillingCurrency.Currency;
            var invoice = new SubscriptionPaymentHeader();
            invoice.SubscriptionPaymentLineDetails = new List<SubscriptionPaymentLineDetails>();
            // The payment service fills a fresh header that has an empty line list, and outputs
            // the staff price, storage price and free storage. The header's SubTotal then becomes
            // the monthly rate, and its PriceLineId is copied back.
            _invoicesServices.CalculatePaymentForSubscriptionDetails(subscriptionDetails.SubscriptionId,

                invoice,
                                              subscriptionDetails.ProductId,
                                              subscriptionDetails.EffectiveDate,
                                              subscriptionDetails.Staff,
                                              subscriptionDetails.PurchasedStorage,
                                              out price,
                                              out storagePayment,
                                              out freeForPurchasingStaff);
            subscriptionDetails.PriceLineId = invoice.PriceLineId;

            var roundedMonthlyRate = Math.Round(invoice.SubTotal, 2);
            subscriptionDetails.MonthlyRate = roundedMonthlyRate;
            subscriptionDetails.FreeStorage = freeForPurchasingStaff;
            subscriptionDetails.DueThisMonth = roundedMonthlyRate;
            subscriptionDetails.StaffPrice = Math.Round(price, 2);
            subscriptionDetails.StoragePrice = Math.Round(storagePayment, 2);

            // Trial subscriptions skip the block below, so their DueThisMonth stays at the full
            // monthly rate.
            if(
                subscription.ProductTypeId != ProductType.ProfessionalTrial &&
                subscription.ProductTypeId != ProductType.BusinessTrial &&
                subscription.ProductTypeId != ProductType.EnterpriseTrial
               )
            {
                // An unchanged plan owes nothing now unless it has expired (ignoring grace), in
                // which case the full monthly rate stays due.
                if(IsCurrentPlan(subscriptionDetails))
                {
                    if(!subscription.ExpiredExcludingGracePeriod)
                    {
                        subscriptionDetails.DueThisMonth = 0.00M;
                    }
                }
                else if(!subscription.ExpiredExcludingGracePeriod)
                {
                    // Days left use the DateTime overload, which starts counting after any future
                    // planned trial end.
                    var daysLeft = CalculateDaysLeftBeforeExpire(subscriptionDetails.SubscriptionId);
                    var daysBetweenLastRenew = 31;
                    // The period length is the actual number of days since the last renewal when
                    // that falls between 28 and 31. Otherwise it is the length of the month before
                    // Expiry; for example, an expiry on 10 March uses February, giving 28 or 29.
                    if((subscription.Expiry - subscription.LastRenewalDate).Days >= 28 &&
                       (subscription.Expiry - subscription.LastRenewalDate).Days <= 31)
                    {
                        daysBetweenLastRenew = (subscription.Expiry - subscription.LastRenewalDate).Days;
                    }
                    else
                    {
                        var dateToRenewFrom = subscription.Expiry.AddMonths(-1);
                        daysBetweenLastRenew = DateTime.DaysInMonth(dateToRenewFrom.Year, dateToRenewFrom.Month);
                    }

                    // Daily rate, rounded to one decimal; for example, 93.00 / 31 gives 3.0.
                    var dailyRate = Math.Round(subscriptionDetails.MonthlyRate / daysBetweenLastRenew, 1);

                    // Any exception thrown inside this block is swallowed, and the fields keep
                    // whatever values were set before the failing step.
                    try
                    {
                        // Daily amount already paid in the current period, taken from the
                        // available credits and parsed back from its string form.
                        var available = decimal.Parse(this._db.SubscriptionPayments.GetAvailableCreditsBySubscriptionId(subscriptionDetails.SubscriptionId, subscription).PaidDailyAmount.ToString());
                        // Charge only the rise in daily rate over what is already paid, times the
                        // days left. For example, (5.0 − 3.0) × 12 gives 24.0. Amounts under 0.5
                        // become 0.
                        if (dailyRate > available)
                        {
                            var dueThisMonth = ((dailyRate - available) * daysLeft);
                            if (dueThisMonth < 0.5M)
                            {
                                dueThisMonth = 0M;
                            }

                            subscriptionDetails.DueThisMonth = Math.Round(dueThisMonth, 1);
                        }
                        else
                        {
                            subscriptionDetails.DueThisMonth = 0.00M;
                        }

                        // The same difference, kept signed, so a cheaper plan gives a negative
                        // amount. When its size exceeds 0.5, it is split between staff and storage
                        // in proportion to their prices; for example, staff 60 and storage 40 take
                        // 60% and 40%. If both prices are zero, the division throws and the catch
                        // below leaves the split unset.
                        var proratedAmount = Math.Round(((dailyRate - available) * daysLeft), 1);
                        if (proratedAmount > 0.5M ||
                            proratedAmount < -0.5M)
                        {
                            var totalStaffStorageAmount = subscriptionDetails.StaffPrice + subscriptionDetails.StoragePrice;
                            subscriptionDetails.StaffProrataAmount = proratedAmount * (subscriptionDetails.StaffPrice / totalStaffStorageAmount);
                            subscriptionDetails.StorageProrataAmount = proratedAmount * (subscriptionDetails.StoragePrice / totalStaffStorageAmount);
                        }

                        // Unit changes are measured against the stored plan; for example, 8
                        // requested staff against 5 stored gives +3.
                        subscriptionDetails.StaffUnitChange = (subscriptionDetails.Staff - subscription.Staff);
                        subscriptionDetails.StorageUnitChange = (subscriptionDetails.PurchasedStorage - subscription.PurchasedStorageGB);
                    }
                    catch { }
                }
            }

            return subscriptionDetails;
        }

        /// <summary>
        /// Counts active staff across every organisation of the subscription and derives the usage
        /// percentages and the remaining amounts. The allow-all flag is forced on for these queries
        /// and restored in finally, even if an exception is thrown.
        /// </summary>
        public SubscriptionUsage GetUsageById(long subscriptionId)
        {
            var originallyAllowAll = _context.GetAllowAllOrganisation();
            _context.ForceAllowAllOrganisations(true);
            try
            {
                var usage = new SubscriptionUsage();
                var subscription = this._db.Subscriptions.GetById(subscriptionId);

                List<Organisation> organisations = subscription.Organisations.ToList();
                List<Contact> activeStaff = new List<Contact>();

                usage.StorageInGigabytes = subscription.StorageSpaceGB;
                usage.Staff = subscription.Staff;
                usage.Product = subscription.Product;

                // Each organisation's active staff are appended in turn, so a contact who is
                // active in two organisations is counted twice.
                organisations.ForEach(o => activeStaff.AddRange(this._db.Contacts.GetActiveStaff(o.Id)));

                usage.UsedStaff = activeStaff.Count();
                // Zero licensed staff gives 0% rather than dividing by zero; for example, 7 used
                // of 10 gives 70.00.
                usage.UsedStaffPercent = usage.Staff == 0 ? 0 : Math.Round((((decimal)usage.UsedStaff / (decimal)usage.Staff) * 100), 2);

                usage.UsedStorageInGigabytes = subscription.StorageUsedGigabytes;

                usage.UsedStoragePercent = (usage.StorageInGigabytes == 0.0M ? 0.0M : Math.Round(((usage.UsedStorageInGigabytes / usage.StorageInGigabytes) * 100), 2));

                // Available storage goes negative when usage exceeds the total.
                usage.AvailableStorageInGigabytes = usage.StorageInGigabytes - usage.UsedStorageInGigabytes;

                // Users left are measured against the first organisation only. With no
                // organisations, the full licensed count is reported.
                if (organisations.Count > 0)
                {
                    usage.UsersLeft = this.CalculateUsersLeft(subscription.Id, organisations.First().Id);
                }
                else
                {
                    usage.UsersLeft = subscription.Staff;
                }

                return usage;
            }
            finally
            {
                _context.ForceAllowAllOrganisations(originallyAllowAll);
            }
        }

        /// <summary>
        /// Returns true only when the product, the staff count and the total storage all equal the
        /// stored subscription; any difference counts as a plan change.
        /// </summary>
        public bool IsCurrentPlan(SubscriptionDetails subscriptionDetails)
        {
            var subscription = this._db.Subscriptions.GetById(subscriptionDetails.SubscriptionId);

            if (subscription.ProductTypeId == subscriptionDetails.ProductId &&
                subscription.Staff == subscriptionDetails.Staff &&
                subscription.StorageSpaceGB == subscriptionDetails.TotalStorage)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies a requested plan. It returns the id of an invoice that still needs card payment,
        /// or 0 when nothing is left to charge.
        /// </summary>
        public long PrepareInvoiceAndDecideOnPayment(long subscriptionId, SubscriptionDetails subscriptionDetails)
        {
            long paymentId = 0;
            var subscription = _organisationsService.GetSubscription(subscriptionId);
            var currentUsage = this.GetUsageById(subscriptionId);

            // Staff must be positive; the error message reports the current used staff as the
            // minimum.
            if (subscriptionDetails.Staff <= 0)
            {
                throw new InvalidOperationException(string.Format(Strings.USERSATLEASTERROR, currentUsage.UsedStaff));
            }

            // The new total storage may not fall below the storage already used.
            if (currentUsage.UsedStorageInGigabytes > (decimal)subscriptionDetails.TotalStorage)
            {
                throw new InvalidOperationException(string.Format(Strings.STORAGEATLEASTERROR, currentUsage.UsedStorageInGigabytes));
            }

            // Recalculates the fee on the details in place; DueThisMonth and PriceLineId set here
            // drive the branches below.
            this.CalculatePlanMonthlyFee(subscriptionDetails);

            // Trials and subscriptions expired beyond grace get a full renewal or trial-to-active
            // invoice.
            if (subscription.ProductTypeId == ProductType.ProfessionalTrial ||
                subscription.ProductTypeId == ProductType.BusinessTrial ||
                subscription.ProductTypeId == ProductType.EnterpriseTrial ||
                subscription.ExpiredExcludingGracePeriod)
            {
                var invoice = PrepareInvoiceForRenewOrTrialToActive(subscriptionId, subscriptionDetails);

                //WAS-2839 - Invoices for zero value
                if(invoice.TotalForCreditCard == 0 && invoice.CreditApplied == 0)
                {
                    // A zero invoice with no credit applied is marked paid at once and 0 is
                    // returned. Otherwise its id is returned so it can be paid.
                    _invoicesServices.MarkInvoiceAsPaidById(invoice.Id, false, true);
                }
                else
                {
                    paymentId = invoice.Id;
                }
            }
            else if(this.IsCurrentPlan(subscriptionDetails))
            {
                if(subscription.ExpiredExcludingGracePeriod)
                {
                    var invoice = PrepareInvoiceForRenewOrTrialToActive(subscriptionId, subscriptionDetails);

                    if (invoice.TotalForCreditCard == 0)
                    {
                        _invoicesServices.MarkInvoiceAsPaidById(invoice.Id, false, true);
                        // A fully covered renewal applies the plan straight away, passing 0 as the
                        // last argument.
                        _db.Subscriptions.UpdateAccount(
                            subscriptionDetails.SubscriptionId,
                            subscriptionDetails.ProductId,
                            subscriptionDetails.PriceLineId,
                            subscriptionDetails.Staff,
                            subscriptionDetails.PurchasedStorage,
                            subscriptionDetails.FreeStorage,
                            0
                        );
                        _db.SaveChanges();
                    }
                    else
                    {
                        paymentId = invoice.Id;
                    }
                }
            }
            else if (subscriptionDetails.DueThisMonth > 0)
            {
                var dueThisMonth = subscriptionDetails.DueThisMonth;
                var invoice = _invoicesServices.CreateInvoiceHeaderForSubcriptionPlanChange(subscriptionId, subscriptionDetails, true);
                invoice.SubTotal = dueThisMonth;
                invoice = _invoicesServices.ApplyTaxAndCreditsOnInvoice(invoice);

                long daysLeftBeforeExpiry = CalculateDaysLeftBeforeExpire(subscriptionDetails);
                this._invoicesServices.Create(invoice, daysLeftBeforeExpiry);
                paymentId = invoice.Id;
            }
            else
            {
                // A change costing nothing now is applied at once. Excess staff are deactivated
                // first, then a zero invoice and an Active purchase history entry are recorded,
                // and finally the subscription row is updated in place.
                DeactivateAdditionalStaff(subscriptionDetails.Staff, subscription, CurrentUser.UserNow);
                var invoice = _invoicesServices.CreateInvoiceHeaderForSubcriptionPlanChange(subscriptionId, subscriptionDetails, true);
                invoice.SubTotal = 0;
                invoice = _invoicesServices.ApplyTaxAndCreditsOnInvoice(invoice);
                long daysLeftBeforeExpiry = CalculateDaysLeftBeforeExpire(subscriptionDetails);
                var createdPayment = this._invoicesServices.Create(invoice, daysLeftBeforeExpiry);
                var historyItem = new PurchaseHistory
                {
                    SubscriptionId = createdPayment.Subscription.Id,
                    ProductId = createdPayment.ProductId,
                    Staff = createdPayment.Staff,
                    StorageSpace = createdPayment.Storage,
                    PurchasedStorageGB = createdPayment.PurchasedStorageGB,
                    FreeStorageGB = createdPayment.FreeStorageGB,
                    EffectiveDate = _dateTimeProvider.UtcNow,
                    PriceLineId = createdPayment.PriceLineId,
                    BillingCurrencyId = createdPayment.BillingCurrencyId,
                    SubscriptionStatusId = (int)SubscriptionStatus.Active,
                    SubscriptionStatus = SubscriptionStatus.Active.ToString(),
                    SubscriptionPaymentId = createdPayment.Id
                };

                this._purchaseHistoryService.Create(historyItem, true);

                // The previous product type is kept in OriginalProductTypeId before it is
                // overwritten.
                subscription.OriginalProductTypeId = subscription.ProductTypeId;
                subscription.ProductTypeId = subscriptionDetails.ProductId;
                subscription.Staff = subscriptionDetails.Staff;
                subscription.StorageSpace = subscriptionDetails.TotalStorage;
                subscription.FreeStorageGB = subscriptionDetails.FreeStorage;
                subscription.PurchasedStorageGB = subscriptionDetails.PurchasedStorage;
                // The price line is looked up for the new product; if none matches, reading its Id
                // throws.
                var priceLine = GetPriceLineForSubscriptionDetails(subscriptionDetails);
                subscription.PriceLineId = priceLine.Id;

                this._db.Subscriptions.UpdateAccount(subscription);

                // The subscription is re-read after UpdateAccount, so the payment's
                // SubscriptionExpiryDate carries the updated expiry before the final save.
                var updatedSubscription = _db.Subscriptions.GetById(subscriptionDetails.SubscriptionId);
                createdPayment.SubscriptionExpiryDate = updatedSubscription.Expiry;
                this._db.SaveChanges();
            }

            return paymentId;
        }

        /// <summary>
        /// Terminates the most recently employed active staff of the subscription's first
        /// organisation until the active count fits newStaffCount. The owner and the current user
        /// are never chosen.
        /// </summary>
        public void DeactivateAdditionalStaff(long newStaffCount, Subscription subscription, DateTime userCurrentDate)
        {
            Organisation organisationForSubscription = subscription.Organisations.FirstOrDefault();
            List<Staff> allOrganisationStaff = _staffService.GetAllStaff(organisationForSubscription.Id).ToList();
            List<Staff> activeOrganisationStaff = allOrganisationStaff.Where(s => s.IsActive == true).ToList();
            // For example, 9 active staff and a new count of 6 means 3 must go; zero or a negative
            // number means no change.
            int staffToDeactivateCount = Convert.ToInt32(activeOrganisationStaff.Count() - newStaffCount);
            if (staffToDeactivateCount > 0)
            {
                var staffIdsThatCannotBeDeactived = allOrganisationStaff.Where(eachStaff => eachStaff.UserName == CurrentUser.UserName || eachStaff.IsOwner).Select(eachStaff => eachStaff.Id).ToList();
                List<Staff> staffToBeDeactivated = activeOrganisationStaff.Where(eachStaff => staffIdsThatCannotBeDeactived.Contains(eachStaff.Id) == false).OrderByDescending(eachStaff => eachStaff.DateEmployment).Take(staffToDeactivateCount).ToList();
                // If too few eligible staff remain, this throws before any contact is updated, so
                // no partial deactivation happens.
                if (staffToBeDeactivated.Count() < staffToDeactivateCount)
                    throw new ValidationException(Strings.NotEnoughStaffToDeactivate);
                staffToBeDeactivated.ForEach(eachStaff =>
                {
                    Contact contact = _staffService.GetById(organisationForSubscription.Id, eachStaff.Id);
                    // Termination is dated the day before the user's current date.
                    contact.DateTermination = userCurrentDate.Date.AddDays(-1);
                    _staffService.Update(contact); 
                });
            }
        }

        /// <summary>
        /// Renews at the stored plan (no upgrade evaluation) and returns the new invoice id.
        /// </summary>
        public long RenewSubscription(long subscriptionId, long organisationId)
        {
            var details = this.CalculateSubscriptionDetailsById(subscriptionId, false);
            return this.PrepareInvoiceForRenewOrTrialToActive(subscriptionId, details).Id;
        }

        /// <summary>
        /// Switches a trial to another product level. It does nothing when the subscription is
        /// already at that level.
        /// </summary>
        public void ChangeTrialProductLevel(long subscriptionId, long newTrialProductLevel)
        {
            try
            {
                var subscription = _db.Subscriptions.GetById(subscriptionId);
                if (subscription.ProductTypeId != newTrialProductLevel)
                {
                    long originalProductLevel = subscription.ProductTypeId;
                    subscription.ProductTypeId = newTrialProductLevel;
                    var historyItem = _purchaseHistoryService.GetNewPurchaseHistoryBasedOnSubscription(subscriptionId);
                    historyItem.SubscriptionStatusId = (int)SubscriptionStatus.Trial;
                    historyItem.SubscriptionStatus = SubscriptionStatus.Trial.ToString();
                    this._purchaseHistoryService.Create(historyItem, true);
                    _db.Subscriptions.UpdateAccount(subscription);
                    // The change script runs once per organisation with the old and new product
                    // ids, before the single SaveChanges.
                    subscription.Organisations.ToList().ForEach(
                        org => _db.Subscriptions.RunSubscriptionChangeScript(org.Id, originalProductLevel, newTrialProductLevel)
                        );
                    _db.SaveChanges();

                    _db.Organisations.ResetUserActiveOrganisationsCache(CurrentUser.UserName);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying a localized message with
                // the original message text; the inner exception is not attached.
                throw new Exception(string.Format(Strings.FailedToChangeAccountToBusinessTrial, ex.Message));
            }
        }

        /// <summary>
        /// Unconditionally sets BusinessTrial and records a trial history entry for it. It then
        /// runs the change script from 350 to 450 for each organisation, saves, and resets the
        /// current user's organisation cache.
        /// </summary>
        public void ChangeToBusinessTrial(long subscriptionId)
        {
            try
            {
                var subscription = _db.Subscriptions.GetById(subscriptionId);
                subscription.ProductTypeId = ProductType.BusinessTrial;
                var historyItem = _purchaseHistoryService.GetNewPurchaseHistoryBasedOnSubscription(subscriptionId);
                historyItem.ProductId = ProductType.BusinessTrial;
                historyItem.SubscriptionStatusId = (int)SubscriptionStatus.Trial;
                historyItem.SubscriptionStatus = SubscriptionStatus.Trial.ToString();
                this._purchaseHistoryService.Create(historyItem, true);
                _db.Subscriptions.UpdateAccount(subscription);
                subscription.Organisations.ToList().ForEach(
                    org => _db.Subscriptions.RunSubscriptionChangeScript(org.Id, 350, 450)
                    );
                _db.SaveChanges();
                _db.Organisations.ResetUserActiveOrganisationsCache(CurrentUser.UserName);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Strings.FailedToChangeAccountToBusinessTrial, ex.Message));
            }
        }

        /// <summary>
        /// Mirror of ChangeToBusinessTrial: it sets ProfessionalTrial and runs the change script
        /// from 450 to 350 for each organisation.
        /// </summary>
        public void ChangeToProfessionalTrial(long subscriptionId)
        {
            try
            {
                var subscription = _db.Subscriptions.GetById(subscriptionId);
                subscription.ProductTypeId = ProductType.ProfessionalTrial;
                var historyItem = _purchaseHistoryService.GetNewPurchaseHistoryBasedOnSubscription(subscriptionId);
                historyItem.ProductId = ProductType.ProfessionalTrial;
                historyItem.SubscriptionStatusId = (int)SubscriptionStatus.Trial;
                historyItem.SubscriptionStatus = SubscriptionStatus.Trial.ToString();
                this._purchaseHistoryService.Create(historyItem, true);
                _db.Subscriptions.UpdateAccount(subscription);
                subscription.Organisations.ToList().ForEach(
                    org => _db.Subscriptions.RunSubscriptionChangeScript(org.Id, 450, 350)
                    );
                _db.SaveChanges();
                _db.Organisations.ResetUserActiveOrganisationsCache(CurrentUser.UserName);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Strings.FailedToChangeAccountToProfessionalTrial, ex.Message));
            }
        }

        /// <summary>
        /// Delegates the update, then commits it with SaveChanges.
        /// </summary>
        public void UpdatePaymentRetryCountError(long subscriptionId, long paymentRetryCount, string lastPaymentError)
        {
            _organisationsService.UpdatePaymentRetryCountError(subscriptionId, paymentRetryCount, lastPaymentError);
            _db.SaveChanges();
        }

        public Subscription GetById(long id)
        {
            return _db.Subscriptions.GetById(id);
        }

        /// <summary>
        /// Clears the acceptance flag and saves through UpdateSubscription. It then records an
        /// approval entry with the current user's email and a UtcNow date, saves again, and returns
        /// true.
        /// </summary>
        public bool AcceptTAndCs(long subscriptionId, long organisationId)
        {
            var subscription = this.GetById(subscriptionId);
            subscription.OwnerRequiresTAndCAcceptance = false;
            UpdateSubscription(subscription);
            _db.Organisations.UpdateById(organisationId, o =>
            {
                o.OrganisationTermsAcceptances.Add(new OrganisationTermsAcceptance { IsApproved = true, ApprovedDate = DateTime.UtcNow, OwnerEmail = CurrentUser.UserEmail });
            });
            _db.SaveChanges();
            return true;
        }

        /// <summary>
        /// Changes the owner email on the subscription and sets OwnerRequiresTAndCAcceptance, so
        /// the terms must be accepted again. It also updates the contact's email, saves, resets the
        /// organisation caches, and notifies ChartMogul last.
        /// </summary>
        public bool ChangeOwnerEmail(long OrganisationId, long SubscriptionId, long ContactId, string Email)
        {
            bool result = false;
            _db.Subscriptions.UpdateById(SubscriptionId, s =>
            {
                s.OwnerEmail = Email;
                s.OwnerRequiresTAndCAcceptance = true;
            });

            // The contact is read before its email changes, and its UserName is used afterwards
            // for the cache reset.
            Contact staff = _db.Staff.GetById(OrganisationId, ContactId);

            _db.Contacts.Update(OrganisationId, ContactId, c =>
            {
                c.Email = Email;
            });

            _db.SaveChanges();

            // The owner is looked up after the save, and the cache is reset for both the owner's
            // and the contact's user names.
            _db.Organisations.ResetUserActiveOrganisationsCache(GetOwner(OrganisationId, SubscriptionId).UserName);
            _db.Organisations.ResetUserActiveOrganisationsCache(staff.UserName);

            _chartMogulService.UpdateSubscriptionEmail(SubscriptionId);

            return result;
        }

        public Staff GetOwner(long OrganisationId, long SubscriptionId)
        {
            return _db.Staff.GetSubscriptionOwner(OrganisationId, SubscriptionId);
        }

        /// <summary>
        /// Returns an empty string outside the grace period. Otherwise the message is built for the
        /// current user's timezone from the expiry and the grace days remaining.
        /// </summary>
        private string GetGracePeriodExpiryMessage(Subscription subscription)
        {
            string result = string.Empty;
            
            if (!subscription.InGracePeriod)
            {
                return result;
            }

            return WellKnownConfig.GracePeriodExpiryMessage(CurrentUser.TimezoneId, subscription.Expiry, subscription.ActiveGracePeriodDaysRemaining);
        }
    }
}
