/*
 * Builds a weekly and a monthly snapshot of subscription metrics from every organisation, stores
 * them, and serves the stored snapshots back by period. Refresh makes passes over one in-memory
 * list of organisations and fills three metric objects: counts per product type, client counts per
 * industry and active or expired state, and per-currency staff and revenue totals with exchange
 * rates to AUD. The finished weekly objects are copied into monthly ones, and all six are upserted
 * through the table unit of work. The read methods only query those stored rows by period, so they
 * return whatever earlier Refresh calls wrote.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.CurrencyConverter.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Admin.Concrete
{
    public class SaasMetricsService : ISaasMetricsService
    {
        /// <summary>
        /// Table store that receives the upserted snapshots and answers every read method.
        /// </summary>
        private ITableUnitOfWork tableUnitOfWork;
        /// <summary>
        /// Database access used by Refresh for the organisation list and for the two raw profile
        /// counts.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;
        /// <summary>
        /// Builds the renewal invoice header whose currency and subtotal feed the paid revenue
        /// totals.
        /// </summary>
        private ISubscriptionPaymentService subscriptionPaymentService;

        public SaasMetricsService(ITableUnitOfWork tableUnitOfWork, IDatabaseUnitOfWork unitOfWork, ISubscriptionPaymentService subscriptionPaymentService)
        {
            this.tableUnitOfWork = tableUnitOfWork;
            this.unitOfWork = unitOfWork;
            this.subscriptionPaymentService = subscriptionPaymentService;
        }

        /// <summary>
        /// Every count comes from a single read of all organisations, and nothing is written until
        /// all three metric objects are complete. Each call writes both weekly and monthly rows
        /// dated to the start of the current week and month, so calls within the same period
        /// produce rows with the same Date and Period.
        /// </summary>
        public void Refresh()
        {
            // UTC date with the time cut off, so the period starts below come from the UTC
            // calendar day rather than local time.
            var now = DateTime.UtcNow.Date;

            var productLevelForWeek = new SaasMetricProductLevel
            {
                Date = now.FirstDayOfWeek().Date,
                Period = "WEEK"
            };

            var arpuForWeek = new SaasMetricARPU
            {
                Date = now.FirstDayOfWeek().Date,
                Period = "WEEK"
            };

            var clientForWeek = new SaasMetricClient
            {
                Date = now.FirstDayOfWeek().Date,
                Period = "WEEK"
            };

            // Each rate converts that currency to AUD; AUD is the target itself and has no rate
            // field. Rates come through a cache keyed by currency, so repeated refreshes can reuse
            // a rate already held there.
            arpuForWeek.XRateCAD = getExchangeRate("CAD");
            arpuForWeek.XRateUSD = getExchangeRate("USD");
            arpuForWeek.XRateGBP = getExchangeRate("GBP");
            arpuForWeek.XRateNZD = getExchangeRate("NZD");
            arpuForWeek.XRateEUR = getExchangeRate("EUR");

            var allOrganisations = unitOfWork.Organisations.All().ToList();

            // Active and not expired; the later expiredOrInactive filter is its exact complement,
            // so each organisation falls into exactly one of the two groups.
            var activeSubscribers = allOrganisations.Where(o => o.IsActive && !o.Subscription.Expired).ToList();

            activeSubscribers.ForEach(o =>
            {
                // Add to organisation counter for the product level
                switch (o.Subscription.ProductTypeId)
                {
                    // Only these six product type ids are counted; any other id adds to no
                    // product-level counter.
                    case 300:
                        productLevelForWeek.Professional++;
                        break;
                    case 400:
                        productLevelForWeek.Business++;
                        break;
                    case 500:
                        productLevelForWeek.Enterprise++;
                        break;
                    case 350:
                        productLevelForWeek.TrialProfessional++;
                        break;
                    case 450:
                        productLevelForWeek.TrialBusiness++;
                        break;
                    case 550:
                        productLevelForWeek.TrialEnterprise++;
                        break;
                }

                // Add to organisation counter for the industry
                switch (o.Industry.Name)
                {
                    case "Architect":
                        clientForWeek.Architect++;
                        break;
                    case "Engineer":
                        clientForWeek.Engineer++;
                        break;
                    case "Construction":
                        clientForWeek.Construction++;
                        break;
                    case "Environmental":
                        clientForWeek.Environmental++;
                        break;
                    case "Urban":
                        clientForWeek.Urban++;
                        break;
                    case "Project Management":
                        clientForWeek.ProjectManagement++;
                        break;
                    case "Survey":
                        clientForWeek.Survey++;
                        break;
                    // Any industry name not matched exactly above, including a different case or
                    // spelling, is counted as General.
                    default:
                        clientForWeek.General++;
                        break;
                }

                // Add to ARPU currency stash
                if (o.Subscription.Id > 1)
                {
                    // Only subscriptions with an Id above 1 reach this point. Trial ones add their
                    // staff to the trial user counts keyed by the subscription's billing currency
                    // and add no revenue.
                    if (o.Subscription.IsTrial)
                    {
                        // A billing currency outside these six adds nothing to the trial counts.
                        switch (o.Subscription.BillingCurrency.Currency)
                        {
                            case "AUD":
                                arpuForWeek.TrialUsersAUD += (int)o.Subscription.Staff;
                                break;
                            case "USD":
                                arpuForWeek.TrialUsersUSD += (int)o.Subscription.Staff;
                                break;
                            case "CAD":
                                arpuForWeek.TrialUsersCAD += (int)o.Subscription.Staff;
                                break;
                            case "NZD":
                                arpuForWeek.TrialUsersNZD += (int)o.Subscription.Staff;
                                break;
                            case "EUR":
                                arpuForWeek.TrialUsersEUR += (int)o.Subscription.Staff;
                                break;
                            case "GBP":
                                arpuForWeek.TrialUsersGBP += (int)o.Subscription.Staff;
                                break;
                            }
                    }
                    else
                    {
                        // Paid subscriptions are priced by building a renewal invoice header, and
                        // the invoice's own currency, not the billing currency, picks the bucket.
                        // Example: Staff 5 and an invoice SubTotal of 250 in NZD add 5 to UsersNZD
                        // and 250.0 to RevenuePerMonthNZD.
                        var invoice = subscriptionPaymentService.CreateInvoiceHeaderForSubcriptionRenewal(o.Subscription.Id);

                        // A null invoice leaves the organisation out of both the user and the
                        // revenue totals.
                        if (invoice != null)
                        {
                            // A currency outside these six adds nothing to any total.
                            switch (invoice.Currency)
                            {
                                case "AUD":
                                    arpuForWeek.UsersAUD += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthAUD += (double)invoice.SubTotal;
                                    break;
                                case "USD":
                                    arpuForWeek.UsersUSD += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthUSD += (double)invoice.SubTotal;
                                    break;
                                case "CAD":
                                    arpuForWeek.UsersCAD += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthCAD += (double)invoice.SubTotal;
                                    break;
                                case "NZD":
                                    arpuForWeek.UsersNZD += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthNZD += (double)invoice.SubTotal;
                                    break;
                                case "EUR":
                                    arpuForWeek.UsersEUR += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthEUR += (double)invoice.SubTotal;
                                    break;
                                case "GBP":
                                    arpuForWeek.UsersGBP += (int)o.Subscription.Staff;
                                    arpuForWeek.RevenuePerMonthGBP += (double)invoice.SubTotal;
                                    break;
                            }
                        }
                    }
                }
            });

            // Counts the inactive or expired organisations by product type into the client
            // object's expired fields; unlisted product types are not counted.
            var expiredOrInactive = allOrganisations.Where(o => o.Subscription.Expired || !o.IsActive).ToList();

            expiredOrInactive.ForEach(o =>
            {
                switch (o.Subscription.ProductTypeId)
                {
                    case 300:
                        clientForWeek.ProfessionalExpired++;
                        break;
                    case 400:
                        clientForWeek.BusinessExpired++;
                        break;
                    case 500:
                        clientForWeek.EnterpriseExpired++;
                        break;
                    case 350:
                        clientForWeek.ProfessionalTrialExpired++;
                        break;
                    case 450:
                        clientForWeek.BusinessTrialExpired++;
                        break;
                    case 550:
                        clientForWeek.EnterpriseTrialExpired++;
                        break;
                }
            });

            // Same condition as activeSubscribers, counted again into the client object's active
            // and trial fields so that object carries both states beside the industry counts.
            var activeAndNotExpired = allOrganisations.Where(o => !o.Subscription.Expired && o.IsActive).ToList();

            activeAndNotExpired.ForEach(o =>
            {
                switch (o.Subscription.ProductTypeId)
                {
                    case 300:
                        clientForWeek.ProfessionalActive++;
                        break;
                    case 400:
                        clientForWeek.BusinessActive++;
                        break;
                    case 500:
                        clientForWeek.EnterpriseActive++;
                        break;
                    case 350:
                        clientForWeek.ProfessionalTrial++;
                        break;
                    case 450:
                        clientForWeek.BusinessTrial++;
                        break;
                    case 550:
                        clientForWeek.EnterpriseTrial++;
                        break;
                }
            });

            // Counts every profile in AspNetUsers; FirstOrDefault gives 0 if the query returns no
            // row.
            arpuForWeek.Profiles = unitOfWork.Database.SqlQuery<int>(@"select count(*) from AspNetUsers").FirstOrDefault();
            // Profiles whose UserName does not appear among contacts flagged IsStaff = 1.
            arpuForWeek.NonSubscriberProfiles = unitOfWork.Database.SqlQuery<int>(@"select count(*) from AspNetUsers where UserName not in (select UserName from contacts where IsStaff = 1)").FirstOrDefault();


            // Montly Summaries - create a copy from the week
            var clientMonthly = clientForWeek.CopyToNew();
            // The copies are taken only after every counter and both profile counts are set, so
            // the monthly rows hold the same figures as the weekly ones and differ only in Date
            // and Period.
            clientMonthly.Date = now.FirstDayOfMonth().Date;
            clientMonthly.Period = "MONTH";
            var arpuMonthly = arpuForWeek.CopyToNew();
            arpuMonthly.Date = now.FirstDayOfMonth().Date;
            arpuMonthly.Period = "MONTH";
            var productLevelMonthly = productLevelForWeek.CopyToNew();
            productLevelMonthly.Date = now.FirstDayOfMonth().Date;
            productLevelMonthly.Period = "MONTH";

            // The monthly row carries the figures of the latest refresh, not a sum over the weeks
            // of the month.
            tableUnitOfWork.SaasMetricProductLevels.Upsert(productLevelMonthly);
            tableUnitOfWork.SaasMetricProductLevels.Upsert(productLevelForWeek);

            tableUnitOfWork.SaasMetricARPUs.Upsert(arpuMonthly);
            tableUnitOfWork.SaasMetricARPUs.Upsert(arpuForWeek);

            tableUnitOfWork.SaasMetricClients.Upsert(clientMonthly);
            tableUnitOfWork.SaasMetricClients.Upsert(clientForWeek);

        }

        public void UpdateExchangeRates()
        {
        }

        /// <summary>
        /// The read methods differ only in the period string and the second argument to All; the
        /// 12-month variants pass 12 for MONTH and 52 for WEEK, the number of such periods in a
        /// year.
        /// </summary>
        public List<SaasMetricProductLevel> ProductLevelsByMonth()
        {
            return tableUnitOfWork.SaasMetricProductLevels.All("MONTH", 0);
        }

        public List<SaasMetricProductLevel> ProductLevelsByMonthFor12Months()
        {
            return tableUnitOfWork.SaasMetricProductLevels.All("MONTH", 12);
        }

        public List<SaasMetricProductLevel> ProductLevelsByWeek()
        {
            return tableUnitOfWork.SaasMetricProductLevels.All("WEEK", 0);
        }

        public List<SaasMetricProductLevel> ProductLevelsByWeekFor12Months()
        {
            return tableUnitOfWork.SaasMetricProductLevels.All("WEEK", 52);
        }

        public List<SaasMetricARPU> ARPUsByMonth()
        {
            return tableUnitOfWork.SaasMetricARPUs.All("MONTH", 0);
        }

        public List<SaasMetricARPU> ARPUsByMonthFor12Months()
        {
            return tableUnitOfWork.SaasMetricARPUs.All("MONTH", 12);
        }

        public List<SaasMetricARPU> ARPUsByWeek()
        {
            return tableUnitOfWork.SaasMetricARPUs.All("WEEK", 0);
        }

        public List<SaasMetricARPU> ARPUsByWeekFor12Months()
        {
            return tableUnitOfWork.SaasMetricARPUs.All("WEEK", 52);
        }

        public List<SaasMetricClient> ClientsByMonth()
        {
            return tableUnitOfWork.SaasMetricClients.All("MONTH", 0);
        }

        public List<SaasMetricClient> ClientsByMonthFor12Months()
        {
            return tableUnitOfWork.SaasMetricClients.All("MONTH", 12);
        }

        public List<SaasMetricClient> ClientsByWeek()
        {
            return tableUnitOfWork.SaasMetricClients.All("WEEK", 0);
        }

        public List<SaasMetricClient> ClientsByWeekFor12Months()
        {
            return tableUnitOfWork.SaasMetricClients.All("WEEK", 52);
        }

        /// <summary>
        /// Returns the rate from baseCurrency to AUD under a cache key naming both currencies, and
        /// calls the converter only when that key is not already in the cache.
        /// </summary>
        private double getExchangeRate(string baseCurrency)
        {
            return ApplicationDataCache.GetOrAdd(
               string.Format("exchange_rate_from_{0}_to_{1}", baseCurrency, "AUD"),
                    () =>
                    {
                        // The rate is wrapped in CacheDouble for the cache, and the trailing
                        // .Value unwraps it after GetOrAdd returns.
                        var rate = new CacheDouble();
                        var rateValue = new CurrencyConverter().ConversionRate(baseCurrency, "AUD");

                        // A zero or negative rate from the converter is stored as 1.0, and that
                        // fallback is what later calls read from the cache; for example, a
                        // returned 0 is reported as 1.0 in the ARPU row.
                        if (rateValue <= 0)
                        {
                            rateValue = 1.0;
                        }

                        rate.Value = rateValue;
                        return rate;
                    }).Value;

        }
    }
}
