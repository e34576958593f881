/*
 * Wraps the Stripe.NET services behind IStripePaymentProxy and maps Stripe objects to the
 * gateway's own entities. SetKey writes the key and client into Stripe's static configuration,
 * which is shared across the whole process. Customer reads pass through convertCustomer, which
 * masks card data, and UpdateCustomer accepts those masked values back when it creates or updates
 * a Stripe customer. A payment goes through ProcessPayment and, when the card needs
 * authentication, a later ConfirmPayment on the same intent id. GetPayouts pages through paid
 * payouts and then through each payout's charge transactions.
 */
using Stripe;
using Bralario.Data.StripeGateway.Abstract;
using Bralario.Data.StripeGateway.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Linq;
using Customer = Bralario.Data.StripeGateway.Entities.Customer;
using PaymentIntent = Bralario.Data.StripeGateway.Entities.PaymentIntent;
using PaymentMethodCard = Bralario.Data.StripeGateway.Entities.PaymentMethodCard;
using Payout = Bralario.Data.StripeGateway.Entities.Payout;

namespace Bralario.Data.StripeGateway.Concrete
{
    public class StripePaymentProxy : IStripePaymentProxy
    {
        private CustomerService customerService = null;
        private ChargeService chargeService = null;
        private PayoutService payoutService = null;
        private BalanceTransactionService balanceTransactionService = null;
        private PaymentIntentService paymentIntentService = null;
        private PaymentMethodService paymentMethodService = null;
        private SetupIntentService setupIntentService = null;

        public StripePaymentProxy()
        {
            customerService = new CustomerService();
            chargeService = new ChargeService();
            payoutService = new PayoutService();
            paymentIntentService = new PaymentIntentService();
            balanceTransactionService = new BalanceTransactionService();
            paymentMethodService = new PaymentMethodService();
            setupIntentService = new SetupIntentService();
        }

        /// <summary>
        /// Both settings are static, so the key and API base apply to every Stripe call in the
        /// process, not only to this proxy, and a later SetKey with another key replaces them for
        /// all callers.
        /// </summary>
        public void SetKey(string apiKey)
        {
            StripeConfiguration.ApiKey = apiKey;
            // The StripeApiBase setting, when given, sends the calls to another address.
            StripeConfiguration.StripeClient = new StripeClient(apiKey, apiBase: System.Configuration.ConfigurationManager.AppSettings["StripeApiBase"]);

            customerService = new CustomerService();
            chargeService = new ChargeService();
            payoutService = new PayoutService();
            balanceTransactionService = new BalanceTransactionService();
        }

        /// <summary>
        /// Expanding data.sources lets convertCustomer read card sources from the list response
        /// itself. A customer with an invoice default payment method still costs one extra payment
        /// method request. The result is sorted by Description.
        /// </summary>
        public List<Customer> AllCustomers()
        {
            return customerService.List(new CustomerListOptions { Expand = new List<string> { "data.sources" } }).ToList().Select(c => convertCustomer(c)).OrderBy(c => c.Description).ToList();
        }

        public Customer GetCustomer(string id)
        {
            // Any failure, whether an unknown id or a failed request, returns null, so callers see
            // the same null for both.
            try
            {
                return convertCustomer(customerService.Get(id, new CustomerGetOptions { Expand = new List<string> { "sources" } }));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An empty Id creates a customer and any other Id updates the existing one. In both cases
        /// the tuple holds the caller's own object, with Id filled in on create, and a card summary
        /// built from the Stripe response.
        /// </summary>
        public Tuple<Customer, CustomerResult> UpdateCustomer(Customer customer)
        {
            TraceLogger.LogTrace("StripePaymentProxy UpdateCustomer customer " + customer.Email);

            try
            {
                var Customer = new Stripe.Customer();

                if (string.IsNullOrEmpty(customer.Id))
                {
                    var customerOption = new CustomerCreateOptions();
                    customerOption.Email = customer.Email;
                    customerOption.Description = customer.Description;

                    customerOption.InvoiceSettings = new CustomerInvoiceSettingsOptions();
                    // Expanding sources makes the create response carry the card sources that
                    // StripeCustomerResultToCustomerResult reads.
                    customerOption.Expand = new List<string> { "sources" };

                    // A card number is never sent on create, not even a masked one: any non-empty
                    // CardNumber aborts here, so a card must arrive as a token or a payment method
                    // id.
                    if (!string.IsNullOrEmpty(customer.CardNumber))
                    {
                        throw new Exception("Stripe card number issue, please contact support");
                    }

                    if (!string.IsNullOrEmpty(customer.TokenID))
                    {                        
                        customerOption.Source = customer.TokenID;                        
                    }

                    if (!string.IsNullOrEmpty(customer.PaymentMethodId))
                    {
                        // Passing PaymentMethod on create attaches it to the new customer, which
                        // lets the same request also make it the invoice default.
                        customerOption.PaymentMethod = customer.PaymentMethodId;
                        customerOption.InvoiceSettings.DefaultPaymentMethod = customer.PaymentMethodId;
                    }

                    Customer = customerService.Create(customerOption);
                    
                    // The new Stripe id is written back into the caller's object, which is the
                    // object the returned tuple carries.
                    customer.Id = Customer.Id;
                }
                else
                {
                    var customerToUpdate = customerService.Get(customer.Id);

                    if (customerToUpdate == null)
                        throw new Exception("Customer not found");

                    CustomerUpdateOptions option = new CustomerUpdateOptions();

                    option.Description = customer.Description;
                    option.Email = customer.Email;
                    option.InvoiceSettings = new CustomerInvoiceSettingsOptions();
                    option.Expand = new List<string> { "sources" };

                    // A masked number from convertCustomer, such as "XXXX XXXX XXXX 4242", starts
                    // with X and is ignored, so a customer read and saved back unchanged passes.
                    // Only an unmasked number reaches the throw below.
                    if (!string.IsNullOrEmpty(customer.TokenID) || (!string.IsNullOrEmpty(customer.CardNumber) && !customer.CardNumber.StartsWith("X")))
                    {
                        if (!string.IsNullOrEmpty(customer.CardNumber))
                        {
                            throw new Exception($"Stripe update card number issue, please contact support");
                        }

                        if (!string.IsNullOrEmpty(customer.TokenID))
                        {
                            option.Source = customer.TokenID;

                            // The token's card becomes the default source; the invoice default
                            // payment method is cleared so that card is the one used.
                            option.InvoiceSettings.DefaultPaymentMethod = "";
                        }
                    }

                    // Stripe accepts a payment method as invoice default only once it is attached
                    // to the customer, so Attach runs first. When a token and a payment method are
                    // both given, this assignment overrides the cleared default set above.
                    if (!string.IsNullOrEmpty(customer.PaymentMethodId))
                    {
                        var attachOptions = new PaymentMethodAttachOptions();
                        attachOptions.Customer = customer.Id;
                        paymentMethodService.Attach(customer.PaymentMethodId, attachOptions);

                        option.InvoiceSettings.DefaultPaymentMethod = customer.PaymentMethodId;
                    }

                    Customer = customerService.Update(customer.Id, option);
                }

                return Tuple.Create(customer, StripeCustomerResultToCustomerResult(Customer));
            }
            catch (Exception e)
            {
                // The exception is logged and then passed on to the caller.
                TraceLogger.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Reads only card sources, so a customer whose card is stored as a payment method gets a
        /// result with every field null. The first card in the source list wins. Expiry numbers
        /// become plain strings, so month 3 gives "3", not "03".
        /// </summary>
        private CustomerResult StripeCustomerResultToCustomerResult(Stripe.Customer Customer)
        {
            var result = new CustomerResult();

            if (Customer.Sources != null && Customer.Sources.Data != null)
            {
                //get the first card of the customer
                if (Customer.Sources.Data.Where(source => source.Object == "card").Where(source => source != null).ToList().Count > 0)
                {
                    var stripeSource = Customer.Sources.Data.Where(source => source.Object == "card").Where(source => source != null).FirstOrDefault();
                    if (stripeSource != null)
                    {
                        var card = (Card)stripeSource;
                        result.CustomerId = card.CustomerId;
                        result.Last4 = card.Last4;
                        result.ExpirationMonth = card.ExpMonth.ToString();
                        result.ExpirationYear = card.ExpYear.ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a SetupIntent for off-session use and returns only its client secret, which the
        /// client side uses to confirm the setup. The returned object's Payment and Status stay
        /// null.
        /// </summary>
        public PaymentIntent SetupPayment()
        {
            PaymentIntent result = new PaymentIntent();

            var option = new SetupIntentCreateOptions();
            option.Usage = "off_session";

            var paymentMethod = setupIntentService.Create(option);

            result.ClientSecret = paymentMethod.ClientSecret;

            return result;
        }

        /// <summary>
        /// Creates and confirms a payment intent in one request. With manual confirmation and
        /// Confirm set, Stripe attempts the charge at once, and an intent that needs authentication
        /// waits for ConfirmPayment.
        /// </summary>
        public PaymentIntent ProcessPayment(string customerId, string invoiceNumber, string paymentMethodId, Payment payment, bool invoiceRun = false)
        {
            TraceLogger.LogTrace("StripePaymentProxy ProcessPayment invoiceNumber " + invoiceNumber);

            try
            {
                var option = new PaymentIntentCreateOptions();
                option.PaymentMethod = paymentMethodId;
                option.Customer = customerId;
                // Amounts are in the currency's smallest unit, e.g. 1999 for 19.99 in a
                // two-decimal currency.
                option.Amount = payment.AmountInCents;
                option.Currency = payment.Currency;
                option.ConfirmationMethod = "manual";
                option.Confirm = true;

                // An invoice run charges without the customer present, so the intent is marked
                // off-session. Otherwise the card is flagged for future off-session use, which
                // later invoice runs need in order to charge it.
                if(invoiceRun)
                    option.OffSession = true;
                else
                    option.SetupFutureUsage = "off_session";

                var stripePayment = paymentIntentService.Create(option);

                // The caller's Payment gets the intent id as its Id, overwriting any earlier
                // value.
                payment.Id = stripePayment.Id;

                PaymentIntent paymentIntent = new PaymentIntent();
                paymentIntent.Payment = payment;

                // Only authentication through Stripe's client SDK returns a client secret and
                // swaps Status for a localized text. Every other outcome passes on Stripe's raw
                // status, such as "succeeded" or "requires_payment_method", so callers must
                // compare against both kinds of value.
                if (stripePayment.Status == "requires_action" && stripePayment.NextAction.Type == "use_stripe_sdk")
                {
                    paymentIntent.Status = Strings.CardAuthenticationRequired;
                    paymentIntent.ClientSecret = stripePayment.ClientSecret;
                }
                else
                {
                    paymentIntent.Status = stripePayment.Status;
                    paymentIntent.ClientSecret = "";
                }                    

                return paymentIntent;
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Confirms an existing intent by id once the client has finished authentication. The
        /// result is mapped exactly as in ProcessPayment, so a second authentication request yields
        /// the localized status and a client secret again.
        /// </summary>
        public PaymentIntent ConfirmPayment(string paymentIntentId, string paymentMethodId, Payment payment)
        {
            try
            {
                var confirmOption = new PaymentIntentConfirmOptions();

                var stripePayment = paymentIntentService.Confirm(paymentIntentId, confirmOption);

                payment.Id = stripePayment.Id;

                PaymentIntent paymentIntent = new PaymentIntent();
                paymentIntent.Payment = payment;

                if (stripePayment.Status == "requires_action" && stripePayment.NextAction.Type == "use_stripe_sdk")
                {
                    paymentIntent.Status = Strings.CardAuthenticationRequired;
                    paymentIntent.ClientSecret = stripePayment.ClientSecret;
                }
                else
                {
                    paymentIntent.Status = stripePayment.Status;
                    paymentIntent.ClientSecret = "";
                }

                return paymentIntent;
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Reads the card's expiry and last four digits from a payment method, turning the expiry
        /// numbers into plain strings as convertCustomer does.
        /// </summary>
        public PaymentMethodCard GetPaymentMethodById(string paymentMethodId)
        {
            var paymentMethod = paymentMethodService.Get(paymentMethodId);

            return new PaymentMethodCard() { CCExpiryMonth = paymentMethod.Card.ExpMonth.ToString(), CCExpiryYear = paymentMethod.Card.ExpYear.ToString(), Last4 = paymentMethod.Card.Last4 };            
        }

        /// <summary>
        /// Returns null for null input. An invoice default payment method takes precedence and
        /// costs one extra request, and the first card source is used only when there is none.
        /// </summary>
        private Customer convertCustomer(Stripe.Customer c)
        {
            if (c == null)
                return null;

            // Balance is in cents, and casting to decimal before dividing keeps the fraction, e.g.
            // 150 gives 1.50 and -2500 gives -25.
            var customer = new Customer()
            {
                Id = c.Id,
                Description = c.Description,
                Email = c.Email,
                Amount = (decimal)c.Balance/ 100
            };

            if (c.InvoiceSettings.DefaultPaymentMethodId != null)
            {
                var paymentMethod = paymentMethodService.Get(c.InvoiceSettings.DefaultPaymentMethodId);

                customer.CardExpirationMonth = paymentMethod.Card.ExpMonth.ToString();
                customer.CardExpirationYear = paymentMethod.Card.ExpYear.ToString();
                // The leading X mask is what UpdateCustomer recognizes and skips on save. The
                // "XXX" placeholder for CardCvc satisfies Customer's Required attribute.
                customer.CardNumber = $"XXXX XXXX XXXX {paymentMethod.Card.Last4}";
                customer.CardCvc = "XXX";
                customer.PaymentMethodId = paymentMethod.Id;
            }
            else if (c.Sources != null && c.Sources.Data != null)
            {
                //get the first card of the customer
                if (c.Sources.Data.Where(source => source.Object == "card").Where(source => source != null).ToList().Count > 0)
                {
                    var stripeSource = c.Sources.Data.Where(source => source.Object == "card").Where(source => source != null).FirstOrDefault();
                    if (stripeSource != null)
                    {
                        var card = (Card)stripeSource;
                        customer.CardName = card.Name;
                        customer.CardExpirationMonth = card.ExpMonth.ToString();
                        customer.CardExpirationYear = card.ExpYear.ToString();
                        customer.CardNumber = $"XXXX XXXX XXXX {card.Last4}";
                    }

                    customer.CardCvc = "XXX";
                    // TokenID is left empty so that saving this customer back does not send a
                    // token as a new source.
                    customer.TokenID = "";
                }
            }

            return customer;
        }

        /// <summary>
        /// Expanding balance_transaction lets Payment.ConvertFromModel fill in the converted amount
        /// and fees, which would otherwise fall back to the charge's own amount. A null charge
        /// yields an empty Payment rather than null.
        /// </summary>
        public Payment GetChargeById(string id)
        {
            TraceLogger.LogTrace("StripePaymentProxy GetChargeById id" + id);

            try
            {
                var model = chargeService.Get(id, new ChargeGetOptions { Expand = new List<string> { "balance_transaction" } });

                var result = new Payment();

                if (model != null)
                {
                    result = Payment.ConvertFromModel(model);
                }

                return result;
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                throw e;
            }
            
        }

        /// <summary>
        /// Collects every paid payout created on or after startDate, then reads each one's
        /// charge-type balance transactions into its Payments. Both lists are read 100 at a time,
        /// using the id of the last item read as the StartingAfter cursor until HasMore is false.
        /// </summary>
        public List<Payout> GetPayouts(DateTime startDate)
        {
            List<Payout> result = new List<Payout>();

            try
            {
                List<Payout> finalStripePayouts = new List<Payout>();

                var stripePayouts = payoutService.List(new PayoutListOptions
                {
                    Status = "paid",
                    Created = new DateRangeOptions()
                    {
                        GreaterThanOrEqual = startDate
                    },
                    Limit = 100
                });

                finalStripePayouts.AddRange(stripePayouts.Data.Select(p => Payout.ConvertFromModel(p)));

                // finalStripePayouts holds every page read so far, so its last entry is the last
                // item of the previous page, which is the cursor the next request needs.
                while (stripePayouts.HasMore)
                {
                    stripePayouts = payoutService.List(new PayoutListOptions
                    {
                        Status = "paid",
                        StartingAfter = finalStripePayouts.LastOrDefault()?.Id,
                        Created = new DateRangeOptions()
                        {
                            GreaterThanOrEqual = startDate
                        },
                        Limit = 100
                    });

                    finalStripePayouts.AddRange(stripePayouts.Data.Select(p => Payout.ConvertFromModel(p)));
                }

                finalStripePayouts.ForEach(payout =>
                {
                    var finalStripeBalanceTransactions = string.Empty;

                    // Expanding data.source gives each transaction its Charge, from which
                    // Payment.ConvertFromModel takes the original amount, currency and payment
                    // intent id.
                    var stripeBalanceTransactions = balanceTransactionService.List(new BalanceTransactionListOptions()
                    {
                        Payout = payout.Id,
                        Expand = new List<string> { "data.source" },
                        Limit = 100,
                        Type = "charge"
                    });

                    payout.Payments.AddRange(stripeBalanceTransactions.Data.Select(p => Payment.ConvertFromModel(p)));

                    // This id is the cursor for the next page of this payout's transactions.
                    finalStripeBalanceTransactions = stripeBalanceTransactions.Data.LastOrDefault()?.Id;

                    while (stripeBalanceTransactions.HasMore)
                    {
                        stripeBalanceTransactions = balanceTransactionService.List(new BalanceTransactionListOptions()
                        {
                            Payout = payout.Id,
                            Expand = new List<string> { "data.source" },
                            Limit = 100,
                            Type = "charge",
                            StartingAfter = finalStripeBalanceTransactions
                        });

                        payout.Payments.AddRange(stripeBalanceTransactions.Data.Select(p => Payment.ConvertFromModel(p)));

                        finalStripeBalanceTransactions = stripeBalanceTransactions.Data.LastOrDefault()?.Id;
                    }

                    // A payout is added only after all its transaction pages are read, in the
                    // order Stripe listed the payouts.
                    result.Add(payout);
                });

                return result;                
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                throw;
            }
        }
    }
}
