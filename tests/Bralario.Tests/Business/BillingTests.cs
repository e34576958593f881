using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.StripeGateway.Abstract;
using Bralario.Data.StripeGateway.Entities;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// 001's subscription billing (SubscriptionPaymentService, PriceLineService) as resolved by
    /// the program.
    /// </summary>
    public class BillingTests
    {
        private static BizDb Db(string currency = "AUD", decimal tax = 10m, decimal credit = 0m, bool vat = false, bool surchargeIncludesTax = true)
        {
            var db = new BizDb();
            var billing = new BillingCurrency { Id = 3, Name = "Test", Currency = currency, TaxRatePercentage = tax, CreditCardSurCharge = 2m, SurchargeIncludesTax = surchargeIncludesTax };
            db.Table<BillingCurrency>().Add(billing);
            db.Table<PriceLine>().Add(new PriceLine
            {
                Id = 11, ProductId = 500, BillingCurrencyId = 3, EffectiveDate = new DateTime(2020, 1, 1),
                Staff = 10m, StaffPriceBreak1At = 5, StaffPriceBreak1 = 8m,
                Storage = 1m, Storage100Gig = 7m, Storage1TB = 50m, FreeStoragePerUser = 2
            });
            db.Table<Subscription>().Add(new Subscription
            {
                Id = 5, Name = "Practice", ProductTypeId = 500, Staff = 5, BillingCurrencyId = 3, BillingCurrency = billing,
                CreditRemaining = credit, Expiry = DateTime.UtcNow.AddDays(20),
                Organisations = new List<Organisation> { new Organisation { Id = 9, Name = "Practice", SubscriptionId = 5, IsActive = true, ChargeVAT = vat } }
            });
            return db;
        }

        /// <summary>
        /// Going from 5 to 7 staff with 120 GB bought: the first 5 staff cost 10 each and the
        /// next 2 the break price 8 (66, 16 more a month than the 50 now), 14 GB come free, and
        /// 120 GB is one 100 GB block and two 10 GB blocks (7 + 2); 10% tax and 30 of credit.
        /// </summary>
        [Fact]
        public void PlanChangeInvoice_PricesStaffTiersStorageTaxAndCredit()
        {
            var service = Db(credit: 30m).Resolve<ISubscriptionPaymentService>();

            var invoice = service.CreateInvoiceHeaderForSubcriptionPlanChange(5, new SubscriptionDetails
            {
                SubscriptionId = 5, BillingCountryId = 3, ProductId = 500, Staff = 7, PurchasedStorage = 120, EffectiveDate = DateTime.UtcNow
            }, false);

            var lines = invoice.SubscriptionPaymentLineDetails;
            Assert.Equal(new[] { 66m, 0m, 9m }, lines.Select(l => l.Amount));
            Assert.Equal(new[] { 7L, 14L, 120L }, lines.Select(l => l.Units));
            Assert.Equal(16m, lines[0].AmountChangeMonthly);
            Assert.Equal(2L, lines[0].UnitChange);
            Assert.Equal(11, invoice.PriceLineId);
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
            Assert.Equal(expected, Db().Resolve<ISubscriptionPaymentService>().CalculateStafffPriceUsingTiers(product, staff, line));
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
            Assert.Equal(expected, Db().Resolve<ISubscriptionPaymentService>().GetStorageCost(gigabytes, line));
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
            var service = Db(currency, tax, credit, vat, surchargeIncludesTax).Resolve<ISubscriptionPaymentService>();

            var invoice = service.ApplyTaxAndCreditsOnInvoice(new SubscriptionPaymentHeader { SubscriptionId = 5, SubTotal = 100m });

            Assert.Equal(total, invoice.Total);
            Assert.Equal(card, invoice.TotalForCreditCard);
            Assert.Equal(creditApplied, invoice.CreditApplied);
        }

        /// <summary>
        /// Invoice numbers: the day's date and one more than the month's highest sequence, from
        /// 00001 in a new month; the daily amount spreads the subtotal over the days.
        /// </summary>
        [Fact]
        public void NewInvoice_TakesTheMonthsNextNumber()
        {
            var db = Db();
            var today = DateTime.UtcNow;
            db.Table<SubscriptionPayment>().Add(new SubscriptionPayment { Id = 1, InvoiceNumber = today.ToString("yyyyMM") + "0100007", CreatedDate = today });
            db.Table<SubscriptionPayment>().Add(new SubscriptionPayment { Id = 2, InvoiceNumber = today.AddMonths(-1).ToString("yyyyMM") + "0100042", CreatedDate = today.AddMonths(-1) });
            var header = new SubscriptionPaymentHeader { SubscriptionId = 5, SubTotal = 310m, Total = 341m, SubscriptionPaymentLineDetails = new List<SubscriptionPaymentLineDetails>() };

            var payment = Db().Resolve<ISubscriptionPaymentService>().Create(header, 31);
            var next = db.Resolve<ISubscriptionPaymentService>().Create(header, 31);

            Assert.Equal(today.ToString("yyyyMMdd") + "00001", payment.InvoiceNumber);
            Assert.Equal(today.ToString("yyyyMMdd") + "00008", next.InvoiceNumber);
            Assert.Equal(10m, next.PaidDailyAmount);
            Assert.True(next.IsActive && !next.IsPaid);
        }

        /// <summary>
        /// Paying by card (the card service is a stand-in that declines): an expired card is
        /// refused before any charge; a declined one leaves the invoice unpaid, the error recorded.
        /// </summary>
        [Theory]
        [InlineData("2020", "Credit Card is not valid for 'Practice'")]
        [InlineData("2039", "Your card was declined.")]
        public void DrawDown_RefusedOrDeclinedLeavesTheInvoiceUnpaid(string cardYear, string error)
        {
            var db = Db();
            var billing = db.Table<BillingCurrency>().Single();
            billing.IsStripe = true;
            billing.StripeAccount = "StripeSecretKey";
            var sub = db.Table<Subscription>().Single();
            sub.StripeGatewayId = "cus_9";
            sub.SaveForFuturePayment = true;
            var expiry = sub.Expiry;
            db.Table<SubscriptionPayment>().Add(new SubscriptionPayment { Id = 70, SubscriptionId = 5, Subscription = sub, BillingCurrencyId = 3, InvoiceNumber = "2026120100001", IsActive = true, ProductId = 500, TotalForCreditCard = 110m, SubscriptionPaymentLines = new List<SubscriptionPaymentLine>() });
            var stripe = new Recorder<IStripePaymentProxy>(c =>
                c.MethodName == "GetCustomer" ? new Customer { Id = "cus_9", CardNumber = "XXXX4242", CardExpirationMonth = "01", CardExpirationYear = cardYear }
                : c.MethodName == "ProcessPayment" ? new Exception("Your card was declined.") : null);
            var service = db.With(stripe.Object).Resolve<ISubscriptionPaymentService>();

            string recorded;
            try
            {
                recorded = service.DrawDownInvoice(70, null).PaymentError;
                Assert.Single(stripe.Calls, c => c.MethodName == "ProcessPayment");
            }
            catch (ValidationException e)
            {
                recorded = e.Message;
                Assert.DoesNotContain(stripe.Calls, c => c.MethodName == "ProcessPayment");
            }

            Assert.Equal(error, recorded);
            Assert.False(db.Table<SubscriptionPayment>().Single(p => p.Id == 70).IsPaid);
            Assert.Equal(expiry, sub.Expiry);
            Assert.Empty(db.Table<PurchaseHistory>());
        }

        /// <summary>
        /// One line per product and currency; a copy becomes the active version, deleting it brings
        /// back the previous one, and a line in use is kept.
        /// </summary>
        [Fact]
        public void PriceLines_CopyTakesOverAndDeleteRestoresThePrevious()
        {
            var db = Db();
            db.Table<PriceLine>().Remove(db.Table<PriceLine>().Single());
            var service = db.Resolve<IPriceLineService>();

            var first = service.Create(new PriceLine { ProductId = 300, BillingCurrencyId = 3, Staff = 30m, EffectiveDate = new DateTime(2024, 1, 1) });
            first.Id = 1;
            Assert.Throws<Exception>(() => service.Create(new PriceLine { ProductId = 300, BillingCurrencyId = 3 }));
            var second = service.Copy(new PriceLine { Id = 1, Staff = 35m, EffectiveDate = new DateTime(2025, 1, 1) });
            second.Id = 2;

            Assert.Equal(new[] { false, true }, new[] { first.IsActive, second.IsActive });
            Assert.Equal(300, second.ProductId);

            service.Delete(2);
            Assert.Equal(new[] { first }, db.Table<PriceLine>());
            Assert.True(first.IsActive);

            db.Table<Subscription>().Single().PriceLineId = 1;
            Assert.Throws<ValidationException>(() => service.Delete(1));
        }

        /// <summary>
        /// An invoice marked paid moves a trial onto the invoice's product and extends it a month
        /// from its expiry (kept as the planned trial end); the owner gets the confirmation.
        /// </summary>
        [Fact]
        public void MarkPaid_ExtendsTheSubscriptionAndConfirmsToTheOwner()
        {
            var owner = Guid.NewGuid().ToString("N") + "@practice.test";
            var db = Db();
            var sub = db.Table<Subscription>().Single();
            sub.ProductTypeId = 350;
            sub.OwnerEmail = owner;
            sub.Organisations.Single().Address = new Bralario.Models.Address { Town = "Sydney" };
            var expiry = sub.Expiry;
            var invoice = new SubscriptionPayment { Id = 70, SubscriptionId = 5, Subscription = sub, BillingCurrencyId = 3, InvoiceNumber = "2026120100001", IsActive = true, ProductId = 300, PriceLineId = 11, TotalForCreditCard = 110m, SubscriptionPaymentLines = new List<SubscriptionPaymentLine>() };
            db.Table<SubscriptionPayment>().Add(invoice);
            var sender = new Recorder<IEmailSender>();

            db.With(sender.Object).Resolve<ISubscriptionPaymentService>().MarkInvoiceAsPaidById(70, false, true);

            Assert.Equal(new object[] { 300L, expiry, expiry.AddMonths(1), expiry.AddMonths(1), true }, new object[] { sub.ProductTypeId, sub.PlannedTrialExpiry, sub.Expiry, invoice.SubscriptionExpiryDate, invoice.IsPaid });
            Assert.Single(sender.Calls, c => c.MethodName == "SendHTML" && Equals(c.Args[2], owner) && Equals(c.Args[3], "Payment Confirmation"));
        }
    }
}
