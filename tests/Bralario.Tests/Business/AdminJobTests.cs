using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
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
    /// 001's jobs as the hosts resolve them, over the practice database: expiring subscriptions,
    /// purchase history, the owner e-mails through the e-mail queue (Azurite) to a local SMTP server
    /// (on the port SMTPAddress names), onboarding, and the ChartMogul upload (a local ChartMogul on
    /// port 8089, as the ChartMogulApiUrl setting names).
    /// </summary>
    [Collection("Storage queues, alone")]
    public class AdminJobTests
    {
        /// <summary>
        /// Subscriptions that expired within the last month get one closing record: Expired for a
        /// trial, Cancel for a paid plan, none when the latest record already says so; the older
        /// records of the subscription are switched off.
        /// </summary>
        [Fact]
        public void ExpireSubscriptions_AddsOneClosingRecordPerExpiredSubscription()
        {
            var aud = BizDb.Currency();
            var subs = new[] { BizDb.Sub(aud, ProductType.TRIAL, 10), BizDb.Sub(aud, ProductType.Professional, 10), BizDb.Sub(aud, ProductType.Professional, 10), BizDb.Sub(aud, ProductType.Professional, -10), BizDb.Sub(aud, ProductType.Professional, 70) };
            PracticeDb.Add(subs);
            PracticeDb.Add(new PurchaseHistory { SubscriptionId = subs[1].Id, SubscriptionStatusId = (int)SubscriptionStatus.Active, IsActive = true },
                new PurchaseHistory { SubscriptionId = subs[2].Id, SubscriptionStatusId = (int)SubscriptionStatus.Cancel, IsActive = true });
            var ids = subs.Select(s => s.Id).ToList();

            new BizDb().Resolve<ISubscriptionsService>().ExpireSubscriptions();

            var history = PracticeDb.Read(db => db.PurchaseHistory.Where(h => ids.Contains(h.SubscriptionId)).ToList()).OrderBy(h => ids.IndexOf(h.SubscriptionId)).ThenBy(h => h.Id);
            Assert.Equal(new[] { "0 Expired True", "1 Active False", "1 Cancel True", "2 Cancel True" }, history.Select(h => ids.IndexOf(h.SubscriptionId) + " " + (SubscriptionStatus)h.SubscriptionStatusId + " " + h.IsActive));
        }

        /// <summary>
        /// An unsent renewal: the subscription becomes a customer of the named data source, its
        /// paid invoice goes up in cents with tax, the uuids that come back are kept, and the run's
        /// time is stamped on the record and on the gartanor organisation.
        /// </summary>
        [Fact]
        public void Process_SendsNewCustomersAndTheirInvoices()
        {
            var gartanor = BizDb.OrganisationOfSlug("gartanor");
            var sub = BizDb.Sub(BizDb.Currency(), ProductType.Professional, -20);
            BizDb.Org(sub);
            PracticeDb.Add(sub);
            var payment = new SubscriptionPayment { SubscriptionId = sub.Id, InvoiceNumber = DateTime.UtcNow.ToString("yyyyMM") + "0100000", BillingCurrencyId = sub.BillingCurrencyId, TaxPercentage = 10m, IsPaid = true, PaymentId = "ch_1", PaymentDate = DateTime.UtcNow.AddDays(-1), SubscriptionExpiryDate = DateTime.UtcNow.AddDays(20) };
            payment.SubscriptionPaymentLines = new List<SubscriptionPaymentLine> { new SubscriptionPaymentLine { UnitDescription = "Staff", Units = 5, Amount = 100m } };
            var renewal = new PurchaseHistory { SubscriptionId = sub.Id, SubscriptionPayment = payment, SubscriptionStatusId = (int)SubscriptionStatus.Renewed, SubscriptionStatus = "Renewed" };
            PracticeDb.Add(renewal);
            var customerPath = "/v1/import/customers/cus_" + sub.Id + "/invoices";

            using (var chartMogul = new LocalHttpServer(r =>
            {
                if (r.Path.EndsWith("/data_sources")) return IntegKit.Json(new { data_sources = new[] { new { uuid = "ds_0", name = "Other" }, new { uuid = "ds_1", name = "Bralario" } } });
                if (r.Path.EndsWith("/plans")) return IntegKit.Json(new { plans = new[] { "300", "400", "500", "600" }.Select(id => new { uuid = "pl_" + id, external_id = id }) });
                if (r.Path.EndsWith("/customers")) return IntegKit.Json(new { uuid = "cus_" + JObject.Parse(r.Body)["external_id"] });
                if (r.Path == customerPath) return IntegKit.Json(new { invoices = new[] { new { uuid = "inv_1", external_id = payment.InvoiceNumber, line_items = new[] { new { uuid = "li_1", external_id = payment.SubscriptionPaymentLines.Single().Id.ToString() } } } } });
                return IntegKit.Json(new { invoices = new object[0] });
            }, 8089))
            {
                new BizDb().Resolve<IChartMogulService>().Process();

                var customer = chartMogul.Sent("POST", "/v1/customers").Select(c => JObject.Parse(c.Body)).Single(c => (string)c["external_id"] == sub.Id.ToString());
                Assert.Equal(new[] { "ds_1", "Practice", "AU" }, new[] { "data_source_uuid", "name", "country" }.Select(k => (string)customer[k]));
                var invoice = JObject.Parse(chartMogul.Sent("POST", customerPath).Single().Body)["invoices"].Single();
                Assert.Equal(payment.InvoiceNumber, (string)invoice["external_id"]);
                Assert.Equal("AUD", (string)invoice["currency"]);
                Assert.Equal(new[] { 11000, 1000, 5 }, new[] { "amount_in_cents", "tax_amount_in_cents", "quantity" }.Select(k => (int)invoice["line_items"].Single()[k]));
                Assert.Equal("successful", (string)invoice["transactions"].Single()["result"]);
            }
            var stored = PracticeDb.Read(db => db.PurchaseHistory.Where(h => h.Id == renewal.Id).Select(h => new { h.ChartMogulProcessedDateTime, h.Subscription.ChartmogulCustomerUuid, h.SubscriptionPayment.ChartmogulInvoiceUuid, Lines = h.SubscriptionPayment.SubscriptionPaymentLines.Select(l => l.ChartmogulInvoiceLineUuid) }).Single());
            Assert.Equal(new[] { "cus_" + sub.Id, "inv_1", "li_1" }, new[] { stored.ChartmogulCustomerUuid, stored.ChartmogulInvoiceUuid, stored.Lines.Single() });
            Assert.NotNull(stored.ChartMogulProcessedDateTime);
            Assert.Equal(stored.ChartMogulProcessedDateTime, PracticeDb.Read(db => db.Organisations.Single(o => o.Id == gartanor.Id).ChartMogulLastRunTimeStamp));
        }

        /// <summary>
        /// A card about to expire: the owner (a user of the login database) is mailed by the
        /// worker that reads the expiring-cards queue, with a link to the subscription page.
        /// </summary>
        [Fact]
        public void ExpiringCardEmail_GoesThroughTheQueueToTheSender()
        {
            var owner = BizDb.Owner("Olive", "Owner");
            var sub = BizDb.Sub(BizDb.Currency(), ProductType.Professional, -20);
            sub.OwnerEmail = owner;
            sub.CreditCardExpires = new DateTime(2030, 4, 30);
            var org = BizDb.Org(sub);
            PracticeDb.Add(sub);
            var db = new BizDb();

            using (var smtp = BizDb.Smtp())
            {
                db.Resolve<ISubscriptionsService>().SendExpiringCreditCardEmail(sub.Id);
                db.Resolve<IEmailQueueService>().ProcessQueue(JobQueueType.SubscriptionCreditCardExpiringSoon.ToString());

                var mail = smtp.Mails.Single(m => m.Recipients.Contains(owner));
                Assert.Equal("Synergy - Credit card is expiring for Practice", mail.Header("Subject"));
                Assert.Contains("/organisation/" + org.Slug + "/Subscription", mail.Data);
                Assert.Contains("April 2030", mail.Data);
            }
        }

        /// <summary>
        /// Storage past 90% of the allowance: the owner gets one warning through the e-mail queue,
        /// addressed by the name on their contact, and is not warned again while the flag stays;
        /// a subscription back under 90% has its flag cleared.
        /// </summary>
        [Fact]
        public void StorageNearFull_WarnsTheOwnerOnceThroughTheQueue()
        {
            var owner = PracticeDb.Unique("owner") + "@practice.test";
            const long gigabyte = 1024L * 1024 * 1024;
            var aud = BizDb.Currency();
            var subs = new[] { 95 * gigabyte / 10, 5 * gigabyte, 95 * gigabyte / 10 }.Select((used, i) =>
            {
                var sub = BizDb.Sub(aud, ProductType.Professional, -20);
                sub.IsActive = true;
                sub.FreeStorageGB = 10;
                sub.OwnerEmail = owner;
                sub.StorageUsedBytes = used;
                sub.StorageSpaceLimitEmailSent = i > 0;
                BizDb.Org(sub, "Practice " + i);
                return sub;
            }).ToArray();
            PracticeDb.Add(subs);
            var first = subs[0].Organisations.Single();
            PracticeDb.Add(new Contact { OrganisationId = first.Id, Email = owner, Name = "Olive Owner", FirstName = "Olive", LastName = "Owner", IsActive = true, Phones = new Phones() });
            var db = new BizDb();

            using (var smtp = BizDb.Smtp())
            {
                db.Resolve<IUsageService>().SendStorageNearFullNotification();
                db.Resolve<IEmailQueueService>().ProcessQueue(JobQueueType.StorageUsageWarningEmail.ToString());

                var mail = smtp.Mails.Single(m => m.Recipients.Contains(owner));
                Assert.Equal("[Synergy] Storage usage warning for Practice 0", mail.Header("Subject"));
                Assert.Contains("Olive Owner", mail.Data);
                Assert.Contains("http://127.0.0.1//Organisation/" + first.Slug + "/Subscription", mail.Data);
            }
            var ids = subs.Select(s => s.Id).ToList();
            Assert.Equal(new[] { true, false, true }, PracticeDb.Read(db2 => db2.Subscriptions.Where(s => ids.Contains(s.Id)).ToList()).OrderBy(s => ids.IndexOf(s.Id)).Select(s => s.StorageSpaceLimitEmailSent));
        }

        /// <summary>
        /// The admin site search pages its payments by the meta: five a group in a combined
        /// search, and the meta passed back gives the rest.
        /// </summary>
        [Fact]
        public void SiteSearch_PagesPaymentsByTheirMeta()
        {
            var sub = BizDb.Sub(BizDb.Currency(), ProductType.Professional, -20);
            PracticeDb.Add(sub);
            // Numbered as the month's invoices are (eight characters, then the sequence), below any date.
            var number = "0" + new Random().Next(10000000).ToString("D7");
            PracticeDb.Add(Enumerable.Range(1, 7).Select(i => (object)new SubscriptionPayment { SubscriptionId = sub.Id, InvoiceNumber = number + i.ToString("D5"), BillingCurrencyId = sub.BillingCurrencyId }).ToArray());
            var service = new BizDb().Resolve<IAdminSiteSearchService>();

            var first = service.GetAll(SearchType.All, number);
            var second = service.GetAll(SearchType.Payments, number, first.Meta);

            Assert.Equal(new[] { "00001", "00002", "00003", "00004", "00005" }.Select(n => number + n), first.Items.Select(i => i.Text));
            Assert.Equal(new[] { "00006", "00007" }.Select(n => number + n), second.Items.Select(i => i.Text));
        }

        /// <summary>
        /// A subscription with two add-ons has each of them (the name in any case) and not a
        /// third type.
        /// </summary>
        [Fact]
        public void HasAddon_FindsEachAddonOfTheSubscription()
        {
            var sub = BizDb.Sub(BizDb.Currency(), ProductType.Professional, -20);
            PracticeDb.Add(sub);
            var names = new[] { PracticeDb.Unique("Reports"), PracticeDb.Unique("Portal"), PracticeDb.Unique("Api") };
            PracticeDb.Add(names.Take(2).Select(n => (object)new SubscriptionAddon { SubscriptionId = sub.Id, SubscriptionAddonType = new SubscriptionAddonType { Name = n } }).ToArray());
            PracticeDb.Add(new SubscriptionAddonType { Name = names[2] });
            var service = new BizDb().Resolve<ISubscriptionAddonService>();

            Assert.Equal(new[] { true, true, false }, names.Select(n => service.HasAddon(sub.Id, n.ToUpper())));
        }

        /// <summary>
        /// Onboarding fills the organisation's lists (here numbering and tax rules), gives it a
        /// default office on the default numbering rules and marks it finished; an unknown
        /// organisation is refused.
        /// </summary>
        [Fact]
        public void OnBoard_FillsTheOrganisationsDefaultsAndOffice()
        {
            var organisation = PracticeDb.NewOrganisation(onboard: false);
            var service = new BizDb().Resolve<IOnBoardingService>();

            Assert.False(service.OnBoardAsync(-1, new OnBoard()));
            Assert.True(service.OnBoardAsync(organisation.Id, new OnBoard { Country = "Australia", DefaultTemplates = false }));

            var numberings = PracticeDb.Read(db => db.Numberings.Where(n => n.OrganisationId == organisation.Id).ToList());
            Assert.Contains(numberings, n => n.NumberingType == "Invoice" && n.IsDefault);
            Assert.True(PracticeDb.Read(db => db.TaxRules.Any(t => t.OrganisationId == organisation.Id)));
            var office = PracticeDb.Read(db => db.Offices.Single(o => o.OrganisationId == organisation.Id));
            Assert.Equal(new object[] { "Practice", true, true, numberings.Single(n => n.NumberingType == "Invoice" && n.IsDefault).Id }, new object[] { office.Name, office.IsDefault, office.IsActive, office.InvoiceNumberingId });
            Assert.Equal("FINISHED", PracticeDb.Read(db => db.Organisations.Single(o => o.Id == organisation.Id)).OnBoardingStatus);
        }
    }
}
