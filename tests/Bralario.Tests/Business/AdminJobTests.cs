using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// 001's jobs as the hosts resolve them: expiring subscriptions, purchase history, the owner
    /// e-mails through the e-mail queue (Azurite), onboarding, and the ChartMogul upload (a local
    /// ChartMogul on port 8089, as the ChartMogulApiUrl setting names).
    /// </summary>
    [Collection("Storage queues, alone")]
    public class AdminJobTests
    {
        private static Subscription Sub(BizDb db, long id, long product, int expiredDaysAgo)
        {
            var sub = new Subscription { Id = id, Name = "Practice " + id, ProductTypeId = product, Staff = 3, Expiry = DateTime.UtcNow.AddDays(-expiredDaysAgo), CreatedDate = new DateTime(2019, 5, 1), OwnerEmail = "owner@practice.test" };
            db.Table<Subscription>().Add(sub);
            return sub;
        }

        /// <summary>
        /// Subscriptions that expired within the last month get one closing record: Expired for a
        /// trial, Cancel for a paid plan, none when the latest record already says so; the older
        /// records of the subscription are switched off.
        /// </summary>
        [Fact]
        public void ExpireSubscriptions_AddsOneClosingRecordPerExpiredSubscription()
        {
            var db = new BizDb();
            Sub(db, 1, ProductType.TRIAL, 10);
            Sub(db, 2, ProductType.Professional, 10);
            Sub(db, 3, ProductType.Professional, 10);
            Sub(db, 4, ProductType.Professional, -10);
            Sub(db, 5, ProductType.Professional, 70);
            var history = db.Table<PurchaseHistory>();
            history.Add(new PurchaseHistory { Id = 20, SubscriptionId = 2, SubscriptionStatusId = (int)SubscriptionStatus.Active, IsActive = true });
            history.Add(new PurchaseHistory { Id = 30, SubscriptionId = 3, SubscriptionStatusId = (int)SubscriptionStatus.Cancel, IsActive = true });

            db.Resolve<ISubscriptionsService>().ExpireSubscriptions();

            var added = history.Where(h => h.Id == 0).OrderBy(h => h.SubscriptionId).ToList();
            Assert.Equal(new[] { 1L, 2L }, added.Select(h => h.SubscriptionId));
            Assert.Equal(new[] { (int)SubscriptionStatus.Expired, (int)SubscriptionStatus.Cancel }, added.Select(h => h.SubscriptionStatusId));
            Assert.All(added, h => Assert.True(h.IsActive));
            Assert.False(history.Single(h => h.Id == 20).IsActive);
            Assert.Equal(new[] { "Professional trial", "Professional" }, added.Select(h => h.ProductName));
        }

        /// <summary>
        /// An unsent renewal: the subscription becomes a customer of the named data source, its
        /// paid invoice goes up in cents with tax, the uuids that come back are kept, and the run's
        /// time is stamped on the record and on the gartanor organisation.
        /// </summary>
        [Fact]
        public void Process_SendsNewCustomersAndTheirInvoices()
        {
            var db = new BizDb();
            db.Table<BillingCurrency>().Add(new BillingCurrency { Id = 3, Currency = "AUD" });
            db.Table<Organisation>().Add(new Organisation { Id = 1, Name = "Gartanor", Slug = "gartanor" });
            db.Table<Organisation>().Add(new Organisation { Id = 9, Name = "Practice", Slug = "practice", SubscriptionId = 5, CultureId = "en-AU", Address = new Bralario.Models.Address { State = "NSW", Town = "Sydney", ZipCode = "2000" } });
            var sub = Sub(db, 5, ProductType.Professional, -20);
            sub.BillingCurrencyId = 3;
            var payment = new SubscriptionPayment { Id = 70, SubscriptionId = 5, InvoiceNumber = "INV-7", BillingCurrencyId = 3, TaxPercentage = 10m, IsPaid = true, PaymentId = "ch_1", PaymentDate = DateTime.UtcNow.AddDays(-1), SubscriptionExpiryDate = DateTime.UtcNow.AddDays(20) };
            var line = new SubscriptionPaymentLine { Id = 71, UnitDescription = "Staff", Units = 5, Amount = 100m, SubscriptionPayment = payment };
            payment.SubscriptionPaymentLines = new List<SubscriptionPaymentLine> { line };
            sub.SubscriptionPayments = new List<SubscriptionPayment> { payment };
            db.Table<SubscriptionPayment>().Add(payment);
            var renewal = new PurchaseHistory { Id = 40, SubscriptionId = 5, Subscription = sub, SubscriptionPaymentId = 70, SubscriptionPayment = payment, SubscriptionStatusId = (int)SubscriptionStatus.Renewed, SubscriptionStatus = "Renewed" };
            db.Table<PurchaseHistory>().Add(renewal);

            using (var chartMogul = new LocalHttpServer(r =>
            {
                if (r.Path.EndsWith("/data_sources")) return IntegKit.Json(new { data_sources = new[] { new { uuid = "ds_0", name = "Other" }, new { uuid = "ds_1", name = "Bralario" } } });
                if (r.Path.EndsWith("/plans")) return IntegKit.Json(new { plans = new[] { "300", "400", "500", "600" }.Select(id => new { uuid = "pl_" + id, external_id = id }) });
                if (r.Path.EndsWith("/customers")) return IntegKit.Json(new { uuid = "cus_1" });
                if (r.Path.EndsWith("/customers/cus_1/invoices")) return IntegKit.Json(new { invoices = new[] { new { uuid = "inv_1", external_id = "INV-7", line_items = new[] { new { uuid = "li_1", external_id = "71" } } } } });
                return null;
            }, 8089))
            {
                db.Resolve<IChartMogulService>().Process();

                var customer = JObject.Parse(chartMogul.Sent("POST", "/v1/customers").Single().Body);
                Assert.Equal(new[] { "ds_1", "5", "Practice", "AU" }, new[] { "data_source_uuid", "external_id", "name", "country" }.Select(k => (string)customer[k]));
                var invoice = JObject.Parse(chartMogul.Sent("POST", "/v1/import/customers/cus_1/invoices").Single().Body)["invoices"].Single();
                Assert.Equal("INV-7", (string)invoice["external_id"]);
                Assert.Equal("AUD", (string)invoice["currency"]);
                Assert.Equal(new[] { 11000, 1000, 5 }, new[] { "amount_in_cents", "tax_amount_in_cents", "quantity" }.Select(k => (int)invoice["line_items"].Single()[k]));
                Assert.Equal("successful", (string)invoice["transactions"].Single()["result"]);
            }
            Assert.Equal("cus_1", sub.ChartmogulCustomerUuid);
            Assert.Equal("inv_1", payment.ChartmogulInvoiceUuid);
            Assert.Equal("li_1", line.ChartmogulInvoiceLineUuid);
            Assert.NotNull(renewal.ChartMogulProcessedDateTime);
            Assert.Equal(renewal.ChartMogulProcessedDateTime, db.Table<Organisation>().Single(o => o.Slug == "gartanor").ChartMogulLastRunTimeStamp);
        }

        /// <summary>
        /// A card about to expire: the owner (from the login database, here a stand-in) is mailed
        /// by the worker that reads the expiring-cards queue, with a link to the subscription page.
        /// </summary>
        [Fact]
        public void ExpiringCardEmail_GoesThroughTheQueueToTheSender()
        {
            var owner = Guid.NewGuid().ToString("N") + "@practice.test";
            var db = new BizDb();
            var org = new Organisation { Id = 9, Name = "Practice", Slug = "practice", SubscriptionId = 5, IsActive = true };
            db.Table<Organisation>().Add(org);
            var sub = Sub(db, 5, ProductType.Professional, -20);
            sub.OwnerEmail = owner;
            sub.CreditCardExpires = new DateTime(2030, 4, 30);
            sub.Organisations = new List<Organisation> { org };
            var sender = new Recorder<IEmailSender>();
            db.With(new Recorder<IUserIdentityService>(c => c.MethodName == "GetUserByEmail" && (string)c.Args[0] == owner ? new SynergyIdentity { FirstName = "Olive", LastName = "Owner", Email = owner } : null).Object)
              .With(sender.Object);

            db.Resolve<ISubscriptionsService>().SendExpiringCreditCardEmail(5);
            db.Resolve<IEmailQueueService>().ProcessQueue(JobQueueType.SubscriptionCreditCardExpiringSoon.ToString());

            var mail = sender.Calls.Single(c => c.MethodName == "SendHTML" && Equals(c.Args[2], owner));
            Assert.Equal("Synergy - Credit card is expiring for Practice", mail.Args[3]);
            Assert.Contains("/organisation/practice/Subscription", ((EmailBodyDetails)mail.Args[4]).Body);
            Assert.Contains("April 2030", ((EmailBodyDetails)mail.Args[4]).Body);
        }

        /// <summary>
        /// Storage past 90% of the allowance: the owner gets one warning through the e-mail queue,
        /// addressed by the name on their contact, and is not warned again while the flag stays;
        /// a subscription back under 90% has its flag cleared.
        /// </summary>
        [Fact]
        public void StorageNearFull_WarnsTheOwnerOnceThroughTheQueue()
        {
            var owner = Guid.NewGuid().ToString("N") + "@practice.test";
            const long gigabyte = 1024L * 1024 * 1024;
            var db = new BizDb();
            var subs = new[] { Sub(db, 5, ProductType.Professional, -20), Sub(db, 6, ProductType.Professional, -20), Sub(db, 7, ProductType.Professional, -20) };
            foreach (var sub in subs)
            {
                sub.IsActive = true;
                sub.FreeStorageGB = 10;
                sub.OwnerEmail = owner;
                db.Table<Organisation>().Add(new Organisation { Id = sub.Id * 10, Name = "Practice " + sub.Id, Slug = "practice" + sub.Id, SubscriptionId = sub.Id, IsActive = true });
            }
            subs[0].StorageUsedBytes = 95 * gigabyte / 10;
            subs[1].StorageUsedBytes = 5 * gigabyte;
            subs[1].StorageSpaceLimitEmailSent = true;
            subs[2].StorageUsedBytes = 95 * gigabyte / 10;
            subs[2].StorageSpaceLimitEmailSent = true;
            db.Table<Contact>().Add(new Contact { Id = 1, OrganisationId = 50, Email = owner, Name = "Olive Owner", IsActive = true });
            var sender = new Recorder<IEmailSender>();
            db.With(sender.Object);

            db.Resolve<IUsageService>().SendStorageNearFullNotification();
            db.Resolve<IEmailQueueService>().ProcessQueue(JobQueueType.StorageUsageWarningEmail.ToString());

            var mail = sender.Calls.Single(c => c.MethodName == "SendHTML" && Equals(c.Args[2], owner));
            Assert.Equal("[Synergy] Storage usage warning for Practice 5", mail.Args[3]);
            Assert.Contains("Olive Owner", ((EmailBodyDetails)mail.Args[4]).Body);
            Assert.Contains("http://127.0.0.1//Organisation/practice5/Subscription", ((EmailBodyDetails)mail.Args[4]).Body);
            Assert.Equal(new[] { true, false, true }, subs.Select(s => s.StorageSpaceLimitEmailSent));
        }

        /// <summary>
        /// Onboarding fills the organisation's lists (here numbering and tax rules), gives it a
        /// default office on the default numbering rules and marks it finished; an unknown
        /// organisation is refused.
        /// </summary>
        [Fact]
        public void OnBoard_FillsTheOrganisationsDefaultsAndOffice()
        {
            var db = new BizDb();
            db.Table<Organisation>().Add(new Organisation { Id = 9, Name = "Practice", Slug = "practice", SubscriptionId = 5, IsActive = true, CultureId = "en-AU" });
            var service = db.Resolve<IOnBoardingService>();

            Assert.False(service.OnBoardAsync(8, new OnBoard()));
            Assert.True(service.OnBoardAsync(9, new OnBoard { Country = "Australia", IndustryId = 1, DefaultTemplates = false }));

            var numberings = db.Table<Numbering>().Where(n => n.OrganisationId == 9).ToList();
            Assert.Contains(numberings, n => n.NumberingType == "Invoice" && n.IsDefault);
            Assert.NotEmpty(db.Table<TaxRule>().Where(t => t.OrganisationId == 9));
            var office = db.Table<Office>().Single(o => o.OrganisationId == 9);
            Assert.Equal(new object[] { "Practice", true, true }, new object[] { office.Name, office.IsDefault, office.IsActive });
            Assert.Equal("FINISHED", db.Table<Organisation>().Single(o => o.Id == 9).OnBoardingStatus);
        }
    }
}
