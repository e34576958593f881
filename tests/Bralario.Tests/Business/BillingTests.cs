using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Business.Admin.Abstract;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// 001's subscription billing (SubscriptionPaymentService, PriceLineService) as resolved by
    /// the program, over the practice database; the card service is a local one on port 18764
    /// (StripeApiBase), the mail server one on the port SMTPAddress names.
    /// </summary>
    [Collection("Card service on port 18764")]
    public class BillingTests
    {
        /// <summary>
        /// A subscription of 5 staff on the product (500) in a new billing currency, with its
        /// organisation and (unless asked not to) the currency's price line for 500, saved.
        /// </summary>
        private static Subscription Db(string currency = "AUD", decimal tax = 10m, decimal credit = 0m, bool vat = false, bool surchargeIncludesTax = true, bool priceLine = true, long product = 500)
        {
            var billing = BizDb.Currency(currency, tax);
            billing.SurchargeIncludesTax = surchargeIncludesTax;
            var sub = BizDb.Sub(billing, product, -20);
            sub.Staff = 5;
            sub.CreditRemaining = credit;
            BizDb.Org(sub).ChargeVAT = vat;
            PracticeDb.Add(sub);
            if (priceLine)
            {
                PracticeDb.Add(new PriceLine
                {
                    ProductId = 500, BillingCurrencyId = sub.BillingCurrencyId, EffectiveDate = new DateTime(2020, 1, 1), IsActive = true,
                    Staff = 10m, StaffPriceBreak1At = 5, StaffPriceBreak1 = 8m,
                    Storage = 1m, Storage100Gig = 7m, Storage1TB = 50m, FreeStoragePerUser = 2
                });
            }
            return sub;
        }

        /// <summary>The price line of the subscription's currency (0 for none).</summary>
        private static long PriceLineId(Subscription sub)
        {
            return PracticeDb.Read(db => db.PriceLines.Where(l => l.BillingCurrencyId == sub.BillingCurrencyId).Select(l => l.Id).FirstOrDefault());
        }

        /// <summary>An invoice of the subscription for product 300 and 110 by card, saved.</summary>
        private static SubscriptionPayment Invoice(Subscription sub)
        {
            var invoice = new SubscriptionPayment { SubscriptionId = sub.Id, BillingCurrencyId = sub.BillingCurrencyId, PriceLineId = PriceLineId(sub), InvoiceNumber = DateTime.UtcNow.ToString("yyyyMM") + "0100000", IsActive = true, ProductId = 300, TotalForCreditCard = 110m, SubscriptionExpiryDate = sub.Expiry };
            PracticeDb.Add(invoice);
            return invoice;
        }

        /// <summary>
        /// Going from 5 to 7 staff with 120 GB bought: the first 5 staff cost 10 each and the
        /// next 2 the break price 8 (66, 16 more a month than the 50 now), 14 GB come free, and
        /// 120 GB is one 100 GB block and two 10 GB blocks (7 + 2); 10% tax and 30 of credit.
        /// </summary>
        [Fact]
        public void PlanChangeInvoice_PricesStaffTiersStorageTaxAndCredit()
        {
            var sub = Db(credit: 30m);
            var service = new BizDb().Resolve<ISubscriptionPaymentService>();

            var invoice = service.CreateInvoiceHeaderForSubcriptionPlanChange(sub.Id, new SubscriptionDetails
            {
                SubscriptionId = sub.Id, BillingCountryId = sub.BillingCurrencyId, ProductId = 500, Staff = 7, PurchasedStorage = 120, EffectiveDate = DateTime.UtcNow
            }, false);

            var lines = invoice.SubscriptionPaymentLineDetails;
            Assert.Equal(new[] { 66m, 0m, 9m }, lines.Select(l => l.Amount));
            Assert.Equal(new[] { 7L, 14L, 120L }, lines.Select(l => l.Units));
            Assert.Equal(16m, lines[0].AmountChangeMonthly);
            Assert.Equal(2L, lines[0].UnitChange);
            Assert.Equal(PriceLineId(sub), invoice.PriceLineId);
            Assert.Equal(75m, invoice.SubTotal);
            Assert.Equal(7.5m, invoice.TaxAmount);
            Assert.Equal(82.5m, invoice.Total);
            Assert.Equal(30m, invoice.CreditApplied);
            Assert.Equal(52.5m, invoice.TotalForCreditCard);
        }

        /// <summary>
        /// Staff tiers: each band between two breaks is charged at its own price, staff past the
        /// last break at the last break's price; Professional (300) has one flat staff price.
        /// </summary>
        [Theory]
        [InlineData(300, 7, 70)]
        [InlineData(500, 0, 0)]
        [InlineData(500, 3, 30)]
        [InlineData(500, 5, 50)]
        [InlineData(500, 12, 102)]
        [InlineData(500, 30, 185)]
        public void StaffPrice_ChargesEachTierAtItsOwnPrice(long product, long staff, decimal expected)
        {
            var line = new PriceLine
            {
                Staff = 10m, StaffPriceBreak1At = 5, StaffPriceBreak1 = 8m, StaffPriceBreak2At = 10, StaffPriceBreak2 = 6m, StaffPriceBreak3At = 15, StaffPriceBreak3 = 5m,
                StaffPriceBreak4At = 16, StaffPriceBreak4 = 5m, StaffPriceBreak5At = 17, StaffPriceBreak5 = 5m, StaffPriceBreak6At = 18, StaffPriceBreak6 = 5m, StaffPriceBreak7At = 20, StaffPriceBreak7 = 4m
            };
            // 30 staff: 5x10 + 5x8 + 5x6 + 1x5 + 1x5 + 1x5 + 2x5 + 10x4 = 185.
            Assert.Equal(expected, new BizDb().Resolve<ISubscriptionPaymentService>().CalculateStafffPriceUsingTiers(product, staff, line));
        }

        /// <summary>
        /// Bought storage is charged in whole 1000, 100 and 10 GB blocks; what is left under 10 GB
        /// is not charged.
        /// </summary>
        [Theory]
        [InlineData(1234, 50 + 2 * 7 + 3 * 1)]
        [InlineData(999, 9 * 7 + 9 * 1)]
        [InlineData(9, 0)]
        public void StorageCost_ChargesWholeBlocks(long gigabytes, decimal expected)
        {
            var line = new PriceLine { Storage = 1m, Storage100Gig = 7m, Storage1TB = 50m };
            Assert.Equal(expected, new BizDb().Resolve<ISubscriptionPaymentService>().GetStorageCost(gigabytes, line));
        }

        /// <summary>
        /// On 100: the currency's tax, or 20% VAT for a euro organisation charging VAT; the card
        /// surcharge with or without tax as the currency says; credit pays first.
        /// </summary>
        [Theory]
        [InlineData("AUD", 10, false, true, 0, 110, 112.20, 0)]
        [InlineData("AUD", 10, false, false, 30, 110, 82.00, 30)]
        [InlineData("AUD", 10, false, true, 500, 110, 0, 110)]
        [InlineData("EUR", 0, true, false, 0, 120, 122.00, 0)]
        [InlineData("EUR", 0, false, false, 0, 100, 102.00, 0)]
        public void TaxAndCredits_FollowTheCurrencyAndTheCredit(string currency, int tax, bool vat, bool surchargeIncludesTax, int credit, decimal total, decimal card, decimal creditApplied)
        {
            var sub = Db(currency, tax, credit, vat, surchargeIncludesTax, false);

            var invoice = new BizDb().Resolve<ISubscriptionPaymentService>().ApplyTaxAndCreditsOnInvoice(new SubscriptionPaymentHeader { SubscriptionId = sub.Id, SubTotal = 100m });

            Assert.Equal(total, invoice.Total);
            Assert.Equal(card, invoice.TotalForCreditCard);
            Assert.Equal(creditApplied, invoice.CreditApplied);
        }

        /// <summary>
        /// Invoice numbers: the day's date and one more than the month's highest sequence (not
        /// the count); the daily amount spreads the subtotal over the days.
        /// </summary>
        [Fact]
        public void NewInvoice_TakesTheMonthsNextNumber()
        {
            var sub = Db(priceLine: false);
            var today = DateTime.UtcNow.ToString("yyyyMMdd");
            var header = new SubscriptionPaymentHeader { SubscriptionId = sub.Id, BillingCurrencyId = sub.BillingCurrencyId, SubTotal = 310m, Total = 341m, SubscriptionPaymentLineDetails = new List<SubscriptionPaymentLineDetails>() };

            var payment = new BizDb().Resolve<ISubscriptionPaymentService>().Create(header, 31);
            var sequence = int.Parse(payment.InvoiceNumber.Substring(8));
            PracticeDb.Add(new SubscriptionPayment { SubscriptionId = sub.Id, BillingCurrencyId = sub.BillingCurrencyId, InvoiceNumber = today + (sequence + 5).ToString("D5") });
            var next = new BizDb().Resolve<ISubscriptionPaymentService>().Create(header, 31);

            Assert.StartsWith(today, payment.InvoiceNumber);
            Assert.Equal(today + (sequence + 6).ToString("D5"), next.InvoiceNumber);
            var stored = PracticeDb.Read(db => db.SubscriptionPayments.Single(p => p.Id == next.Id));
            Assert.Equal(new object[] { next.InvoiceNumber, 10m, true, false }, new object[] { stored.InvoiceNumber, stored.PaidDailyAmount, stored.IsActive, stored.IsPaid });
        }

        /// <summary>
        /// Paying by card (the local card service declines every charge): an expired card is
        /// refused before any charge; a declined one leaves the invoice unpaid, the error recorded.
        /// </summary>
        [Theory]
        [InlineData("2020", "Credit Card is not valid for 'Practice'")]
        [InlineData("2039", "Your card was declined.")]
        public void DrawDown_RefusedOrDeclinedLeavesTheInvoiceUnpaid(string cardYear, string error)
        {
            var billing = BizDb.Currency();
            billing.IsStripe = true;
            // The key comes from the app setting the currency names, as the seeded AUD currency's.
            billing.StripeAccount = "StripeApiKey_AEC";
            var sub = BizDb.Sub(billing, 500, -20);
            sub.StripeGatewayId = "cus_9";
            sub.SaveForFuturePayment = true;
            BizDb.Org(sub);
            PracticeDb.Add(sub);
            var invoice = Invoice(sub);
            var expiry = PracticeDb.Read(db => db.Subscriptions.Single(s => s.Id == sub.Id).Expiry);
            var service = new BizDb().Resolve<ISubscriptionPaymentService>();

            string refused = null;
            using (var stripe = new LocalHttpServer(r => r.Method == "GET"
                ? IntegKit.Json("{\"id\":\"cus_9\",\"object\":\"customer\",\"invoice_settings\":{},\"sources\":{\"object\":\"list\",\"data\":[{\"id\":\"card_1\",\"object\":\"card\",\"last4\":\"4242\",\"exp_month\":1,\"exp_year\":" + cardYear + "}]}}")
                : IntegKit.Json("{\"error\":{\"type\":\"card_error\",\"code\":\"card_declined\",\"message\":\"Your card was declined.\"}}", 402), 18764))
            {
                try
                {
                    service.DrawDownInvoice(invoice.Id, null);
                }
                catch (ValidationException e)
                {
                    refused = e.Message;
                }
                Assert.Equal(refused == null ? 1 : 0, stripe.Sent("POST", "/v1/payment_intents").Count);
            }

            var stored = PracticeDb.Read(db => db.SubscriptionPayments.Single(p => p.Id == invoice.Id));
            Assert.Equal(error, refused ?? stored.PaymentError);
            Assert.False(stored.IsPaid);
            Assert.Equal(expiry, PracticeDb.Read(db => db.Subscriptions.Single(s => s.Id == sub.Id).Expiry));
            Assert.False(PracticeDb.Read(db => db.PurchaseHistory.Any(h => h.SubscriptionId == sub.Id)));
        }

        /// <summary>
        /// One line per product and currency; a copy becomes the active version, deleting it brings
        /// back the previous one, and a line in use is kept.
        /// </summary>
        [Fact]
        public void PriceLines_CopyTakesOverAndDeleteRestoresThePrevious()
        {
            var sub = Db(priceLine: false);
            var currencyId = sub.BillingCurrencyId;
            Func<IPriceLineService> service = () => new BizDb().Resolve<IPriceLineService>();

            var first = service().Create(new PriceLine { ProductId = 300, BillingCurrencyId = currencyId, Staff = 30m, EffectiveDate = new DateTime(2024, 1, 1) });
            Assert.Throws<Exception>(() => service().Create(new PriceLine { ProductId = 300, BillingCurrencyId = currencyId }));
            var second = service().Copy(new PriceLine { Id = first.Id, Staff = 35m, EffectiveDate = new DateTime(2025, 1, 1) });
            Func<string> lines = () => string.Join(", ", PracticeDb.Read(db => db.PriceLines.Where(l => l.BillingCurrencyId == currencyId).OrderBy(l => l.Id).ToList()).Select(l => l.ProductId + " " + (int)l.Staff + " " + l.IsActive));

            Assert.Equal("300 30 False, 300 35 True", lines());

            service().Delete(second.Id);
            Assert.Equal("300 30 True", lines());

            PracticeDb.Change(db => db.Subscriptions.Find(sub.Id).PriceLineId = first.Id);
            Assert.Throws<ValidationException>(() => service().Delete(first.Id));
        }

        /// <summary>
        /// An invoice marked paid moves a trial onto the invoice's product and extends it a month
        /// from its expiry (kept as the planned trial end); the owner gets the confirmation.
        /// </summary>
        [Fact]
        public void MarkPaid_ExtendsTheSubscriptionAndConfirmsToTheOwner()
        {
            var sub = Db(product: 350);
            var invoice = Invoice(sub);
            var expiry = PracticeDb.Read(db => db.Subscriptions.Single(s => s.Id == sub.Id).Expiry);
            using (var smtp = BizDb.Smtp())
            {
                new BizDb().Resolve<ISubscriptionPaymentService>().MarkInvoiceAsPaidById(invoice.Id, false, true);

                Assert.Single(smtp.Mails, m => m.Recipients.Contains(sub.OwnerEmail) && m.Header("Subject") == "Payment Confirmation");
            }

            var stored = PracticeDb.Read(db => db.SubscriptionPayments.Where(p => p.Id == invoice.Id).Select(p => new { p.Subscription, p.SubscriptionExpiryDate, p.IsPaid }).Single());
            Assert.Equal(new object[] { 300L, expiry, expiry.AddMonths(1), expiry.AddMonths(1), true }, new object[] { stored.Subscription.ProductTypeId, stored.Subscription.PlannedTrialExpiry, stored.Subscription.Expiry, stored.SubscriptionExpiryDate, stored.IsPaid });
        }
    }
}
