/*
 * Reads and writes a subscription's saved card details through one of two payment gateways, chosen
 * by whether the subscription's billing currency is flagged for Stripe, and falls back to eWay
 * otherwise. Both public lookup and update methods first load the subscription and its billing
 * currency from the unit of work. The Stripe path must call SetKey on the shared Stripe proxy
 * before any customer call, because the key depends on the currency. Values move between the
 * neutral PaymentGatewayClient model and gateway entities, with expiry years changed between two
 * and four digits. Payment processing always goes through eWay.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.StripeGateway.Abstract;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using System;
using System.Configuration;


namespace Bralario.Business.Admin.Concrete
{
    public class PaymentGatewayService : IPaymentGatewayService
    {
        /// <summary>
        /// eWay proxy, used for client lookup, client update and every payment call in this class.
        /// </summary>
        private readonly Data.eWay.Abstract.IPaymentGatewayProxy _paymentGatewayProxy;
        /// <summary>
        /// Stripe proxy whose key is set per call from the billing currency's configuration, so it
        /// holds state between SetKey and the calls that follow.
        /// </summary>
        private readonly IStripePaymentProxy _stripeProxy;
        private IDatabaseUnitOfWork _db;

        public PaymentGatewayService(Data.eWay.Abstract.IPaymentGatewayProxy paymentGatewayProxy, IStripePaymentProxy stripeProxy, IDatabaseUnitOfWork db)
        {
            _paymentGatewayProxy = paymentGatewayProxy;
            _stripeProxy = stripeProxy;
            _db = db;
        }

        public PaymentGatewayClient GetClientBySubscriptionId(long subscriptionId)
        {
            // Starts as an eWay client, so an unknown subscription, or an eWay subscription with
            // no gateway id, returns an empty client with only IsEWay set.
            var paymentGatewayClient = new PaymentGatewayClient { IsEWay = true };

            var subscription = _db.Subscriptions.GetById(subscriptionId);
            if(subscription != null)
            {
                var billingCurrency = _db.BillingCurrencies.GetById(subscription.BillingCurrencyId);
                if (billingCurrency != null && billingCurrency.IsStripe)
                {
                    // The billing currency holds the name of an app setting, not the secret
                    // itself; the real value is read from configuration and must be set before
                    // GetCustomer runs.
                    string stripeAccount = ConfigurationManager.AppSettings[billingCurrency.StripeAccount];
                    _stripeProxy.SetKey(stripeAccount);
                    paymentGatewayClient.StripePublishableKey =  ConfigurationManager.AppSettings[billingCurrency.StripePublishableAccount];
                    // Subscription email and name are defaults that are replaced below when a
                    // Stripe customer is found.
                    paymentGatewayClient.Email = subscription.OwnerEmail;
                    paymentGatewayClient.CompanyName = subscription.Name;
                    paymentGatewayClient.IsStripe = true;
                    paymentGatewayClient.IsEWay = false;
                    paymentGatewayClient.Currency = billingCurrency.Currency.ToLower();

                    // With no stored Stripe customer id, the client carries only the publishable
                    // key, currency and subscription defaults.
                    if(!String.IsNullOrEmpty(subscription.StripeGatewayId))
                    {
                        var stripeCustomer = _stripeProxy.GetCustomer(subscription.StripeGatewayId);
                        if (stripeCustomer != null)
                        {
                            paymentGatewayClient.PaymentGatewayId = stripeCustomer.Id;
                            paymentGatewayClient.Email = stripeCustomer.Email;
                            paymentGatewayClient.CompanyName = stripeCustomer.Description;
                            paymentGatewayClient.CCNumber = stripeCustomer.CardNumber;
                            paymentGatewayClient.CCExpiryMonth = stripeCustomer.CardExpirationMonth;
                            paymentGatewayClient.CCExpiryYear = stripeCustomer.CardExpirationYear;
                            paymentGatewayClient.CVN = stripeCustomer.CardCvc;
                            paymentGatewayClient.Token = stripeCustomer.TokenID;
                            paymentGatewayClient.PaymentMethodId = stripeCustomer.PaymentMethodId;
                            // Stripe gives a four-digit year, but the client model uses two
                            // digits, so "2027" becomes "27"; any other length is passed through
                            // unchanged.
                            if(!string.IsNullOrEmpty(paymentGatewayClient.CCExpiryYear) && paymentGatewayClient.CCExpiryYear.Length == 4)
                            {
                                paymentGatewayClient.CCExpiryYear = paymentGatewayClient.CCExpiryYear.Substring(2, 2);
                            }
                        }
                    }
                }
                else
                {
                    if(!String.IsNullOrEmpty(subscription.EWayGatewayId))
                    {
                        // The stored eWay id is text and is parsed to a long here, so a
                        // non-numeric value throws a FormatException instead of returning an empty
                        // client.
                        var eWayClient = _paymentGatewayProxy.GetClientByManagedID(Int64.Parse(subscription.EWayGatewayId));
                        if(eWayClient != null)
                        {
                            paymentGatewayClient.CompanyName = eWayClient.Company;
                            // The id comes from the subscription, not from the eWay response.
                            paymentGatewayClient.PaymentGatewayId = subscription.EWayGatewayId;
                            paymentGatewayClient.Salutation = eWayClient.Title;
                            paymentGatewayClient.FirstName = eWayClient.FirstName;
                            paymentGatewayClient.LastName = eWayClient.LastName;
                            paymentGatewayClient.Country = eWayClient.Country;
                            paymentGatewayClient.CCNameOnCard = eWayClient.CCNameOnCard;
                            paymentGatewayClient.CCNumber = eWayClient.CCNumber;
                            paymentGatewayClient.CCExpiryMonth = eWayClient.CCExpiryMonth;
                            paymentGatewayClient.CCExpiryYear = eWayClient.CCExpiryYear;
                            // eWay supplies no CVN, token or payment method, so these are set to
                            // empty strings instead of being left null.
                            paymentGatewayClient.CVN = string.Empty;
                            paymentGatewayClient.Token = string.Empty;
                            paymentGatewayClient.PaymentMethodId = string.Empty;
                        }
                    }
                }
            }
            
            return paymentGatewayClient;
        }

        /// <summary>
        /// Saves card details to the gateway picked by the subscription's billing currency, writes
        /// the returned gateway id back onto the passed client, then stores the card's expiry month
        /// on the subscription; the same client object is returned, now changed.
        /// </summary>
        public PaymentGatewayClient UpdateClientDetails(long subscriptionId, PaymentGatewayClient paymentGatewayClient)
        {
            var subscription = _db.Subscriptions.GetById(subscriptionId);
            if (subscription != null)
            {
                var billingCurrency = _db.BillingCurrencies.GetById(subscription.BillingCurrencyId);
                if (billingCurrency != null && billingCurrency.IsStripe)
                {
                    string stripeAccount = ConfigurationManager.AppSettings[billingCurrency.StripeAccount];
                    // The key must be set before UpdateCustomer, as in the lookup path.
                    _stripeProxy.SetKey(stripeAccount);

                    // A PaymentGatewayId of "0" becomes an empty Stripe id, so the proxy receives
                    // no existing customer id.
                    var customer = new Data.StripeGateway.Entities.Customer
                    {
                        Id = paymentGatewayClient.PaymentGatewayId == "0" ? "" : paymentGatewayClient.PaymentGatewayId,
                        Email = paymentGatewayClient.Email,
                        Description = paymentGatewayClient.CompanyName,                        
                        CardCvc = paymentGatewayClient.CVN,
                        CardExpirationMonth = paymentGatewayClient.CCExpiryMonth,
                        CardExpirationYear = paymentGatewayClient.CCExpiryYear,
                        CardNumber = paymentGatewayClient.CCNumber,
                        TokenID = paymentGatewayClient.Token,
                        PaymentMethodId = paymentGatewayClient.PaymentMethodId
                    };
                    // Pads a single-digit month for Stripe, for example "7" becomes "07".
                    if(customer.CardExpirationMonth.Length == 1)
                    {
                        customer.CardExpirationMonth = "0" + customer.CardExpirationMonth;
                    }
                    paymentGatewayClient.StripePublishableKey = ConfigurationManager.AppSettings[billingCurrency.StripePublishableAccount];


                    // Normalises the client's year to a trimmed, non-null string; it is read again
                    // later when the subscription expiry date is built.
                    paymentGatewayClient.CCExpiryYear = paymentGatewayClient.CCExpiryYear ?? "";
                    paymentGatewayClient.CCExpiryYear = paymentGatewayClient.CCExpiryYear.Trim();
                    // A four-digit year such as "2029" goes to Stripe as "29" and a two-digit year
                    // is passed as is; any other length leaves the untrimmed value copied when the
                    // customer was built.
                    if (!string.IsNullOrEmpty(paymentGatewayClient.CCExpiryYear) && paymentGatewayClient.CCExpiryYear.Length == 4)
                    {
                        customer.CardExpirationYear = paymentGatewayClient.CCExpiryYear.Substring(2, 2);
                    }
                    else if (!string.IsNullOrEmpty(paymentGatewayClient.CCExpiryYear) && paymentGatewayClient.CCExpiryYear.Length == 2) 
                    {
                        customer.CardExpirationYear = paymentGatewayClient.CCExpiryYear;
                    }

                    //if an existing card is being reused then don't need to go to stripe
                    if (customer.TokenID != "REUSE_EXISTING")
                    {
                        var updatedCustomer = _stripeProxy.UpdateCustomer(customer);
                        // Item1 is the saved customer, whose id replaces the client's id; Item2
                        // describes the stored card and feeds the audit row.
                        paymentGatewayClient.PaymentGatewayId = updatedCustomer.Item1.Id;
                        // The audit row is created in the same unit of work and is saved by the
                        // SaveChanges call that ends this method.
                        AuditPaymentCardDetails(subscriptionId, updatedCustomer.Item2);
                    }

                }
                else
                {
                    // MapClient parses PaymentGatewayId as a long, so this path needs a numeric
                    // id.
                    var eWayClient = MapClient(paymentGatewayClient);
                    eWayClient = _paymentGatewayProxy.UpdateClient(eWayClient);
                    paymentGatewayClient.PaymentGatewayId = eWayClient.ManagedCustomerID.ToString();
                }

                // Runs for both gateways and uses the client's normalised year. A value below 100
                // is taken as 20xx ("29" gives 2029), a larger one is used as is ("2029" gives
                // 2029), and the date is the first of the expiry month.
                _db.Subscriptions.UpdateById(subscriptionId, (s) =>
                {
                    try
                    {
                        int year = 2025;
                        int x = Convert.ToInt32(paymentGatewayClient.CCExpiryYear);
                        if(x < 100) { year = 2000 + x; }
                        else { year = x; }
                        s.CreditCardExpires = new DateTime(year, Convert.ToInt32(paymentGatewayClient.CCExpiryMonth), 1);
                    }
                    catch { s.CreditCardExpires = null; }
                    
                    // Resets the expiry-email flag on every card update, so a new reminder can be
                    // sent for the new card.
                    s.CreditCardExpiryEmailSent = false;
                });

                _db.SaveChanges();
            }

            return paymentGatewayClient;
        }

        /// <summary>
        /// Records the card's last four digits and expiry for the subscription; the expiry date is
        /// set only when both year and month parse as integers, otherwise it is left unset.
        /// </summary>
        private void AuditPaymentCardDetails(long subscriptionId, Data.StripeGateway.Entities.CustomerResult customerResult)
        {
            var paymentCardAudit = new PaymentCardAudit();
            paymentCardAudit.SubscriptionId = subscriptionId;
            paymentCardAudit.CustomerId = customerResult.CustomerId;
            paymentCardAudit.CardLastFourDigits = customerResult.Last4;
            int expiryYear;
            int expiryMonth;
            if(int.TryParse(customerResult.ExpirationYear, out expiryYear) && int.TryParse(customerResult.ExpirationMonth, out expiryMonth))
            {
                paymentCardAudit.CreditCardExpires = new DateTime(expiryYear, expiryMonth, 1);
            }
            _db.PaymentCardAudits.Create(paymentCardAudit);
        }

        /// <summary>
        /// Builds the eWay client entity from the neutral model; PaymentGatewayId must parse as a
        /// long, or a FormatException is thrown.
        /// </summary>
        private Data.eWay.Entities.Client MapClient(PaymentGatewayClient paymentGatewayClient)
        {
            return new Data.eWay.Entities.Client
            {
                Company = paymentGatewayClient.CompanyName,
                ManagedCustomerID = long.Parse(paymentGatewayClient.PaymentGatewayId.ToString()),

                Title = paymentGatewayClient.Salutation,
                FirstName = paymentGatewayClient.FirstName,
                LastName = paymentGatewayClient.LastName,
                Country = paymentGatewayClient.Country,

                CCNameOnCard = paymentGatewayClient.CCNameOnCard,
                CCNumber = paymentGatewayClient.CCNumber,
                CCExpiryMonth = paymentGatewayClient.CCExpiryMonth,
                CCExpiryYear = paymentGatewayClient.CCExpiryYear,
            };
        }

        /// <summary>
        /// Always charges through eWay, whatever the subscription's billing currency.
        /// </summary>
        public Bralario.Data.eWay.Entities.Payment ProcessPayment(PaymentGatewayClient paymentGatewayClient, Data.eWay.Entities.Payment payment)
        {
            var eWayClient = MapClient(paymentGatewayClient);

            return _paymentGatewayProxy.ProcessPayment(eWayClient, payment);
        }

        /// <summary>
        /// Same as ProcessPayment, but passes the card verification value to eWay separately.
        /// </summary>
        public Bralario.Data.eWay.Entities.Payment ProcessPaymentWithCCV(PaymentGatewayClient paymentGatewayClient, Data.eWay.Entities.Payment payment, string ccv)
        {
            var eWayClient = MapClient(paymentGatewayClient);

            return _paymentGatewayProxy.ProcessPaymentWithCCV(eWayClient, payment, ccv);
        }
    }
}
