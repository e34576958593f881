using System;
using System.Linq;
using System.Web;
using Bralario.Data.StripeGateway.Abstract;
using Bralario.Data.StripeGateway.Entities;
using Bralario.L10n;
using Bralario.Tests.Support;
using Stripe;
using Xunit;
using Customer = Bralario.Data.StripeGateway.Entities.Customer;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 015 against a local card service on port 18764 (StripeApiBase). SetKey changes the
    /// library's process-wide client, which each test puts back.
    /// </summary>
    [Collection("Card service on port 18764")]
    public class StripeTests : IDisposable
    {
        private readonly IStripeClient savedClient = StripeConfiguration.StripeClient;
        private readonly string savedKey = StripeConfiguration.ApiKey;

        public void Dispose()
        {
            StripeConfiguration.StripeClient = savedClient;
            StripeConfiguration.ApiKey = savedKey;
        }

        private static IStripePaymentProxy Proxy()
        {
            var proxy = IntegKit.Resolve<IStripePaymentProxy>();
            proxy.SetKey("sk_test_123");
            return proxy;
        }

        private static System.Collections.Specialized.NameValueCollection Form(LocalHttpServer.Request request)
        {
            return HttpUtility.ParseQueryString(request.Body);
        }

        /// <summary>
        /// Job: a charge is created and confirmed at once, off-session for an invoice run and
        /// saving the card otherwise; a charge that needs the cardholder's authentication comes back
        /// as such with the client secret.
        /// </summary>
        [Theory]
        [InlineData(true, "succeeded")]
        [InlineData(false, "requires_action")]
        public void ProcessPayment_ChargesAndReportsTheOutcome(bool invoiceRun, string status)
        {
            using (var stripe = new LocalHttpServer(r => IntegKit.Json("{\"id\":\"pi_1\",\"object\":\"payment_intent\",\"status\":\"" + status + "\",\"client_secret\":\"pi_1_secret\",\"next_action\":{\"type\":\"use_stripe_sdk\"}}"), 18764))
            {
                var result = Proxy().ProcessPayment("cus_1", "INV-7", "pm_1", new Payment { AmountInCents = 1234, Currency = "aud" }, invoiceRun);

                Assert.Equal("pi_1", result.Payment.Id);
                Assert.Equal(invoiceRun ? "succeeded" : Strings.CardAuthenticationRequired, result.Status);
                Assert.Equal(invoiceRun ? "" : "pi_1_secret", result.ClientSecret);
                var sent = stripe.Requests.Single();
                Assert.Equal("POST /v1/payment_intents", sent.Method + " " + sent.Path);
                Assert.Equal("Bearer sk_test_123", sent.Headers["Authorization"]);
                var form = Form(sent);
                Assert.Equal(new[] { "1234", "aud", "cus_1", "pm_1", "true", "manual" }, new[] { form["amount"], form["currency"], form["customer"], form["payment_method"], form["confirm"], form["confirmation_method"] });
                Assert.Equal(invoiceRun ? "true" : null, form["off_session"]);
                Assert.Equal(invoiceRun ? null : "off_session", form["setup_future_usage"]);
            }
        }

        /// <summary>
        /// A declined card is raised to the caller with the service's message.
        /// </summary>
        [Fact]
        public void ProcessPayment_Declined_Throws()
        {
            using (new LocalHttpServer(r => IntegKit.Json("{\"error\":{\"type\":\"card_error\",\"code\":\"card_declined\",\"message\":\"Your card was declined.\"}}", 402), 18764))
            {
                var e = Assert.Throws<StripeException>(() => Proxy().ProcessPayment("cus_1", "INV-7", "pm_1", new Payment { AmountInCents = 1, Currency = "aud" }, true));
                Assert.Equal("card_declined", e.StripeError.Code);
            }
        }

        /// <summary>
        /// Job: a customer's card is stored: a new customer is created with the payment method as
        /// its invoice default, an existing one has the method attached first and is then updated;
        /// the card of the answer is read back. A raw card number is never sent.
        /// </summary>
        [Theory]
        [InlineData(null, "POST /v1/customers")]
        [InlineData("cus_9", "GET /v1/customers/cus_9|POST /v1/payment_methods/pm_2/attach|POST /v1/customers/cus_9")]
        public void UpdateCustomer_StoresThePaymentMethod(string id, string calls)
        {
            const string answer = "{\"id\":\"cus_9\",\"object\":\"customer\",\"sources\":{\"object\":\"list\",\"data\":[{\"id\":\"card_1\",\"object\":\"card\",\"customer\":\"cus_9\",\"last4\":\"4242\",\"exp_month\":4,\"exp_year\":2030}]}}";
            using (var stripe = new LocalHttpServer(r => IntegKit.Json(r.Path.EndsWith("/attach") ? "{\"id\":\"pm_2\",\"object\":\"payment_method\"}" : answer), 18764))
            {
                var proxy = Proxy();
                var result = proxy.UpdateCustomer(new Customer { Id = id, Email = "ann@x.test", Description = "Acme", PaymentMethodId = "pm_2" });

                Assert.Equal("cus_9", result.Item1.Id);
                Assert.Equal(new[] { "cus_9", "4242", "4", "2030" }, new[] { result.Item2.CustomerId, result.Item2.Last4, result.Item2.ExpirationMonth, result.Item2.ExpirationYear });
                Assert.Equal(calls.Split('|'), stripe.Requests.Select(r => r.Method + " " + r.Path));
                var saved = Form(stripe.Requests.Last());
                Assert.Equal(new[] { "ann@x.test", "pm_2" }, new[] { saved["email"], saved["invoice_settings[default_payment_method]"] });
                Assert.Equal(id == null ? "pm_2" : null, saved["payment_method"]);

                Assert.Throws<Exception>(() => proxy.UpdateCustomer(new Customer { Email = "b@x.test", CardNumber = "4242424242424242" }));
                Assert.Equal(calls.Split('|').Length, stripe.Requests.Count);
            }
        }

        /// <summary>
        /// A new card token for an existing customer goes as its card source (the service refuses
        /// a token as a payment method id) and clears the invoice default, so that card is used.
        /// </summary>
        [Fact]
        public void UpdateCustomer_SendsANewCardTokenAsTheSource()
        {
            const string answer = "{\"id\":\"cus_9\",\"object\":\"customer\",\"sources\":{\"object\":\"list\",\"data\":[{\"id\":\"card_2\",\"object\":\"card\",\"customer\":\"cus_9\",\"last4\":\"1881\",\"exp_month\":5,\"exp_year\":2031}]}}";
            using (var stripe = new LocalHttpServer(r => r.Method == "POST" && (Form(r)["invoice_settings[default_payment_method]"] ?? "").StartsWith("tok_")
                ? IntegKit.Json("{\"error\":{\"type\":\"invalid_request_error\",\"message\":\"No such PaymentMethod: 'tok_1'\"}}", 400)
                : IntegKit.Json(answer), 18764))
            {
                var result = Proxy().UpdateCustomer(new Customer { Id = "cus_9", Email = "ann@x.test", Description = "Acme", TokenID = "tok_1" });

                Assert.Equal("1881", result.Item2.Last4);
                var saved = Form(stripe.Sent("POST", "/v1/customers/cus_9").Single());
                Assert.Equal(new[] { "tok_1", "" }, new[] { saved["source"], saved["invoice_settings[default_payment_method]"] });
            }
        }

        /// <summary>
        /// Job: paid payouts from a date are read page after page, each with its charges and their
        /// fees (tax fees added up).
        /// </summary>
        [Fact]
        public void GetPayouts_ReadsEveryPageWithItsCharges()
        {
            using (var stripe = new LocalHttpServer(r =>
            {
                if (r.Path == "/v1/payouts")
                {
                    return IntegKit.Json(r.Query.Contains("starting_after=po_1")
                        ? "{\"object\":\"list\",\"has_more\":false,\"data\":[{\"id\":\"po_2\",\"object\":\"payout\"}]}"
                        : "{\"object\":\"list\",\"has_more\":true,\"data\":[{\"id\":\"po_1\",\"object\":\"payout\",\"destination\":\"ba_1\"}]}");
                }
                var charges = r.Query.Contains("payout=po_1")
                    ? "{\"id\":\"txn_1\",\"object\":\"balance_transaction\",\"amount\":950,\"currency\":\"aud\",\"fee_details\":[{\"amount\":30,\"type\":\"stripe_fee\"},{\"amount\":3,\"type\":\"tax\"},{\"amount\":2,\"type\":\"tax\"}],\"source\":{\"id\":\"ch_1\",\"object\":\"charge\",\"amount\":1000,\"currency\":\"usd\",\"payment_intent\":\"pi_9\"}}"
                    : "";
                return IntegKit.Json("{\"object\":\"list\",\"has_more\":false,\"data\":[" + charges + "]}");
            }, 18764))
            {
                var payouts = Proxy().GetPayouts(new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc));

                Assert.Equal(new[] { "po_1", "po_2" }, payouts.Select(p => p.Id));
                Assert.Equal("ba_1", payouts[0].BankReference);
                var charge = payouts[0].Payments.Single();
                Assert.Equal(new object[] { "ch_1", 1000L, "usd", 950L, "aud", 30L, 5L, "pi_9" }, new object[] { charge.Id, charge.AmountInCents, charge.Currency, charge.ConvertedAmountInCents, charge.ConvertedCurrency, charge.FeeAmountInCents, charge.FeeTaxInCents, charge.PaymentIntentId });
                Assert.Empty(payouts[1].Payments);
                var first = HttpUtility.ParseQueryString(stripe.Requests.First().Query);
                Assert.Equal(new[] { "paid", "1709251200", "100" }, new[] { first["status"], first["created[gte]"], first["limit"] });
                Assert.Equal("data.source", HttpUtility.ParseQueryString(stripe.Sent("GET", "payout=po_1").Single().Query)["expand[0]"]);
            }
        }
    }
}
