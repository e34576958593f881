/*
 * Sends subscription billing history from the local database to ChartMogul through an injected
 * REST client, and provides admin routines that back-fill, wipe or reset the local link data.
 * Process checks a config switch and picks the remote data source by its configured name. It then
 * hands off to ProcessChartMogulEvents, which walks purchase-history rows grouped by subscription
 * and does one of three things for each: creates the remote customer when needed, builds invoices
 * through CreateInvoice and its trial and proration helpers, or cancels remote subscriptions.
 * Uploaded invoices come back with uuids that are written onto local payments and payment lines.
 * Each handled row is stamped with ChartMogulProcessedDateTime, and changes are persisted through
 * the shared unit of work, whose DbContext Context() also exposes for direct queries.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.ChartMogul;
using Bralario.Data.Concrete;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Newtonsoft.Json;
using Subscription = Bralario.Models.Subscription;
using Invoice = Bralario.Data.ChartMogul.Invoice;
using Transaction = Bralario.Data.ChartMogul.Transaction;

#endregion

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// Application service that keeps ChartMogul in step with local subscriptions, payments and
    /// purchase histories. Its public entry points are Process, the maintenance routines and
    /// UpdateSubscriptionEmail.
    /// </summary>
    public class ChartMogulService : IChartMogulService
    {
        /// <summary>
        /// Unit of work used both through its repositories and, via Context(), through its raw
        /// DbContext, so entities loaded either way are saved by the same _db.SaveChanges calls.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;
        private readonly IUserIdentityService _userIdentityService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IPurchaseHistoryService _purchaseHistoryService;
        private readonly ISubscriptionsService _subscriptionService;
        private readonly IChartMogulRestClient _chartMogulRestClient;
        private readonly IChartMogulRepository _chartMogulRepository;

        public ChartMogulService(IDatabaseUnitOfWork db, IUserIdentityService userIdentityService, IPurchaseHistoryService purchaseHistoryService, IDateTimeProvider dateTimeProvider, ISubscriptionsService subscriptionService, IChartMogulRestClient chartMogulRestClient, IChartMogulRepository chartMogulRepository)
        {
            this._db = db;
            this._purchaseHistoryService = purchaseHistoryService;
            this._userIdentityService = userIdentityService;
            this._dateTimeProvider = dateTimeProvider;
            this._subscriptionService = subscriptionService;
            _chartMogulRestClient = chartMogulRestClient;
            _chartMogulRepository = chartMogulRepository;
        }

        /// <summary>
        /// Casts the injected unit of work to the concrete DatabaseUnitOfWork. Any other
        /// IDatabaseUnitOfWork implementation makes this throw InvalidCastException at the first
        /// call.
        /// </summary>
        private IPracticeDbContext Context() //old admin pattern, don't use anymore!
        {
            return ((DatabaseUnitOfWork)this._db).DbContext;
        }

        /// <summary>
        /// Back-fills a Started purchase-history row for subscriptions created inside a fixed
        /// window, handling two product groups in two passes. Outside the live environment, the
        /// second pass also links existing history rows to their payments.
        /// </summary>
        public void CleanLegacyRecords()
        {
            // Subscriptions qualify when CreatedDate is after earliestDate and on or before
            // startDate, so the window is open at the start and closed at the end.
            DateTime startDate = new DateTime(2017, 10, 15);
            DateTime earliestDate = new DateTime(2016, 12, 1);

            //professional payment lines
            Context().Subscriptions
                .Where(s => (s.ProductTypeId == (long) WellKnownConstants.Products.ProfessionalNew || s.ProductTypeId == (long) WellKnownConstants.Products.ProfessionalOld) && s.CreatedDate > earliestDate && s.CreatedDate <= startDate)
                .ToList()
                .ForEach(delegate (Subscription sub)
                {
                    // A subscription that already has a Started row is skipped, so running this
                    // routine twice creates no duplicate Started rows.
                    if (!Context().PurchaseHistory.Any(ph => ph.SubscriptionId == sub.Id && ph.SubscriptionStatusId == (int)WellKnownConstants.SubscriptionStatus.Started))
                    {
                        try
                        {
                            // The new row copies the plan size from the subscription and uses the
                            // subscription's creation time as its effective date. A missing
                            // PriceLineId becomes 0 through GetValueOrDefault.
                            PurchaseHistory startedPh = new PurchaseHistory()
                            {
                                SubscriptionId = sub.Id,
                                ProductId = sub.ProductTypeId,
                                Staff = sub.Staff,
                                StorageSpace = sub.StorageSpaceGB,
                                PurchasedStorageGB = sub.PurchasedStorageGB,
                                FreeStorageGB = sub.FreeStorageGB,
                                EffectiveDate = sub.CreatedDate,
                                PriceLineId = sub.PriceLineId.GetValueOrDefault(),
                                BillingCurrencyId = sub.BillingCurrencyId,
                                IsActive = false,
                                SubscriptionStatusId = (int)WellKnownConstants.SubscriptionStatus.Started,
                                SubscriptionStatus = WellKnownConstants.SubscriptionStatus.Started.ToString(),
                                ProductName = _db.Products.GetByProductId(sub.ProductTypeId).ProductName
                            };

                            _db.PurchaseHistory.Create(startedPh);

                            startedPh.IsActive = false;
                            // Saving per subscription means rows created before a later failure
                            // stay in the database; the empty catch below only drops the
                            // subscription that failed.
                            _db.SaveChanges();
                        }
                        catch (Exception)
                        {
                        }
                    }
                });

            //unlimited payments lines
            Context().Subscriptions
                .Where(s => (s.ProductTypeId == (long)WellKnownConstants.Products.ProfessionalUnlimited || s.ProductTypeId == (long)WellKnownConstants.Products.WorldwideWollongong) && s.CreatedDate > earliestDate && s.CreatedDate <= startDate)
               .ToList()
               .ForEach(delegate (Subscription sub)
               {
                   // The whole pass for one subscription sits in this try, so any exception
                   // abandons only that subscription and the loop moves on to the next.
                   try
                   {
                       //check we don't already have one
                       List<PurchaseHistory> histories = Context().PurchaseHistory.Where(ph => ph.SubscriptionId == sub.Id).ToList();
                       // The histories snapshot is loaded before the Started row below is created,
                       // so the payment matching further down sees only rows that existed before
                       // this call.
                       if (!histories.Where(ph => ph.SubscriptionId == sub.Id && ph.SubscriptionStatusId == (int)WellKnownConstants.SubscriptionStatus.Started).Any())
                       {
                           // The same field mapping as in the first pass. Here IsActive is not set
                           // in the initializer; it is set after Create.
                           PurchaseHistory startedPh = new PurchaseHistory()
                           {
                               SubscriptionId = sub.Id,
                               ProductId = sub.ProductTypeId,
                               Staff = sub.Staff,
                               StorageSpace = sub.StorageSpaceGB,
                               PurchasedStorageGB = sub.PurchasedStorageGB,
                               FreeStorageGB = sub.FreeStorageGB,
                               EffectiveDate = sub.CreatedDate,
                               PriceLineId = sub.PriceLineId.GetValueOrDefault(),
                               BillingCurrencyId = sub.BillingCurrencyId,
                               SubscriptionStatusId = (int)WellKnownConstants.SubscriptionStatus.Started,
                               SubscriptionStatus = WellKnownConstants.SubscriptionStatus.Started.ToString(),
                               ProductName = _db.Products.GetByProductId(sub.ProductTypeId).ProductName
                           };
                           _db.PurchaseHistory.Create(startedPh);
                           startedPh.IsActive = false;
                           _db.SaveChanges();
                       }

                       // Payment linking runs whenever the SynergyEnvironment setting is not
                       // exactly "live", which includes a missing setting, because null compares
                       // unequal to "live".
                       if (ConfigurationManager.AppSettings["SynergyEnvironment"] != "live")
                       {
                           // Only payments not flagged SubscriptionModified are considered, and a
                           // payment is skipped when any snapshot row already points at it.
                           sub.SubscriptionPayments
                               .Where(sp => !sp.SubscriptionModified)
                               .ToList()
                               .ForEach(delegate (SubscriptionPayment sp)
                               {
                                   if (!histories.Where(h => h.SubscriptionPaymentId == sp.Id).Any())
                                   {
                                       int psId = 0;
                                       string subStatus = "";
                                       // The status comes from the snapshot, which is never
                                       // refreshed inside this loop. With no Active row present
                                       // and two unlinked payments, both payments are given
                                       // Active, not Active followed by Modified.
                                       if (!histories.Any(h => h.SubscriptionId == sub.Id && h.SubscriptionStatusId == (int)WellKnownConstants.SubscriptionStatus.Active))
                                       {
                                           psId = (int)WellKnownConstants.SubscriptionStatus.Active;
                                           subStatus = WellKnownConstants.SubscriptionStatus.Active.ToString();
                                       }
                                       else
                                       {
                                           psId = (int)WellKnownConstants.SubscriptionStatus.Modified;
                                           subStatus = WellKnownConstants.SubscriptionStatus.Modified.ToString();
                                       }

                                       // A payment is attached to the first row with the same
                                       // calendar day, staff count and storage. If no row matches,
                                       // the payment stays unlinked and nothing new is created for
                                       // it.
                                       PurchaseHistory ph = histories.FirstOrDefault(h => h.EffectiveDate.Date == sp.CreatedDate.Date && h.Staff == sp.Staff && h.StorageSpace == sp.Storage);
                                       if (ph != null)
                                       {
                                           ph.SubscriptionPaymentId = sp.Id;
                                           ph.SubscriptionStatusId = psId;
                                           ph.SubscriptionStatus = subStatus;
                                       }
                                   }
                               });
                       }
                       // Persists the status and payment-id edits made on tracked history entities
                       // loaded through Context().
                       _db.SaveChanges();
                   }
                   catch (Exception)
                   {
                   }
               });
        }

        //process changes to subscription plans
        //run after billing is complete and uploaded
        public void Process()
        {
            TraceLogger.LogTrace("ChartMogulService.Process started");
            // Boolean.Parse accepts "true" or "false" in any letter case. A missing setting throws
            // ArgumentNullException and any other value throws FormatException, so Process stops
            // before any work is done.
            if (!Boolean.Parse(ConfigurationManager.AppSettings["ChartMogulEnabled"]))
            {
                return;
            }
            // One UTC instant is taken for the whole run. It is used as the stamp on every row
            // handled and as the stored last-run time, so all rows from one run share the same
            // value.
            DateTime processDateTime = DateTime.Now.ToUniversalTime();
            TraceLogger.LogTrace(string.Format("ChartMogulService.Process processDateTime: {0}", processDateTime.ToUniversalTime().ToISODateTime()));

            // The data source is matched by exact name. If none matches, ds is null; AddCustomer
            // then fails when it reads ds.Uuid, catches the error, and the affected subscriptions
            // are skipped because no customer uuid is obtained.
            var ds = _chartMogulRestClient.GetDataSources().Where(source => source.Name == ConfigurationManager.AppSettings["ChartMogulDataSourceName"]).FirstOrDefault();

            ProcessChartMogulEvents(_chartMogulRestClient, ds, processDateTime);

            // The last-run timestamp is written only after ProcessChartMogulEvents returns, so an
            // exception escaping it leaves the previous timestamp in place.
            _db.Organisations.GetBySlug("gartanor").ChartMogulLastRunTimeStamp = processDateTime;
            _db.SaveChanges();
            TraceLogger.LogTrace("ChartMogulService.Process finished");
        }

        /// <summary>
        /// Builds and uploads remote events per subscription. Rows that produce invoices are
        /// stamped after a successful upload; modification, cancellation and legacy rows are
        /// stamped immediately.
        /// </summary>
        private void ProcessChartMogulEvents(IChartMogulRestClient client, DataSource ds, DateTime processDateTime)
        {
            TraceLogger.LogTrace("ChartMogulService.ProcessChartMogulEvents start");

            // Subscriptions on the ignore list are excluded from the query; which rows count as
            // pending is decided inside GetForChartMogul.
            List<long> subscriptionIdIgnoreList = _subscriptionService.GetSubscriptionIdIgnoreList();

            var purchaseHistories = _db.PurchaseHistory.GetForChartMogul(subscriptionIdIgnoreList).ToList();
            TraceLogger.LogTrace(string.Format("ChartMogulService.ProcessChartMogulEvents purchaseHistories count: {0}", purchaseHistories.Count()));
            // Distinct keeps the order in which subscriptions first appear among the loaded
            // histories, so subscriptions are processed in that order.
            List<long> subscriptionIds = purchaseHistories.Select(ph => ph.SubscriptionId).Distinct().ToList();

            TraceLogger.LogTrace(string.Format("ChartMogulService.ProcessChartMogulEvents subscriptionIds count: {0}", subscriptionIds.Count()));
            TraceLogger.LogTrace(string.Format("ChartMogulService.ProcessChartMogulEvents subscriptionIds {0}", subscriptionIds.ToCVSList()));

            // Maps each remote plan's ExternalId, parsed as an int, to its Uuid. A non-numeric
            // ExternalId throws FormatException and a repeated one makes Add throw, ending the run
            // before any subscription is handled.
            var plans = new Dictionary<int, string>();

            _db.BillingCurrencies.GetAll();

            client.GetPlans().Plans.ForEach(delegate (Plan plan)
            {
                plans.Add(Int32.Parse(plan.ExternalId), plan.Uuid);
            });

            // Each subscription gets its own invoice collection and customer uuid, so work for one
            // subscription never lands in another's upload.
            subscriptionIds.ForEach(delegate (long subId)
            {
                string custUuid="";
                // Filters the preloaded list in memory; no further history query is made per
                // subscription.
                List<PurchaseHistory> phList = purchaseHistories.Where(ph => ph.SubscriptionId == subId).ToList();
                InvoiceCollection invoiceCollection = new InvoiceCollection();

                var subscription = _db.Subscriptions.GetById(subId);

                // A migrating subscription is skipped as a whole, and its history rows are left
                // unstamped by this run.
                if (subscription.IsMigrating)
                {
                    //skip sub records marked as migrated, they are already in chart mogul
                    return;
                }

                // Holds the invoice most recently built for a history row; the upload step below
                // reuses the variable to hold the returned invoice matched to each payment.
                Invoice newInvoice = null;
                phList.ForEach(
                    delegate (PurchaseHistory ph)
                    {
                        // The customer uuid is resolved per history row. A successful AddCustomer
                        // writes the uuid onto the subscription, so later rows take the else
                        // branch. After a failed creation, each following row tries to create the
                        // customer again.
                        if (String.IsNullOrEmpty(subscription.ChartmogulCustomerUuid))
                        {
                            Customer cust = AddCustomer(client, ds, subscription, processDateTime);
                            custUuid = cust.Uuid;
                        }
                        else
                        {
                            custUuid = subscription.ChartmogulCustomerUuid;
                        }

                        // With no customer uuid, the row is skipped and left unstamped, so it is
                        // picked up again on a later run.
                        if (!String.IsNullOrEmpty(custUuid))
                        {
                            // A legacy row is one with no status text, status id 0 and a non-trial
                            // subscription. Rows with status id 0 that fail this test, such as
                            // rows on trial subscriptions, fall through to case 0 of the switch
                            // instead.
                            if (String.IsNullOrEmpty(ph.SubscriptionStatus) && ph.SubscriptionStatusId == 0 && !ph.Subscription.IsTrial)
                            {
                                //this is a legacy purchase history record
                                //we have to generate the invoice
                                if (!_db.SubscriptionPayments.HasAnyRealPayments(subId))
                                {
                                    // Every legacy row of a subscription without real payments is
                                    // stamped, but the Invoices.Count check means at most one
                                    // trial invoice is built per subscription. Legacy rows on
                                    // subscriptions that do have real payments are neither stamped
                                    // nor invoiced.
                                    ph.ChartMogulProcessedDateTime = processDateTime;
                                    if (invoiceCollection.Invoices.Count == 0)
                                    {
                                        // Passing an empty status routes CreateInvoice to
                                        // CreateFakeInvoiceForTrial.
                                        newInvoice = CreateInvoice(client, ds, ph, processDateTime, custUuid, plans, String.Empty);
                                        invoiceCollection.Invoices.Add(newInvoice);
                                    }
                                }
                            }
                            else
                            {
                                switch (ph.SubscriptionStatusId)
                                {
                                    // Modified rows are only stamped and saved here; no invoice is
                                    // built for them in this switch.
                                    case (int)WellKnownConstants.SubscriptionStatus.Modified:
                                        ph.ChartMogulProcessedDateTime = processDateTime;
                                        _db.SaveChanges();
                                        break;
                                    // Expired rows are not stamped here. They are stamped during
                                    // the upload step, once the returned invoice is matched to the
                                    // payment the row links to. The invoice is added even when it
                                    // has no items.
                                    case (int)WellKnownConstants.SubscriptionStatus.Expired:
                                        newInvoice = CreateInvoice(client, ds, ph, processDateTime, custUuid, plans, WellKnownConstants.SubscriptionStatus.Expired.ToString());
                                        invoiceCollection.Invoices.Add(newInvoice);
                                        break;
                                    // Enum ToString gives the member name, for example "Renewed".
                                    // CreateInvoice compares against "STARTED" and "MODIFIED", so
                                    // renewed, expired and active invoices all use its final
                                    // line-building branch.
                                    case (int)WellKnownConstants.SubscriptionStatus.Renewed:
                                        newInvoice = CreateInvoice(client, ds, ph, processDateTime, custUuid, plans, WellKnownConstants.SubscriptionStatus.Renewed.ToString());
                                        // A renewal with no positive-amount payment lines produces
                                        // no items and is not uploaded, and the row stays
                                        // unstamped.
                                        if (newInvoice.Items.Any())
                                        {
                                            invoiceCollection.Invoices.Add(newInvoice);
                                        }
                                        break;
                                    case (int)WellKnownConstants.SubscriptionStatus.Active:
                                        // An Active row gets an invoice only when it points at a
                                        // payment with a positive id and the payment navigation is
                                        // loaded; otherwise the row is left unstamped.
                                        if (ph.SubscriptionStatusId == (int)WellKnownConstants.SubscriptionStatus.Started || ph.SubscriptionPaymentId == null || ph.SubscriptionPaymentId <= 0 || ph.SubscriptionPayment == null)
                                        {
                                            //don't add invoice for a started event, this was added for trials that start off on paid plan which are now considered modification by chartmogul (need to be upgrade to paid event?)
                                            break;
                                        }
                                        else
                                        {
                                            newInvoice = CreateInvoice(client, ds, ph, processDateTime, custUuid, plans, WellKnownConstants.SubscriptionStatus.Active.ToString());
                                            invoiceCollection.Invoices.Add(newInvoice);
                                        }
                                        break;
                                    case (int)WellKnownConstants.SubscriptionStatus.Started:
                                        break;
                                    // Cancels all remote subscriptions of the customer at the
                                    // row's effective date, then stamps and saves the row at once.
                                    case 0:
                                        //legacy huge table
                                        CancelSubscription(client, ds, ph, ph.EffectiveDate, custUuid);
                                        ph.ChartMogulProcessedDateTime = processDateTime;
                                        _db.SaveChanges();
                                        break;
                                    // These three statuses all cancel the customer's remote
                                    // subscriptions at the row's effective date.
                                    // CancelSubscription cancels every remote subscription the
                                    // customer has, not only one tied to this row.
                                    case (int)WellKnownConstants.SubscriptionStatus.Cancelled:
                                    case (int)WellKnownConstants.SubscriptionStatus.Downgraded:
                                    case (int)WellKnownConstants.SubscriptionStatus.Upgraded:
                                        //cancel previous subscription
                                        CancelSubscription(client, ds, ph, ph.EffectiveDate, custUuid);
                                        ph.ChartMogulProcessedDateTime = processDateTime;
                                        _db.SaveChanges();
                                        break;
                                    // Statuses not listed above, such as Started, are left
                                    // unstamped.
                                    default:
                                        break;
                                }
                            }
                        }
                    });

                // Upload happens once per subscription with every invoice collected from its rows.
                // A null result from AddInvoice leaves the invoice-based rows unstamped for the
                // next run.
                if (!String.IsNullOrEmpty(custUuid) && invoiceCollection.Invoices.Any())
                {
                    invoiceCollection = client.AddInvoice(invoiceCollection, custUuid);

                    if (invoiceCollection != null)
                    {
                        // Returned invoices are matched to local payments where the invoice
                        // ExternalId equals the payment's InvoiceNumber. Each match gets the
                        // remote uuid and the run timestamp, and its linked history rows are
                        // stamped.
                        subscription.SubscriptionPayments.ToList().ForEach(
                                delegate (SubscriptionPayment payment)
                                {
                                    newInvoice = invoiceCollection.Invoices.Where(inv => inv.ExternalId == payment.InvoiceNumber).FirstOrDefault();
                                    if (newInvoice != null)
                                    {
                                        payment.ChartmogulInvoiceUuid = newInvoice.Uuid;
                                        payment.ChartMogulTimeStamp = processDateTime;

                                        // Only rows loaded for this run are stamped here, taken
                                        // from the in-memory list, not rows re-read from the
                                        // database.
                                        var histories = purchaseHistories.Where(p => p.SubscriptionPaymentId == payment.Id).ToList();
                                        histories.ForEach(ph => ph.ChartMogulProcessedDateTime = processDateTime);

                                        newInvoice.Items.ForEach(
                                            item =>
                                            {
                                                // Items built from a payment line carry that line's
                                                // id as ExternalId. The prorated product-change
                                                // items have no ExternalId and are skipped here, so
                                                // no line uuid is recorded for them.
                                                if (item.ExternalId != null)
                                                {
                                                    var paymentLine = payment.SubscriptionPaymentLines.Where(line => line.Id.ToString() == item.ExternalId).FirstOrDefault();
                                                    paymentLine.ChartmogulInvoiceLineUuid = item.Uuid;
                                                }
                                            });
                                    }
                                });

                        // One save per subscription commits the payment uuids, the line uuids and
                        // the history stamps together.
                        _db.SaveChanges();
                    }
                }
            });

            TraceLogger.LogTrace("ChartMogulService.ProcessChartMogulEvents end");
        }

        //create invoice
        private Invoice CreateInvoice(IChartMogulRestClient client, DataSource ds, PurchaseHistory purchaseHistory, DateTime processDateTime, string custUuid, Dictionary<int, string> plans, string subscriptionStatus)
        {
            // Starting from an empty invoice lets the catch block log whatever was built so far.
            // On any exception the method returns that partial or empty invoice instead of
            // throwing.
            Invoice newInvoice = new Invoice();
            try
            {
                // Currencies are loaded on every call, so each invoice costs one extra repository
                // read.
                List<BillingCurrency> billingCurrencies = _db.BillingCurrencies.GetAll();
                Subscription subscription = purchaseHistory.Subscription;

                // Resolves the remote plan for the subscription's product. Unmapped products give
                // an empty uuid, and a mapped key absent from plans throws KeyNotFoundException
                // into the catch.
                string chartMogulPlanUuid = GetChartMogulPlainUuid(plans, subscription.ProductTypeId);

                SubscriptionPayment payment = purchaseHistory.SubscriptionPayment;

                //handle free trial with credit card...
                DateTime transactionDate = subscription.CreatedDate;
                // The transaction date falls back from the payment date to the payment's creation
                // date, and to the subscription's creation date when the row has no payment.
                if (payment != null)
                {
                    transactionDate = payment.PaymentDate ?? payment.CreatedDate;
                }
                // An empty status only comes from the legacy-row path and produces the placeholder
                // trial invoice.
                if (String.IsNullOrEmpty(subscriptionStatus))
                {
                    //handle free trial with credit card
                    return CreateFakeInvoiceForTrial(custUuid, chartMogulPlanUuid, plans, billingCurrencies, subscription, transactionDate);
                }
                else
                {
                    //real invoice
                    decimal lineTax;
                    int lineTaxInCents;
                    decimal lineAmountIncTax;
                    int lineAmountIncTaxInCents;

                    // This branch needs a payment. When the row has none, reading payment throws,
                    // the catch logs the error and the empty invoice is returned. The invoice Uuid
                    // is set to the customer uuid, and the currency is looked up from the
                    // payment's BillingCurrencyId.
                    newInvoice = new Invoice()
                    {
                        Uuid = custUuid,
                        ExternalId = payment.InvoiceNumber,
                        Date = transactionDate.ToUniversalTime().ToISODateTime(),
                        Currency = billingCurrencies.Where(currency => currency.Id == payment.BillingCurrencyId).FirstOrDefault().Currency,
                        DueDate = payment.DueDate.ToISODateTime()
                    };

                    // The tax and amount variables are declared outside the per-line lambdas, so
                    // each line overwrites them. After the loops they hold the values of the last
                    // line that set them.
                    newInvoice.Items = new List<LineItem>();
                    lineTax = 0;
                    lineTaxInCents = 0;
                    lineAmountIncTax = 0;
                    lineAmountIncTaxInCents = 0;

                    // Compared case-sensitively against the upper-case string, so the status
                    // argument must be spelled exactly "STARTED" to take this branch.
                    if (subscriptionStatus == "STARTED")
                    {
                        // One subscription item is built per payment line with a positive amount;
                        // zero or negative lines are left out of the invoice.
                        payment.SubscriptionPaymentLines.Where(paymentLine => paymentLine.Amount > 0).ToList().ForEach(
                            delegate (SubscriptionPaymentLine paymentLine)
                            {
                                // Tax is the line amount times TaxPercentage / 100, and cents come
                                // from an int cast that truncates. For example, Amount 49.99 at
                                // 20% gives tax 9.998, which becomes 999 cents; the total
                                // including tax is 59.988, which becomes 5998 cents.
                                lineTax = paymentLine.Amount * (payment.TaxPercentage / 100);
                                lineTaxInCents = (int)(lineTax * 100);

                                lineAmountIncTax = (paymentLine.Amount + lineTax);
                                lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                // The item ends at the subscription expiry when the transaction is
                                // not after it. Otherwise it ends one day after the transaction,
                                // so the end always comes after the start.
                                DateTime adjustedExpiryDate = transactionDate;

                                // Appending "::" and the unit description makes each unit type a
                                // separate remote subscription. Staff lines use the product's plan
                                // and every other line uses the plan whose ExternalId is 600.
                                LineItem item = new LineItem()
                                {
                                    Type = "subscription",
                                    SubscriptionId = subscription.Id.ToString() + "::" + paymentLine.UnitDescription,
                                    PlanUuid = paymentLine.UnitDescription == "Staff" ? chartMogulPlanUuid : plans[600],
                                    SubscriptionStart = transactionDate.ToUniversalTime().ToISODateTime(),
                                    SubscriptionEnd = adjustedExpiryDate <= subscription.Expiry ? subscription.Expiry.ToUniversalTime().ToISODateTime() : adjustedExpiryDate.AddDays(1).ToUniversalTime().ToISODateTime(),
                                    Amount = lineAmountIncTaxInCents,
                                    Description = paymentLine.UnitDescription,
                                    Quantity = (int)paymentLine.Units,
                                    TaxAmount = lineTaxInCents,
                                    ExternalId = paymentLine.Id.ToString()
                                };
                                newInvoice.Items.Add(item);
                            });

                        //add a payment for this subscription
                        if (payment.IsPaid)
                        {
                            // A payment transaction is attached only for paid payments, and its
                            // result is "failed" whenever PaymentError has text.
                            newInvoice.Transactions = new List<Transaction>()
                            {
                                new Transaction()
                                {
                                    Date = transactionDate.ToUniversalTime().ToISODateTime(),
                                    Type = "payment",
                                    Result = String.IsNullOrEmpty(payment.PaymentError) ? "successful" : "failed",
                                    ExternalId = payment.PaymentId
                                }
                            };
                        }
                    }
                    else if (subscriptionStatus == "MODIFIED") //modified
                    {
                        //populate prorated credit line items/proration
                        //get previous purchase history
                        //since there doesn't appear to be a better way to get previous purchase id..
                        var histories = _db.PurchaseHistory.GetAllBySubscriptionId(purchaseHistory.Subscription.Id).OrderBy(ph => ph.CreatedDate).ToList();
                        // The previous history is the row created just before this one among all
                        // rows of the subscription. IndexOf must find this same row. If it is the
                        // first row or not found, the lookup below throws out of range, the error
                        // is caught and logged, and a partial invoice is returned.
                        int indexOfMe = histories.IndexOf(purchaseHistory);
                        PurchaseHistory previousPurchaseHistory = histories[indexOfMe - 1];
                        long previousProductId = previousPurchaseHistory.ProductId;

                        // Only lines with a positive amount and a non-zero monthly change take
                        // part. The three branches below treat a product change, a staff count
                        // change and a storage change.
                        payment.SubscriptionPaymentLines.Where(paymentLine => paymentLine.Amount > 0 && paymentLine.AmountChangeMonthly != 0).ToList().ForEach(
                            delegate (SubscriptionPaymentLine paymentLine)
                            {
                                //generating a proration for credits
                                if (paymentLine.UnitDescription == "Staff" && purchaseHistory.ProductId != previousProductId)
                                {
                                    //there is a new product in town, create two line items, 1 for old product, 1 for new product
                                    newInvoice.Uuid = null;

                                    // Without a planned trial expiry, or when the change happens
                                    // before it, the line is billed in full for the new plan.
                                    // After the trial, it is split into a prorated charge for the
                                    // new plan and a negative prorated credit for the old one.
                                    if (subscription.PlannedTrialExpiry == null || transactionDate < subscription.PlannedTrialExpiry.Value)
                                    {
                                        //normal line items - product was just converted from trial to paid product, or upgrade during trial
                                        lineTax = paymentLine.Amount * (payment.TaxPercentage / 100);
                                        lineTaxInCents = (int)(lineTax * 100);

                                        lineAmountIncTax = (paymentLine.Amount + lineTax);
                                        lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                        //non-prorated item - plan was upgraded after trial, new credit card added because old one expired??!!!
                                        LineItem item = new LineItem()
                                        {
                                            Type = "subscription",
                                            SubscriptionId = subscription.Id + "::" + paymentLine.UnitDescription,
                                            PlanUuid = chartMogulPlanUuid,
                                            SubscriptionStart = transactionDate.ToUniversalTime().ToISODateTime(),
                                            SubscriptionEnd = transactionDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? transactionDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                            Amount = lineAmountIncTaxInCents,
                                            Description = paymentLine.UnitDescription,
                                            Quantity = (int)paymentLine.Units,
                                            TaxAmount = lineTaxInCents,
                                            ExternalId = paymentLine.Id.ToString()
                                        };
                                        newInvoice.Items.Add(item);
                                    }
                                    else
                                    {
                                        //calculate - prorated line items
                                        DateTime proratedModifiedDate = transactionDate;
                                        // The zero initial values are replaced by the out
                                        // parameters of the call below.
                                        decimal newAmount = 0.0m;
                                        decimal oldAmount = 0.0m;
                                        long quantity = 0;
                                        CalculateChartMogulProrataAmountForProductChange(paymentLine, proratedModifiedDate, client, out oldAmount, out newAmount);
                                        // Both prorated items use the payment's staff count as
                                        // quantity, not the line's Units.
                                        quantity = payment.Staff;

                                        /*prorated charge for new product */
                                        lineTax = newAmount * (payment.TaxPercentage / 100);
                                        lineTaxInCents = (int)(lineTax * 100);

                                        lineAmountIncTax = (newAmount + lineTax);
                                        lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                        LineItem item = new LineItem()
                                        {
                                            Type = "subscription",
                                            SubscriptionId = subscription.Id + "::" + paymentLine.UnitDescription,
                                            PlanUuid = chartMogulPlanUuid,
                                            SubscriptionStart = proratedModifiedDate.ToUniversalTime().ToISODateTime(),
                                            SubscriptionEnd = proratedModifiedDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? proratedModifiedDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                            Amount = lineAmountIncTaxInCents,
                                            Description = paymentLine.UnitDescription,
                                            Quantity = (int)quantity,
                                            TaxAmount = lineTaxInCents,
                                            ProRated = true
                                        };
                                        // These prorated items carry no ExternalId, so the upload
                                        // step cannot link them back to a payment line.
                                        newInvoice.Items.Add(item);

                                        /*prorated charge for old Product */
                                        string oldPlanUuid = "";

                                        // oldAmount is negative, so the tax and totals for the
                                        // old-plan item come out negative as well, turning the
                                        // item into a credit.
                                        lineTax = oldAmount * (payment.TaxPercentage / 100);
                                        lineTaxInCents = (int)(lineTax * 100);

                                        lineAmountIncTax = (oldAmount + lineTax);
                                        lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                        // The old plan is chosen from the product on the previous
                                        // history's payment, which needs that payment navigation
                                        // to be present.
                                        oldPlanUuid = GetChartMogulPlainUuid(plans, previousPurchaseHistory.SubscriptionPayment.ProductId);

                                        LineItem item2 = new LineItem()
                                        {
                                            Type = "subscription",
                                            SubscriptionId = subscription.Id + "::" + paymentLine.UnitDescription,
                                            PlanUuid = oldPlanUuid,
                                            SubscriptionStart = proratedModifiedDate.ToUniversalTime().ToISODateTime(),
                                            SubscriptionEnd = proratedModifiedDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? proratedModifiedDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                            Amount = lineAmountIncTaxInCents,
                                            Description = paymentLine.UnitDescription,
                                            Quantity = (int)quantity,
                                            TaxAmount = lineTaxInCents,
                                            ProRated = true
                                        };
                                        newInvoice.Items.Add(item2);
                                    }
                                }
                                else if (paymentLine.UnitDescription == "Staff" && previousPurchaseHistory.Staff != purchaseHistory.Staff)
                                {
                                    //user amounts changed
                                    DateTime adjustedExpiryDate = transactionDate;
                                    decimal newAmount = 0.0m;
                                    long quantity = 0;
                                    // The quantity is the unit change cast to long, not the new
                                    // total number of units.
                                    quantity = (long)paymentLine.UnitChange;
                                    newAmount = CalculateChartMogulProrataAmountForUnitChange(previousPurchaseHistory, paymentLine, adjustedExpiryDate, "Staff", client);

                                    // Same tax and cents rule as the other branches, applied to
                                    // the prorated change amount.
                                    lineTax = newAmount * (payment.TaxPercentage / 100);
                                    lineTaxInCents = (int)(lineTax * 100);

                                    lineAmountIncTax = (newAmount + lineTax);
                                    lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                    LineItem item = new LineItem()
                                    {
                                        Type = "subscription",
                                        SubscriptionId = subscription.Id + "::" + paymentLine.UnitDescription,
                                        PlanUuid = chartMogulPlanUuid,
                                        SubscriptionStart = adjustedExpiryDate.ToUniversalTime().ToISODateTime(),
                                        SubscriptionEnd = adjustedExpiryDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? adjustedExpiryDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                        Amount = lineAmountIncTaxInCents,
                                        Description = paymentLine.UnitDescription,
                                        Quantity = (int)quantity,
                                        TaxAmount = lineTaxInCents,
                                        ExternalId = paymentLine.Id.ToString(),
                                        ProRated = true
                                    };
                                    newInvoice.Items.Add(item);
                                }
                                else if (paymentLine.UnitDescription == "Storage GB" && previousPurchaseHistory.PurchasedStorageGB != purchaseHistory.PurchasedStorageGB)
                                {
                                    //amount of storage changed
                                    DateTime adjustedExpiryDate = transactionDate;
                                    decimal newAmount = 0.0m;
                                    long quantity = 0;
                                    quantity = (long)paymentLine.UnitChange;
                                    newAmount = CalculateChartMogulProrataAmountForUnitChange(previousPurchaseHistory, paymentLine, adjustedExpiryDate, "Storage GB", client);

                                    lineTax = newAmount * (payment.TaxPercentage / 100);
                                    lineTaxInCents = (int)(lineTax * 100);

                                    lineAmountIncTax = (newAmount + lineTax);
                                    lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                    LineItem item = new LineItem()
                                    {
                                        Type = "subscription",
                                        SubscriptionId = subscription.Id + "::" + paymentLine.UnitDescription,
                                        PlanUuid = plans[600],
                                        SubscriptionStart = adjustedExpiryDate.ToUniversalTime().ToISODateTime(),
                                        SubscriptionEnd = adjustedExpiryDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? adjustedExpiryDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                        Amount = lineAmountIncTaxInCents,
                                        Description = paymentLine.UnitDescription,
                                        Quantity = (int)quantity,
                                        TaxAmount = lineTaxInCents,
                                        ExternalId = paymentLine.Id.ToString(),
                                        ProRated = previousPurchaseHistory.PurchasedStorageGB > 0
                                    };
                                    // ProRated is true only when storage had already been bought
                                    // before this change.
                                    newInvoice.Items.Add(item);
                                }

                                // lineAmountIncTax still holds the value from the last line that
                                // set it, even if the current line matched no branch. Each
                                // qualifying line replaces the whole transaction list, so the
                                // invoice ends up with at most one payment transaction.
                                if (payment.IsPaid && lineAmountIncTax > 0)
                                {
                                    newInvoice.Transactions = new List<Transaction>()
                                            {
                                                new Transaction()
                                                {
                                                    Date = transactionDate.ToUniversalTime().ToISODateTime(),
                                                    Type = "payment",
                                                    Result = String.IsNullOrEmpty(payment.PaymentError) ? "successful" : "failed",
                                                    ExternalId = payment.PaymentId
                                                }
                                            };
                                }
                            });
                    }
                    else //renewed or expired
                    {
                        // Also reached for "Active", "Expired" and "Renewed", since only the exact
                        // strings "STARTED" and "MODIFIED" pick the other branches. One item is
                        // built per positive-amount line.
                        payment.SubscriptionPaymentLines.Where(paymentLine => paymentLine.Amount > 0).ToList().ForEach(
                            delegate (SubscriptionPaymentLine paymentLine)
                            {
                                lineTax = paymentLine.Amount * (payment.TaxPercentage / 100);
                                lineTaxInCents = (int)(lineTax * 100);

                                lineAmountIncTax = (paymentLine.Amount + lineTax);
                                lineAmountIncTaxInCents = (int)(lineAmountIncTax * 100);

                                // Unlike the STARTED branch, the end date here comes from the
                                // payment's SubscriptionExpiryDate rather than from the
                                // subscription's Expiry.
                                LineItem item = new LineItem()
                                {
                                    Type = "subscription",
                                    SubscriptionId = subscription.Id.ToString() + "::" + paymentLine.UnitDescription,
                                    PlanUuid = paymentLine.UnitDescription == "Staff" ? chartMogulPlanUuid : plans[600],
                                    SubscriptionStart = transactionDate.ToUniversalTime().ToISODateTime(),
                                    SubscriptionEnd = transactionDate > paymentLine.SubscriptionPayment.SubscriptionExpiryDate ? transactionDate.AddDays(1).ToUniversalTime().ToISODateTime() : paymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime().ToISODateTime(),
                                    Amount = lineAmountIncTaxInCents,
                                    Description = paymentLine.UnitDescription,
                                    Quantity = (int)paymentLine.Units,
                                    TaxAmount = lineTaxInCents,
                                    ExternalId = paymentLine.Id.ToString()
                                };
                                newInvoice.Items.Add(item);
                            });

                        //add a payment for this subscription
                        if (payment.IsPaid)
                        {
                            newInvoice.Transactions = new List<Transaction>()
                            {
                                new Transaction()
                                {
                                    Date = transactionDate.ToUniversalTime().ToISODateTime(),
                                    Type = "payment",
                                    Result = String.IsNullOrEmpty(payment.PaymentError) ? "successful" : "failed",
                                    ExternalId = payment.PaymentId
                                }
                            };
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Serializes the invoice as it stood when the exception was thrown, so the log
                // shows how far construction got.
                string jsonString = JsonConvert.SerializeObject(newInvoice);
                StringBuilder exceptionInformation = new StringBuilder();
                exceptionInformation.AppendLine("ChartMogulService error")
                    .AppendLine(MethodBase.GetCurrentMethod().Name)
                    .AppendLine(exception.Message);
                exceptionInformation.AppendLine("Invoice: ").AppendLine(jsonString);
                TraceLogger.LogTrace(exceptionInformation.ToString());
                TraceLogger.LogException(exception);
            }
            return newInvoice;
        }

        /// <summary>
        /// Maps product types in pairs to plan keys 300, 400 and 500 of the plans dictionary.
        /// Unlisted products return an empty string, and a key missing from plans throws
        /// KeyNotFoundException.
        /// </summary>
        private string GetChartMogulPlainUuid(Dictionary<int, string> plans, long productTypeId)
        {
            switch (productTypeId)
            {
                case (int)WellKnownConstants.Products.HandyHelper:
                case (int)WellKnownConstants.Products.ProfessionalOld:
                    return plans[300];
                case (int)WellKnownConstants.Products.ProfessionalNew:
                case (int)WellKnownConstants.Products.ProfessionalUnlimited:
                    return plans[400];
                case (int)WellKnownConstants.Products.WorldwideWollongong:
                case (int)WellKnownConstants.Products.WorldwideWollongongNew:
                    return plans[500];
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Builds a placeholder paid invoice so a trial subscription appears remotely. Its single
        /// item runs from the subscription's creation to its expiry, on the given plan.
        /// </summary>
        private Invoice CreateFakeInvoiceForTrial(string custUuid, string chartMogulPlanUuid, Dictionary<int, string> plans, List<BillingCurrency> billingCurrencies, Subscription subscription, DateTime transactionDate)
        {
            // The ExternalId is the subscription id padded to 12 digits, so 1234 becomes
            // "000000001234". The currency is whichever currency comes first in the list, and an
            // empty list throws NullReferenceException at FirstOrDefault().Currency.
            Invoice fakeInvoice = new Invoice()
            {
                Uuid = custUuid,
                ExternalId = subscription.Id.ToString("D12"),
                Date = transactionDate.ToUniversalTime().ToISODateTime(),
                Currency = billingCurrencies.FirstOrDefault().Currency,
                DueDate = subscription.CreatedDate.ToUniversalTime().ToISODateTime()
            };
            fakeInvoice.Items = new List<LineItem>();
            // The SubscriptionId here is the bare subscription id without a "::" suffix, so this
            // remote subscription is separate from the per-unit ones built by CreateInvoice.
            // Amount 10 and TaxAmount 1 are fixed values.
            LineItem fakeLineItem = new LineItem()
            {
                Type = "subscription",
                SubscriptionId = subscription.Id.ToString(),
                PlanUuid = chartMogulPlanUuid,
                SubscriptionStart = subscription.CreatedDate.ToUniversalTime().ToISODateTime(),
                SubscriptionEnd = subscription.Expiry.ToUniversalTime().ToISODateTime(),
                Amount = 10,
                Quantity = 1,
                TaxAmount = 1
            };
            fakeInvoice.Items.Add(fakeLineItem);

            // The transaction is always marked successful and has no ExternalId, since no real
            // payment stands behind it.
            fakeInvoice.Transactions = new List<Transaction>()
            {
                new Transaction()
                {
                    Date = subscription.CreatedDate.ToUniversalTime().ToISODateTime(),
                    Type = "payment",
                    Result = "successful"
                }
            };

            return fakeInvoice;
        }

        /// <summary>
        /// Cancels every remote subscription of the customer at the given date. The result reflects
        /// only the last cancel call and is false when the customer has none; any exception is
        /// logged and leaves the current flag.
        /// </summary>
        private bool CancelSubscription(IChartMogulRestClient client, DataSource ds, PurchaseHistory purchaseHistory, DateTime Expiry, string custUuid)
        {
            bool success = false;
            try
            {
                client.GetSubscriptions(custUuid).Subscriptions.ForEach(
                    delegate (Bralario.Data.ChartMogul.Subscription chartMogulSubscription)
                    {
                        success = client.CancelSubscription(chartMogulSubscription, Expiry);
                    });
            }
            catch (Exception exception)
            {
                // The purchase history is serialized into the log to identify which row triggered
                // the cancellation.
                string jsonString = JsonConvert.SerializeObject(purchaseHistory);
                StringBuilder exceptionInformation = new StringBuilder();
                exceptionInformation.AppendLine("ChartMogulService error")
                    .AppendLine(MethodBase.GetCurrentMethod().Name)
                    .AppendLine(exception.Message);
                exceptionInformation.AppendLine("ChartMogulService error")
                    .AppendLine(MethodBase.GetCurrentMethod().Name)
                    .AppendLine(exception.Message).AppendLine("Purchase history: ").AppendLine(jsonString);
                TraceLogger.LogTrace(exceptionInformation.ToString());
                TraceLogger.LogException(exception);
            }

            return success;
        }

        //create customer
        private Customer AddCustomer(IChartMogulRestClient client, DataSource ds, Subscription subscription, DateTime processDateTime)
        {
            // When no organisation is linked to the subscription, this empty Customer is still
            // sent to the client unchanged.
            Customer cust = new Customer();
            try
            {
                Organisation org = Context().Organisations.Where(o => o.SubscriptionId == subscription.Id).FirstOrDefault();
                if (org != null)
                {
                    // The customer's external id is the subscription id, and its name and company
                    // are both the organisation name. An organisation without an Address throws
                    // here; the catch logs it and the method returns the customer without calling
                    // the client.
                    cust = new Customer()
                    {
                        DataSource = ds.Uuid,
                        ExternalId = subscription.Id.ToString(),
                        Name = org.Name,
                        Email = subscription.OwnerEmail,
                        Company = org.Name,
                        Country = GetCountryCodeFromCulture(org.CultureId, subscription.BillingCurrencyId),
                        State = org.Address.State ?? "",
                        City = org.Address.Town ?? "",
                        Zip = org.Address.ZipCode ?? "",
                        Status = "Active",
                        FreeTrialStartedAt = subscription.CreatedDate.ToUniversalTime().ToISODateTime()
                    };
                }

                cust = client.AddCustomer(cust, ds);
                // A null reply is replaced by an empty Customer, so callers see an empty Uuid
                // rather than null.
                if (cust == null)
                {
                    cust = new Customer();
                }
                else
                {
                    // The uuid is saved at once, so later history rows and later runs reuse this
                    // customer instead of creating another.
                    subscription.ChartmogulCustomerUuid = cust.Uuid;
                    _db.SaveChanges();
                }
            }
            catch (Exception exception)
            {
                // Logs the customer as built before the failing call, which helps show which
                // organisation data caused it.
                string jsonString = JsonConvert.SerializeObject(cust);
                StringBuilder exceptionInformation = new StringBuilder();
                exceptionInformation.AppendLine("ChartMogulService error")
                    .AppendLine(MethodBase.GetCurrentMethod().Name)
                    .AppendLine(exception.Message);
                exceptionInformation.AppendLine("Customer: ").AppendLine(jsonString);
                TraceLogger.LogTrace(exceptionInformation.ToString());
                TraceLogger.LogException(exception);
            }

            return cust;
        }

        /// <summary>
        /// Turns a culture name into a two-letter region code, for example "en-AU" into "AU". The
        /// region code is used when the repository says it is supported; otherwise the billing
        /// currency decides.
        /// </summary>
        public string GetCountryCodeFromCulture(string cultureId, long billingCurrencyId)
        {
            string countryCode = "UK";
            try
            {
                // RegionInfo throws ArgumentException for names it cannot resolve, and
                // ArgumentNullException, a subclass, for null. Both go to the currency fallback.
                RegionInfo regionInfo = new RegionInfo(cultureId);

                if (_chartMogulRepository.CountrySupportedBychartMogul(regionInfo.TwoLetterISORegionName))
                {
                    countryCode = regionInfo.TwoLetterISORegionName;
                }
                else
                {
                    countryCode = CountrycodeFromBillingCurrency(billingCurrencyId);
                }
            }
            catch (ArgumentException)
            {
                countryCode = CountrycodeFromBillingCurrency(billingCurrencyId);
            }

            return countryCode;
        }

        /// <summary>
        /// AU and US come from their currency ids and every other currency maps to "UK".
        /// </summary>
        private string CountrycodeFromBillingCurrency(long billingCurrencyId)
        {
            string countryCode = "";
            switch (billingCurrencyId)
            {
                case (int)WellKnownConstants.BillingCurrencies.EuroAus:
                case (int)WellKnownConstants.BillingCurrencies.AudCurrency:
                    countryCode = "AU";
                    break;
                case (int)WellKnownConstants.BillingCurrencies.USDollar:
                case (int)WellKnownConstants.BillingCurrencies.EuroUsa:
                    countryCode = "US";
                    break;
                default:
                    countryCode = "UK";
                    break;
            }
            return countryCode;
        }

        /// <summary>
        /// Wipes every remote link and processed stamp in four tables, so later runs treat local
        /// records as never sent. Any exception from the SQL call propagates, and the method
        /// otherwise returns true.
        /// </summary>
        public bool ClearAllChartmogulData()
        {
            bool success = true;

            // The statements have no WHERE clause and affect every row. They are sent as one
            // newline-separated batch in a single call.
            string sql = @"update subscriptions set chartmogulcustomeruuid = null
                update SubscriptionPayments set ChartmogulInvoiceUuid = null, ChartMogulTimeStamp = null
                update SubscriptionPaymentLines set ChartmogulInvoiceLineUuid = null
                update purchasehistories set ChartMogulProcessedDateTime = null";

            if (!String.IsNullOrEmpty(sql))
            {
                Stopwatch sw = Stopwatch.StartNew();
                Context().Database.ExecuteSqlCommand(sql);
                sw.Stop();
            }

            return success;
        }

        /// <summary>
        /// This method resets the records in SQL that would have to match chartmogul test dataset records and then they are imported
        /// </summary>
        /// <returns>True for success, False for failure</returns>
        public bool ResetTestAccounts()
        {
            // The fixed record ids below must exist. A missing payment or history row makes
            // FirstOrDefault return null, and the next assignment throws NullReferenceException.
            bool success = true;

            //test in local - important that this order is not changed
            _db.Subscriptions.UpdateById(1149,
                s =>
                {
                    s.ChartmogulCustomerUuid = null; //will be added after the first invoice is created

                    s.Expiry = new DateTime(2017, 12, 1);
                    s.PlannedTrialExpiry = new DateTime(2017, 11, 1);
                    s.TrialToActiveDate = new DateTime(2017, 11, 1);
                    s.ProductTypeId = 300;
                });

            // This payment is kept and reset, while every other payment of the same subscription
            // is deleted below, leaving exactly one payment.
            var payment = Context().SubscriptionPayments.Where(a => a.Id == 2818).FirstOrDefault();
            payment.ChartmogulInvoiceUuid = null; //will be added automatically after creating the invoice
            payment.ChartMogulTimeStamp = null; //will be added automatically after creating the invoice
            payment.PaymentDate = new DateTime(2017, 11, 1);
            payment.DueDate = new DateTime(2017, 11, 1);
            payment.SubscriptionExpiryDate = new DateTime(2017, 12, 1);
            Context().SubscriptionPayments
                .Where(a => a.SubscriptionId == 1149 && a.Id != 2818)
                .ToList()
                .ForEach(ph => _db.SubscriptionPayments.DeleteById(ph.Id));

            // Two history rows are reset and all other history rows of the subscription are
            // deleted, so the next run sees only these two events.
            var ph1 = Context().PurchaseHistory
                .Where(a => a.Id == 2795)
                .FirstOrDefault();
            ph1.ChartMogulProcessedDateTime = null; //will be added automatically after creating the subscription cancelled event
            ph1.EffectiveDate = new DateTime(2017, 10, 1);
            ph1.IsActive = false;

            var ph2 = Context().PurchaseHistory
                .Where(a => a.Id == 2799)
                .FirstOrDefault();
            ph2.ChartMogulProcessedDateTime = null; //will be added automatically after creating the subscription converted event
            ph2.EffectiveDate = new DateTime(2017, 11, 1);
            ph2.IsActive = true; //needed for charts?
            Context().PurchaseHistory
                .Where(a => a.SubscriptionId == 1149 && a.Id != 2795 && a.Id != 2799)
                .ToList()
                .ForEach(ph => _db.PurchaseHistory.Delete(ph.Id));

            // The first test set is saved before the second set is touched, so a failure in the
            // second set leaves the first already reset.
            _db.SaveChanges();

            //test in staging environment
            _db.Subscriptions.UpdateById(1005,
                s =>
                {
                    s.ChartmogulCustomerUuid = null; //will be added after the first invoice is created
                });

            // Only the remote links and stamps are cleared for this set; its dates are left
            // unchanged.
            var payment2 = Context().SubscriptionPayments.Where(a => a.Id == 2722).FirstOrDefault();
            payment2.ChartmogulInvoiceUuid = null; //will be added automatically after creating the invoice
            payment2.ChartMogulTimeStamp = null; //will be added automatically after creating the invoice

            var ph3 = Context().PurchaseHistory
                .Where(a => a.Id == 2718)
                .FirstOrDefault();
            ph3.ChartMogulProcessedDateTime = null; //will be added automatically after creating the new provider event

            var ph4 = Context().PurchaseHistory
                .Where(a => a.Id == 1721)
                .FirstOrDefault();
            ph4.ChartMogulProcessedDateTime = null; //will be added automatically after creating the new provider event
            //purchase histtory id 1721, need to add subscriptionpaymentid value 
            ph4.EffectiveDate = new DateTime(2017, 10, 11);
            // Points this history row at a fixed payment id so the linking in
            // ProcessChartMogulEvents can find a payment for it.
            ph4.SubscriptionPaymentId = 2526;

            _db.SaveChanges();

            return success;
        }

        /// <summary>
        /// This method will update the subscription email as soon as a new staff member as been added
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription you would like to update the customer email of</param>
        /// <returns></returns>
        public bool UpdateSubscriptionEmail(long subscriptionId)
        {
            bool success = false;
            Customer cust = new Customer();

            // A subscription id that does not resolve makes the uuid check below throw, and that
            // exception is not caught by this method.
            var subscription = _db.Subscriptions.GetById(subscriptionId);

            // Only subscriptions already linked to a remote customer are updated; unlinked ones
            // report success without any remote call.
            if (subscription.ChartmogulCustomerUuid != null)
            {
                try
                {
                    // Fetches the current remote customer and changes only the email before
                    // sending it back, so the other remote fields travel through unchanged.
                    cust = _chartMogulRestClient.GetCustomer(subscription.ChartmogulCustomerUuid);
                    cust.Email = subscription.OwnerEmail;

                    cust = _chartMogulRestClient.UpdateCustomer(cust);

                    success = true;
                }
                catch (Exception exception)
                {
                    string jsonString = JsonConvert.SerializeObject(cust);
                    StringBuilder exceptionInformation = new StringBuilder();
                    exceptionInformation.AppendLine("ChartMogulService error")
                        .AppendLine(MethodBase.GetCurrentMethod().Name)
                        .AppendLine(exception.Message);
                    exceptionInformation.AppendLine("Customer: ").AppendLine(jsonString);
                    TraceLogger.LogTrace(exceptionInformation.ToString());
                    TraceLogger.LogException(exception);
                }
            }
            else
            {
                //this is a 100% paid accounts - its not an error
                success = true;
            }
            // False only when fetching or updating the remote customer throws; the value returned
            // by UpdateCustomer is not inspected.
            return success;
        }

        /// <summary>
        /// Prorates a monthly unit change over the part of the billing period that is left. The
        /// period comes from the latest already-uploaded line of the same unit type, or from the
        /// current payment when none exists.
        /// </summary>
        private decimal CalculateChartMogulProrataAmountForUnitChange(PurchaseHistory previousPurchaseHistory, SubscriptionPaymentLine paymentLine, DateTime startDate, string subscriptionType, IChartMogulRestClient client)
        {
            // Picks the already-uploaded line of this unit type with the highest Id on the same
            // subscription, which serves as the most recent line.
            SubscriptionPaymentLine previousPaymentLine = Context().SubscriptionPayments
                .SelectMany(sp => sp.SubscriptionPaymentLines)
                .Where(spl => spl.UnitDescription == subscriptionType && spl.ChartmogulInvoiceLineUuid != null && spl.SubscriptionPayment.SubscriptionId == paymentLine.SubscriptionPayment.SubscriptionId)
                .OrderByDescending(sp => sp.Id)
                .FirstOrDefault();

            DateTime previousStartDate;
            DateTime previousEndDate;
            // With no uploaded line, the period runs from the current payment's payment date, or
            // its creation date, to its subscription expiry.
            if (previousPaymentLine == null)
            {
                previousStartDate = paymentLine.SubscriptionPayment.PaymentDate.HasValue ? paymentLine.SubscriptionPayment.PaymentDate.Value : paymentLine.SubscriptionPayment.CreatedDate;
                previousEndDate = paymentLine.SubscriptionPayment.SubscriptionExpiryDate;
            }
            else
            {
                // Otherwise the period dates are read back from the remote invoice item whose
                // ExternalId equals the previous line's id.
                var previousItem = client.GetInvoice(previousPaymentLine.SubscriptionPayment.ChartmogulInvoiceUuid).Items
                    .Where(i => long.Parse(i.ExternalId) == previousPaymentLine.Id)
                    .FirstOrDefault();
                previousStartDate = DateTime.Parse(previousItem.SubscriptionStart);
                previousEndDate = DateTime.Parse(previousItem.SubscriptionEnd);
            }

            //get the days in the current period
            double periodInDays = (previousEndDate - previousStartDate).TotalSeconds;
            // The remaining time runs from the change date to the subscription's expiry, both
            // converted to UTC, and both spans are measured in seconds.
            double amountPurchasedInDaysToday = (previousPurchaseHistory.Subscription.Expiry.ToUniversalTime() - startDate.ToUniversalTime()).TotalSeconds;
            // The fraction is full period divided by remaining time. For example, a 30-day period
            // with 10 days left gives 3, and a monthly change of 30 becomes 30 / 3 = 10. With no
            // time left the division yields infinity, and the decimal cast below throws
            // OverflowException.
            double percentageFraction = periodInDays / amountPurchasedInDaysToday;

            return paymentLine.AmountChangeMonthly / (decimal)percentageFraction;
        }

        /// <summary>
        /// Prorates a product change on the Staff line. It returns a positive charge for the new
        /// plan and a negative credit for what was previously paid, both scaled by the same
        /// remaining fraction.
        /// </summary>
        private void CalculateChartMogulProrataAmountForProductChange(SubscriptionPaymentLine paymentLine, DateTime startDate, IChartMogulRestClient client, out decimal oldValue, out decimal newValue)
        {
            oldValue = 0.0m;
            newValue = 0.0m;

            // Uses the same lookup as the unit-change method, but limited to Staff lines.
            SubscriptionPaymentLine previousPaymentLine = Context().SubscriptionPayments
                .SelectMany(sp => sp.SubscriptionPaymentLines)
                .Where(spl => spl.UnitDescription == "Staff" && spl.ChartmogulInvoiceLineUuid != null && spl.SubscriptionPayment.SubscriptionId == paymentLine.SubscriptionPayment.SubscriptionId)
                .OrderByDescending(sp => sp.Id)
                .FirstOrDefault();

            DateTime previousStartDate;
            DateTime previousEndDate;
            // Without an uploaded previous line the previous amount stays zero, so the credit for
            // the old plan comes out as zero.
            decimal previousAmount = 0.0m;

            if (previousPaymentLine == null)
            {
                previousStartDate = paymentLine.SubscriptionPayment.PaymentDate.HasValue ? paymentLine.SubscriptionPayment.PaymentDate.Value : paymentLine.SubscriptionPayment.CreatedDate;
                previousEndDate = paymentLine.SubscriptionPayment.SubscriptionExpiryDate;
                previousAmount = 0.0m;
            }
            else
            {
                var previousItem = client.GetInvoice(previousPaymentLine.SubscriptionPayment.ChartmogulInvoiceUuid).Items
                    .Where(i => long.Parse(i.ExternalId) == previousPaymentLine.Id)
                    .FirstOrDefault();
                previousStartDate = DateTime.Parse(previousItem.SubscriptionStart);
                previousEndDate = DateTime.Parse(previousItem.SubscriptionEnd);
                previousAmount = previousPaymentLine.Amount;
            }

            //get the days in the current period
            double periodInDays = (previousEndDate - previousStartDate).TotalSeconds;
            // The remaining time is measured up to the previous line's payment expiry, not the
            // subscription's expiry, and reads that line's payment navigation.
            double amountPurchasedInDaysToday = (previousPaymentLine.SubscriptionPayment.SubscriptionExpiryDate.ToUniversalTime() - startDate.ToUniversalTime()).TotalSeconds;
            double percentageFraction = periodInDays / amountPurchasedInDaysToday;

            // For example, a 30-day period with 15 days left gives a fraction of 2. A new line
            // amount of 60 then becomes a charge of 30, and a previous amount of 40 becomes a
            // credit of -20.
            newValue = (paymentLine.Amount / (decimal)percentageFraction);
            oldValue = (previousAmount / (decimal)percentageFraction) * -1;
        }
    }
}
