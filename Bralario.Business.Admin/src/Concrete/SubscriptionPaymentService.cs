/*
 * Prices, creates, charges and settles subscription invoices (subscription payments), and sends
 * the emails tied to them. The renewal and plan-change builders fill a header through
 * CalculatePaymentForSubscriptionDetails, which adds staff and storage lines and works out tax,
 * credit and the card total. Create stores that header and writes its new id back, so
 * DrawDownInvoice can charge it through eWay or Stripe; InvoiceRun chains these steps for expiring
 * subscriptions. A successful charge extends the expiry, records purchase history and sends a paid
 * email. A failed one stores a cleaned error and, during an invoice run, raises the retry count
 * and emails administrators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Collections.Specialized;
using System.Threading;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources.EmailTemplates;
using Bralario.Data.Concrete;
using Microsoft.ApplicationInsights;
using System.Configuration;
using Bralario.Business.Common.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Data.StripeGateway.Abstract;

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// A service to handle subscription payment tasks
    /// </summary>
    public class SubscriptionPaymentService : BaseService, ISubscriptionPaymentService
    {
        #region Fields
        /// <summary>
        /// The unit of work behind every read and write here. Most public methods call SaveChanges
        /// on it themselves, but UpdateSubscriptionPaymentExpiry only changes a tracked entity and
        /// relies on the caller's next SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Table storage unit of work, used here only to schedule emails through its EmailSchedules
        /// and send them with emailSender.
        /// </summary>
        private ITableUnitOfWork _table;
        /// <summary>
        /// Used only to create the purchase history row after a successful draw-down. The separate
        /// _purchaseHistoryService field, of the same interface, serves the lookups of the previous
        /// plan for downgrade invoices.
        /// </summary>
        private readonly IPurchaseHistoryService _purchaseHistory;
        private readonly IPriceLineService _priceLineService;
        private readonly ISubscriptionsService _subscriptionService;
        private IEmailSender emailSender;
        private readonly IAdminTableContext _adminTable;
        private readonly IPaymentGatewayService _paymentGatewayService;
        private readonly IInvoiceStatusService _invoiceStatusService;
        /// <summary>
        /// Stripe client. DrawDownInvoice sets its API key for the subscription's billing currency
        /// before charging.
        /// </summary>
        private IStripePaymentProxy _stripeProxy;
        private readonly IUserIdentityService _userIdentityService;
        private IPurchaseHistoryService _purchaseHistoryService;
        /// <summary>
        /// Source of "now" for expiry, due-date and payment-date arithmetic, so that time can be
        /// supplied from outside.
        /// </summary>
        private readonly IDateTimeProvider _dateTimeProvider;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Instantiates the Subscription Payments service
        /// </summary>
        /// <param name="db">The database unit of work</param>
        /// <param name="emailSender">service to send email </param>
        public SubscriptionPaymentService(IDatabaseUnitOfWork db,
                                          ITableUnitOfWork table,
                                          ICurrentUser currentUser,
                                          IPurchaseHistoryService purchaseHistory,
                                          IPriceLineService priceLineService,                                          
                                          ISubscriptionsService subscriptionService,
                                          IAdminTableContext adminTable,
                                          IPaymentGatewayService paymentGatewayService,
                                          IInvoiceStatusService invoiceStatusService,
                                          IStripePaymentProxy stripeProxy,
                                          IUserIdentityService userIdentityService,
                                          IEmailSender emailSender,
                                          IPurchaseHistoryService purchaseHistoryService,
                                          IDateTimeProvider dateTimeProvider)
            : base(currentUser)
        {
            _db = db;
            _table = table;
            _purchaseHistory = purchaseHistory;
            _priceLineService = priceLineService;
            _subscriptionService = subscriptionService;
            _adminTable = adminTable;
            // The admin table context is given the same current user that is passed to the base
            // service.
            _adminTable.CurrentUser = currentUser;
            _paymentGatewayService = paymentGatewayService;
            _invoiceStatusService = invoiceStatusService;
            _stripeProxy = stripeProxy;
            _userIdentityService = userIdentityService;
            this.emailSender = emailSender;
            _purchaseHistoryService = purchaseHistoryService;
            _dateTimeProvider = dateTimeProvider;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Stores the error text against the payment through the repository and saves straight
        /// away.
        /// </summary>
        public void SetPaymentError(long id, long organisationId, string error)
        {
            _db.SubscriptionPayments.SetPaymentError(id, organisationId, error);
            _db.SaveChanges();
        }

        /// <summary>
        /// Copies the subscription's expiry onto the payment's SubscriptionExpiryDate. Both records
        /// are loaded afresh by id. Nothing is saved here, so the change becomes permanent only at
        /// the caller's next SaveChanges.
        /// </summary>
        private void UpdateSubscriptionPaymentExpiry(long subscriptionPaymentID, long subscriptionID)
        {
            var subscriptionPayment = _db.SubscriptionPayments.Get(subscriptionPaymentID);
            var subscription = _db.Subscriptions.GetById(subscriptionID);
            subscriptionPayment.SubscriptionExpiryDate = subscription.Expiry;
        }

        /// <summary>
        /// Passes straight through to the Stripe proxy. Unlike DrawDownInvoice, it does not set a
        /// currency-specific key first.
        /// </summary>
        public Bralario.Data.StripeGateway.Entities.PaymentIntent SetupPayment()
        {
            return _stripeProxy.SetupPayment();
        }

        /// <summary>
        /// Looks up a stored Stripe card by its payment method id through the proxy.
        /// </summary>
        public Bralario.Data.StripeGateway.Entities.PaymentMethodCard GetPaymentMethodById(string paymentMethodId)
        {
            return _stripeProxy.GetPaymentMethodById(paymentMethodId);
        }

        /// <summary>
        /// Charges one unpaid invoice and returns its header as stored afterwards. cvn is needed
        /// for eWay when the card was not saved for reuse. invoiceRun marks an automated run, which
        /// changes the extension rules, the recorded payer email and the retry handling. A
        /// paymentIntentId, together with a paymentMethodId, confirms a Stripe intent that earlier
        /// needed card authentication. In that authentication case the returned header's PaymentID
        /// holds the intent's client secret.
        /// </summary>
        public SubscriptionPaymentHeader DrawDownInvoice(long id, string cvn, bool invoiceRun = false, string VATNumber = null, 
                                                         string paymentMethodId = null, string paymentIntentId = null)
        {
            // These locals carry the outcome from the gateway block into the finally block and the
            // bookkeeping after it. When the client is neither eWay nor Stripe, success stays
            // false and error stays "Not implemented".
            var subStatusId = 0;
            var subStatus = "";
            var success = false;
            var error = "Not implemented";
            var paymentId = "";

            var subscriptionPayment = GetSubscriptionPaymentById(id);

            // The guards run in this order: missing payment, already paid, inactive (for example a
            // credited invoice), missing gateway customer, invalid card, then an eWay card not
            // saved and no CVN given. Each one throws before any gateway is called.
            if (subscriptionPayment == null)
            {
                throw new ValidationException("Subscription Payment not found");
            }

            if (subscriptionPayment.IsPaid)
            {
                throw new Exception(Bralario.L10n.Strings.AlreadyPaid);
            }

            if (!subscriptionPayment.IsActive)
            {
                throw new ValidationException("Subscription payment status does not allow for payments to be made");
            }

            var subscription = _subscriptionService.GetSubscription(subscriptionPayment.SubscriptionId);
            var paymentDetails = _paymentGatewayService.GetClientBySubscriptionId(subscription.Id);

            if (string.IsNullOrEmpty(paymentDetails.PaymentGatewayId))
            {
                throw new ValidationException(string.Format("Credit Card details have not been entered for '{0}'", subscription.Name));
            }

            // Expiry year and month are stored as text and compared as numbers with the two-digit
            // current year ("yy") and the current month. A year below the current one fails. A
            // card in the current year fails only if its month is earlier, so a card expiring this
            // month still passes. An empty card number also fails.
            if(string.IsNullOrEmpty(paymentDetails.CCNumber) ||
                (paymentDetails.CCExpiryYear.ToInt() < _dateTimeProvider.UtcNow.ToString("yy").ToInt() ||
                (paymentDetails.CCExpiryYear == _dateTimeProvider.UtcNow.ToString("yy") && paymentDetails.CCExpiryMonth.ToInt() < _dateTimeProvider.UtcNow.Month)))
            {
                throw new ValidationException(string.Format("Credit Card is not valid for '{0}'", subscription.Name));
            }

            // eWay can charge without a CVN only when the subscription kept the card for future
            // payments. Stripe clients skip this check.
            if(paymentDetails.IsEWay && !subscription.SaveForFuturePayment && string.IsNullOrEmpty(cvn))
            {
                throw new ValidationException(string.Format("Credit Card was not saved for re-use '{0}'", subscription.Name));
            }

            // The finally block runs once the gateway step ends, whether normally or by exception,
            // but acts only when success is true. An exception from the eWay calls therefore
            // leaves the subscription unchanged and propagates after the finally block.
            try
            {
                // A zero or negative card total means credit covered the invoice. No gateway is
                // called; the else branch below records the success.
                if (subscriptionPayment.TotalForCreditCard > decimal.Zero)
                {                    
                    if (paymentDetails.IsEWay)
                    {
                        // The amount is passed through a decimal-to-string-to-decimal round trip.
                        // The due date and invoice number travel with the charge.
                        var payment = new Bralario.Data.eWay.Entities.Payment()
                        {
                            Amount = decimal.Parse(subscriptionPayment.TotalForCreditCard.ToString()),
                            Comments = string.Empty,
                            Date = subscriptionPayment.DueDate,
                            InvoiceNumber = subscriptionPayment.InvoiceNumber
                        };

                        // With no CVN the stored card is charged; otherwise the CVN is sent with
                        // the charge.
                        if (string.IsNullOrEmpty(cvn))
                        {
                            payment = _paymentGatewayService.ProcessPayment(paymentDetails, payment);
                        }
                        else
                        {
                            payment = _paymentGatewayService.ProcessPaymentWithCCV(paymentDetails, payment, cvn);
                        }

                        success = payment.WasSuccessful;
                        error = payment.Error;
                        paymentId = payment.PaymentID;
                    }
                    else if (paymentDetails.IsStripe)
                    {
                        // Stripe errors are caught here and become a failed outcome carrying the
                        // exception message. Unlike eWay errors, they never leave DrawDownInvoice
                        // as exceptions.
                        try
                        {
                            var currency = _db.BillingCurrencies.GetById(subscription.BillingCurrencyId);

                            if (currency == null)
                            {
                                throw new Exception("Subscription billing currency not found");
                            }

                            // Each billing currency names an appSettings key that holds the Stripe
                            // key for its account. The proxy must be keyed before any of the calls
                            // below.
                            _stripeProxy.SetKey(ConfigurationManager.AppSettings[currency.StripeAccount]);

                            Bralario.Data.StripeGateway.Entities.PaymentIntent intent;

                            // The amount is converted to whole cents, and the int cast truncates:
                            // 49.99 becomes 4999, while 10.005 would become 1000 rather than 1001.
                            var payment = new Bralario.Data.StripeGateway.Entities.Payment()
                            {
                                AmountInCents = (int)(subscriptionPayment.TotalForCreditCard * Convert.ToDecimal(100.00)),
                                Currency = paymentDetails.Currency
                            };

                            // A supplied intent id means this is the second call, made after the
                            // customer authenticated the card. The existing intent is confirmed
                            // instead of a new one being created.
                            if (!string.IsNullOrEmpty(paymentIntentId))
                            {
                                intent = _stripeProxy.ConfirmPayment(paymentIntentId, paymentMethodId, payment);
                            }
                            else
                            {
                                // When no payment method is given, the customer's default method
                                // stored at Stripe is used if there is one; otherwise the null id
                                // is passed on.
                                if (string.IsNullOrEmpty(paymentMethodId) && !string.IsNullOrEmpty(paymentDetails.PaymentGatewayId))
                                {
                                    var customer = _stripeProxy.GetCustomer(paymentDetails.PaymentGatewayId);

                                    if (!string.IsNullOrEmpty(customer.PaymentMethodId))
                                    {
                                        paymentMethodId = customer.PaymentMethodId;
                                    }
                                }

                                intent = _stripeProxy.ProcessPayment(paymentDetails.PaymentGatewayId, subscriptionPayment.InvoiceNumber, paymentMethodId, payment, invoiceRun);
                            }

                            // An intent that needs authentication is a non-success whose error
                            // equals the status string. paymentId then holds the client secret
                            // instead of a payment id, and the end of this method copies it into
                            // the returned header so the caller can complete authentication and
                            // call again with the intent id.
                            if (intent.Status == Strings.CardAuthenticationRequired)
                            {
                                success = false;
                                error = intent.Status;
                                paymentId = intent.ClientSecret;
                            }
                            else
                            {
                                success = true;
                                error = "";
                                paymentId = intent.Payment.Id;
                            }
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            error = ex.Message;
                        }
                    }
                }
                else
                {
                    // An invoice fully covered by credit succeeds with a made-up payment id built
                    // from the invoice number; invoice 1042 gives "Total covered by credit_1042".
                    success = true;
                    error = "";
                    paymentId = "Total covered by credit_" + subscriptionPayment.InvoiceNumber;
                }
            }
            finally
            {
                if (success)
                {
                    // Lapsed subscription: it is flagged Reactivated. If it is still in its grace
                    // period the month is added to the old expiry. Otherwise the month is added to
                    // now, so a payment made long after lapse starts a full month from the payment
                    // time.
                    if (subscription.ExpiredExcludingGracePeriod)
                    {
                        //Last renewal date needs to be set to now.
                        subscription.Reactivated = true;

                        var date = _dateTimeProvider.UtcNow;
                        DateTime newExpiry;
                        if (subscription.InGracePeriod)
                        {
                            newExpiry = subscription.Expiry.AddMonths(1);
                        }
                        else
                        {
                            newExpiry = date.AddMonths(1);
                        }

                        // Both the stored row and the in-memory copy get the new dates. After
                        // saving, the subscription is loaded again from the service before the
                        // payment's expiry snapshot is taken.
                        _db.Subscriptions.UpdateById(subscription.Id, s =>
                        {
                            s.Expiry = newExpiry;
                            s.LastRenewalDate = date;
                        });
                        subscription.Expiry = newExpiry;
                        subscription.LastRenewalDate = date;

                        _db.SaveChanges();

                        subscription = _subscriptionService.GetSubscription(subscriptionPayment.SubscriptionId);

                        UpdateSubscriptionPaymentExpiry(id, subscription.Id);
                    }
                    else if (subscription.IsTrial)
                    {
                        // Trial case: a month is added to the stored expiry, which also becomes
                        // the last renewal date. PlannedTrialExpiry records where the trial would
                        // have ended, but only when the invoice's product is not a trial product.
                        _db.Subscriptions.UpdateById(subscription.Id, s =>
                        {
                            if (subscription.IsTrial && !WellKnownData.IsTrial(subscriptionPayment.ProductId))
                            {
                                s.PlannedTrialExpiry = s.Expiry;
                            }

                            s.LastRenewalDate = s.Expiry;
                            s.Expiry = s.Expiry.AddMonths(1);
                        });
                        _db.SaveChanges();

                        UpdateSubscriptionPaymentExpiry(id, subscription.Id);
                    }
                    else if (!subscriptionPayment.IsSubscriptionPlanChange || invoiceRun)
                    {
                        // Ordinary renewal, which is skipped for plan-change invoices paid outside
                        // an invoice run. The old expiry becomes the last renewal date and the
                        // expiry moves one month on, for example from the 10th of one month to the
                        // 10th of the next. There is no SaveChanges here; the one after the
                        // invoice is marked paid saves it.
                        var origExpiry = subscription.Expiry;
                        var newExpiry = subscription.Expiry.AddMonths(1);
                        _db.Subscriptions.UpdateById(subscription.Id, s =>
                        {
                            s.LastRenewalDate = origExpiry;
                            s.Expiry = newExpiry;
                        });
                        subscription.LastRenewalDate = origExpiry;
                        subscription.Expiry = newExpiry;
                        
                        UpdateSubscriptionPaymentExpiry(id, subscription.Id);
                    }
                }
            }

            if (success)
            {
                if (subscriptionPayment.TotalForCreditCard > decimal.Zero)
                {
                    var message = string.Format("Credit Card was drawn down for '{0}' against invoice # '{1}'", subscription.Name, subscriptionPayment.InvoiceNumber);
                }
            }
            else
            {
                var message = string.Format("Credit Card failed drawn down for '{0}' : {1}", subscription.Name, error);
            }
            
            if (success)
            {
                _db.SubscriptionPayments.DrawDownPaymentSuccessul(subscriptionPayment.Id, subscriptionPayment.SubscriptionId, paymentId, subscription, (invoice) =>
                {
                    invoice.VATNumber = VATNumber;
                    invoice.InvoiceEmail = subscription.OwnerEmail;
                    if (!invoiceRun)
                    {
                        invoice.PaymentEmailUsed = CurrentUser.UserEmail;
                    }
                    else
                    {
                        invoice.PaymentEmailUsed = "developer@vendor.example";
                    }
                    invoice.PaymentCreditCardUsed = paymentDetails.CCNumber;
                    invoice.IsAutoGenerated = invoiceRun;
                });
            }
            else
            {
                // A failure stores the cleaned error text on the invoice. Either branch is written
                // by the single SaveChanges that follows.
                error = CleanUpPaymentErrorString(error);
                _db.SubscriptionPayments.SetPaymentError(subscriptionPayment.Id, subscriptionPayment.SubscriptionId, error);
            }

            _db.SaveChanges();

            // Only automated runs count retries and email administrators about a failure. A failed
            // interactive attempt just leaves the error on the invoice.
            if (!success && invoiceRun)
            {                
                // The count is based on the subscription as loaded during this call, so a stored 2
                // becomes 3. InvoiceRun skips the subscription once this count reaches the
                // grace-period day count.
                var retryCount = subscription.PaymentRetry + 1;
                _subscriptionService.UpdatePaymentRetryCountError(subscription.Id, retryCount, error);
                TraceLogger.LogTrace("Updated payment retry count to " + retryCount.ToString() + " for subscription " + subscription.Id.ToString());               

                CreditCardFailedEmail(subscriptionPayment.Id);
            }
            else if (success)
            {
                // The purchase history status is picked in priority order: reactivated, trial,
                // plan change, then plain renewal.
                if (subscription.Reactivated)
                {
                    subStatusId = (int)WellKnownConstants.SubscriptionStatus.Reactivated;
                    subStatus = WellKnownConstants.SubscriptionStatus.Reactivated.ToString();                    
                }
                else if (subscription.IsTrial)
                {
                    subStatusId = (int)WellKnownConstants.SubscriptionStatus.Trial;
                    subStatus = WellKnownConstants.SubscriptionStatus.Trial.ToString();
                }
                else if (subscriptionPayment.IsSubscriptionPlanChange)
                {
                    subStatusId = (int)WellKnownConstants.SubscriptionStatus.UpGrade;
                    subStatus = WellKnownConstants.SubscriptionStatus.UpGrade.ToString();
                }
                else
                {
                    subStatusId = (int)WellKnownConstants.SubscriptionStatus.Renewed;
                    subStatus = WellKnownConstants.SubscriptionStatus.Renewed.ToString();
                }

                // The history row takes a snapshot of the invoice's product, staff, storage, price
                // line and currency, dated at the time of payment.
                _purchaseHistory.Create(new PurchaseHistory
                {
                    SubscriptionId = subscription.Id,
                    ProductId = subscriptionPayment.ProductId,
                    Staff = subscriptionPayment.Staff,
                    StorageSpace = subscriptionPayment.StorageSpaceGB,
                    PurchasedStorageGB = subscriptionPayment.PurchasedStorageGB,
                    FreeStorageGB = subscriptionPayment.FreeStorageGB,
                    EffectiveDate = _dateTimeProvider.UtcNow,
                    PriceLineId = subscriptionPayment.PriceLineId,
                    BillingCurrencyId = subscriptionPayment.BillingCurrencyId,
                    SubscriptionStatusId = subStatusId,
                    SubscriptionStatus = subStatus,
                    SubscriptionPaymentId = subscriptionPayment.Id
                }, true);

                // A paid invoice clears the retry counter and error. The subscription's product,
                // price line, staff and storage are then set to what the invoice bought.
                _subscriptionService.UpdatePaymentRetryCountError(subscription.Id, 0, "");                                
                _db.Subscriptions.UpdateAccount(subscription.Id, subscriptionPayment.ProductId, subscriptionPayment.PriceLineId, subscriptionPayment.Staff, subscriptionPayment.PurchasedStorageGB, subscriptionPayment.FreeStorageGB, null);
                _db.SaveChanges();

                // The current user's cached organisation list is reset so the changed plan shows.
                // SendInvoicePaidEmail runs last and throws if the email fails, when all data is
                // already saved.
                _db.Organisations.ResetUserActiveOrganisationsCache(CurrentUser.UserName);
                SendInvoicePaidEmail(subscriptionPayment.Id);     
            }

            // The header is read again so the caller receives the paid or errored state as stored.
            var spHeader = GetSubscriptionPaymentById(id);

            if (!success && error == Strings.CardAuthenticationRequired)
            {
                spHeader.PaymentID = paymentId;
            }

            return spHeader;

        }


        /// <summary>
        /// Removes each character that parses as a digit 1 to 9, then every ", ". The digit 0
        /// stays, because parsing it yields the same 0 that a failed parse leaves. Example: "Error
        /// 51, declined" becomes "Error , declined" and then "Error declined". Null or empty input
        /// returns "".
        /// </summary>
        private string CleanUpPaymentErrorString(string strRawValue)
        {
            var strErrorString = string.Empty;

            if (string.IsNullOrEmpty(strRawValue))
            {
                return strErrorString;
            }

            foreach (var digit in strRawValue.ToCharArray())
            {
                int d = 0;
                int.TryParse(digit.ToString(), out d);

                if (d == 0)
                {
                    strErrorString += digit.ToString();
                }                                
            }

            return strErrorString.Replace(", ", "");
        }
        /// <summary>
        /// Stores a header as a new active, unpaid invoice with the next invoice number, money
        /// values rounded to two places and its lines copied. subscriptionLength is the number of
        /// days the invoice covers, and it divides the subtotal into daily amounts.
        /// </summary>
        public Bralario.Models.SubscriptionPayment Create(SubscriptionPaymentHeader subscriptionPaymentHeader, long subscriptionLength)
        {
            // A zero or negative length falls back to the number of days in the current month.
            if (subscriptionLength <= 0)
            {
                subscriptionLength = DateTime.DaysInMonth(_dateTimeProvider.UtcNow.Year, DateTime.UtcNow.Month);
            }

            // Daily amounts: a SubTotal of 93 over 31 days gives 3.0000. PaidDailyAmount is
            // clamped at zero for a negative subtotal, while RequiredDailyAmount keeps the sign.
            var subscriptionPayment = new Bralario.Models.SubscriptionPayment
            {
                InvoiceNumber = _db.SubscriptionPayments.GetNextPaymentNumber(),
                SubscriptionId = subscriptionPaymentHeader.SubscriptionId,
                BillingCurrencyId = subscriptionPaymentHeader.BillingCurrencyId,
                DueDate = subscriptionPaymentHeader.DueDate,
                IsActive = true,
                IsPaid = false,
                IsPaidWithCreditCard = false,
                Address = subscriptionPaymentHeader.Address,
                Suburb = subscriptionPaymentHeader.Suburb,
                State = subscriptionPaymentHeader.State,
                PostCode = subscriptionPaymentHeader.PostCode,
                Country = subscriptionPaymentHeader.Country,
                Phone = subscriptionPaymentHeader.Phone,
                SubTotal = Math.Round(subscriptionPaymentHeader.SubTotal, 2),
                TaxPercentage = subscriptionPaymentHeader.TaxPercentage,
                TaxAmount = Math.Round(subscriptionPaymentHeader.TaxAmount, 2),
                Total = Math.Round(subscriptionPaymentHeader.Total, 2),
                CreditApplied = Math.Round(subscriptionPaymentHeader.CreditApplied, 2),
                CreditCardSurchargePercentage = subscriptionPaymentHeader.CreditCardSurchargePercentage,
                CreditCardSurchargeAmount = Math.Round(subscriptionPaymentHeader.CreditCardSurchargeAmount, 2),
                TotalForCreditCard = Math.Round(subscriptionPaymentHeader.TotalForCreditCard, 2),
                SubscriptionModified = subscriptionPaymentHeader.SubscriptionModified,
                ProductId = subscriptionPaymentHeader.ProductId,
                Staff = subscriptionPaymentHeader.Staff,
                Storage = subscriptionPaymentHeader.StorageSpaceGB,
                PurchasedStorageGB = subscriptionPaymentHeader.PurchasedStorageGB,
                FreeStorageGB = subscriptionPaymentHeader.FreeStorageGB,
                IsAutoGenerated = subscriptionPaymentHeader.IsAutoGenerated,
                PriceLineId = subscriptionPaymentHeader.PriceLineId,
                IsDownGrade = subscriptionPaymentHeader.IsDownGrade,
                PaidDailyAmount = Math.Max(0, Math.Round(subscriptionPaymentHeader.SubTotal / subscriptionLength, 4)),
                RequiredDailyAmount = Math.Round(subscriptionPaymentHeader.SubTotal / subscriptionLength, 4),
                SubscriptionPaymentLines = subscriptionPaymentHeader.SubscriptionPaymentLineDetails.Select(l => new Bralario.Models.SubscriptionPaymentLine
                {
                    OrganisationId = 0,
                    Units = l.Units,
                    UnitPrice = l.UnitPrice,
                    UnitDescription = l.UnitDescrition,
                    Amount = l.Amount,
                    AmountProrata = l.AmountProrata,
                    AmountChangeMonthly = l.AmountChangeMonthly,
                    UnitChange = l.UnitChange
                }).ToList(),
            };

            var data = _db.SubscriptionPayments.Create(subscriptionPayment);

            _db.SaveChanges();

            // The new id is written back into the caller's header. InvoiceRun relies on this to
            // charge the invoice it just created.
            subscriptionPaymentHeader.Id = data.Id;

            // The returned entity is the one built above, not the repository's return value.
            return subscriptionPayment;

        }
        public void DeleteById(long id)
        {
            _db.SubscriptionPayments.DeleteById(id);
            _db.SaveChanges();
        }

        /// <summary>
        /// Negates a value for credit documents: 12.50 becomes -12.50 and -3 becomes 3.
        /// </summary>
        private decimal CreditValue(decimal value)
        {
            return -1 * value;
        }

        /// <summary>
        /// Cancels an invoice by making it inactive and unpaid, which makes DrawDownInvoice reject
        /// it from then on.
        /// </summary>
        public void CreditById(long id)
        {
            var subscriptionPayment = _db.SubscriptionPayments.Get(id);

            subscriptionPayment.IsActive = false;
            subscriptionPayment.IsPaid = false;
            _db.SubscriptionPayments.Update(subscriptionPayment);
            _db.SaveChanges();

            var invoiceHeader = GetSubscriptionPaymentById(id);

            // The credit document copies the original's address, due date and currency under the
            // invoice number prefixed with C (1042 becomes C1042). Every amount and percentage is
            // negated, and unit changes are reversed, with a missing change becoming 0.
            var invoiceCredit = new Bralario.Models.SubscriptionPayment();
            invoiceCredit.InvoiceNumber = string.Format("C{0}", invoiceHeader.InvoiceNumber);
            invoiceCredit.SubscriptionId = invoiceHeader.SubscriptionId;
            invoiceCredit.Address = invoiceHeader.Address;
            invoiceCredit.Suburb = invoiceHeader.Suburb;
            invoiceCredit.State = invoiceHeader.State;
            invoiceCredit.PostCode = invoiceHeader.PostCode;
            invoiceCredit.Country = invoiceHeader.Country;
            invoiceCredit.Phone = invoiceHeader.Phone;
            invoiceCredit.DueDate = invoiceHeader.DueDate;
            invoiceCredit.IsActive = false;
            invoiceCredit.IsPaid = false;
            invoiceCredit.IsPaidWithCreditCard = false;
            invoiceCredit.BillingCurrencyId = invoiceHeader.BillingCurrencyId;
            invoiceCredit.SubTotal = CreditValue(invoiceHeader.SubTotal);
            invoiceCredit.TaxPercentage = CreditValue(invoiceHeader.TaxPercentage);
            invoiceCredit.Total = CreditValue(invoiceHeader.Total);
            invoiceCredit.TaxAmount = CreditValue(invoiceHeader.TaxAmount);
            invoiceCredit.CreditCardSurchargePercentage = CreditValue(invoiceHeader.CreditCardSurchargePercentage);
            invoiceCredit.CreditCardSurchargeAmount = CreditValue(invoiceHeader.CreditCardSurchargeAmount);
            invoiceCredit.TotalForCreditCard = CreditValue(invoiceHeader.TotalForCreditCard);

            invoiceCredit.SubscriptionPaymentLines = invoiceHeader.SubscriptionPaymentLineDetails.Select(p => new Bralario.Models.SubscriptionPaymentLine()
            {
                Amount = CreditValue(p.Amount),
                AmountChangeMonthly = CreditValue(p.AmountChangeMonthly),
                UnitDescription = p.UnitDescrition,
                UnitPrice = CreditValue(p.UnitPrice),
                Units = p.Units,
                UnitChange = p.UnitChange.HasValue ? -1 * p.UnitChange.Value : 0
            }).ToList();

            _db.SaveChanges();
        }

        /// <summary>
        /// Get subscription payments by criteria
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IPagingList<SubscriptionPaymentHeader> GetAllSupscriptionPaymentsByCriteria(SubscriptionPaymentCriteria criteria)
        {
            // Each row on the page gets its term status, colour and description from the invoice
            // status service, and its product name from one product lookup per row.
            var data =_db.SubscriptionPayments.GetAllSubscriptionPaymentsByCriteria(criteria);
            foreach (SubscriptionPaymentHeader subcriptionPayment in data.Items)
            {
                AccountInvoiceStatus invoiceStatus = _invoiceStatusService.GetInvoiceTerm(subcriptionPayment);
                subcriptionPayment.Status = invoiceStatus.Status;
                subcriptionPayment.Color = invoiceStatus.Color;
                subcriptionPayment.Description = invoiceStatus.Description;
                subcriptionPayment.ProductName = _db.Products.GetByProductId(subcriptionPayment.ProductId).ProductName;
            }
            return data;
        }

        /// <summary>
        /// Get all the credit used 
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IList<SubscriptionPaymentHeader> GetCreditUsedExcelReport(SubscriptionPaymentCreditUsedCriteria criteria)
        {
            
             return _db.SubscriptionPayments.GetCreditUsedExcelReport(criteria);            
        }

        /// <summary>
        /// Get all the credit used by criteria
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IPagingList<SubscriptionPaymentHeader> GetCreditUsedReport(SubscriptionPaymentCreditUsedCriteria criteria)
        {
            return _db.SubscriptionPayments.GetCreditUsedReport(criteria);
        }


        /// <summary>
        /// Emails every subscription administrator that an invoice's card charge failed. The thread
        /// culture is switched to the first active organisation's culture while the email is built
        /// and restored in the finally block. A non-null testingEmail replaces the whole recipient
        /// list with that single address.
        /// </summary>
        public void CreditCardFailedEmail(long id, string testingEmail = null)
        {
            var savedCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Beware shenanigans due to email/invoice generation coming from external components/processes
                var invoice = GetSubscriptionPaymentById(id);
                var invoiceEmail = new Bralario.Resources.EmailTemplates.SubscriptionPayment();
                if (invoice != null)
                {
                    var subscription = _subscriptionService.GetSubscription(invoice.SubscriptionId);
                    // Culture and owner name come from the active organisation with the lowest id.
                    // The owner's first name is only a starting value, because each recipient's
                    // own name overwrites it below.
                    if (subscription.Organisations.Count > 0)
                    {
                        var organisation = subscription.Organisations.Where(o => o.IsActive).OrderBy(o => o.Id).FirstOrDefault();
                        var organisationCulture = new CultureInfo(organisation.CultureId);
                        Thread.CurrentThread.CurrentCulture = organisationCulture;
                        var owner = _db.Contacts.GetByEmail(organisation.Id, subscription.OwnerEmail);
                        if (owner != null)
                        {
                            invoiceEmail.OwnerName = owner.FirstName;
                        }
                    }

                    // Pick name of first active organisation 
                    var org = subscription.Organisations.Where(o => o.IsActive).OrderBy(o => o.Id).FirstOrDefault();

                    //Create Url
                    invoiceEmail.Url = string.Format("{0}/Organisation/{1}/Subscription", _subscriptionService.GetWebsiteURL(), org.Slug);
                    // The subscription page link uses the organisation slug.
                    invoiceEmail.OrganisationName = org.Name;

                    var currency = _db.BillingCurrencies.GetById(invoice.BillingCurrencyId);
                    invoiceEmail.Symbol = currency.Symbol;
                    invoiceEmail.Currency = currency.Currency;

                    invoiceEmail.ErrorMessage = invoice.PaymentError;
                    invoiceEmail.TotalAmount = invoice.TotalForCreditCard;
                    // The due date is formatted under the organisation culture set above, so month
                    // abbreviations follow that culture.
                    invoiceEmail.ExpiryDateString = invoice.DueDate.ToString("dd-MMM-yyyy");
                    invoiceEmail.OwnerEmail = subscription.OwnerEmail;
                }

                // Administrators are keyed by name. A NameValueCollection keeps several emails
                // under one name, and the loops below visit every email under every name.
                var emailAddressess = _subscriptionService.GetAdministrators(invoice.SubscriptionId).Select(Contact => Contact).ToList();

                NameValueCollection nameAndEmailMap = new NameValueCollection();
                emailAddressess.ForEach(eachAdministrator => nameAndEmailMap.Add(eachAdministrator.Name, eachAdministrator.Email));
                
                if (testingEmail != null)
                {
                    nameAndEmailMap.Clear();
                    nameAndEmailMap.Add("Test User", testingEmail);
                }

                foreach (var name in nameAndEmailMap.AllKeys)
                {
                    foreach (var email in nameAndEmailMap.GetValues(name))
                    {
                        // Each recipient gets its own rendering with its own name and email. A
                        // failure for one recipient is rethrown, so any recipients after it
                        // receive nothing.
                        try
                        {                            
                            invoiceEmail.OwnerName = name;
                            invoiceEmail.OwnerEmail = email;
                            var message = TemplateBuilder.RenderFromResource("CreditCardFailed", invoiceEmail, "_BaseLayoutForPayments");

                            _table.EmailSchedules.ScheduleForStandalone(email, Bralario.L10n.Strings.SubscriptionPaymentFailed, message);
                            _table.EmailSchedules.Send(emailSender);
                        }
                        catch (Exception ex)
                        {
                            Bralario.Infrastructure.TraceLogger.LogException(ex);
                            throw new Exception("An error has occured while trying to resend the invoice email");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the inner rethrow, is logged and replaced by a generic
                // exception, so callers only see that message.
                Bralario.Infrastructure.TraceLogger.LogException(ex);
                throw new Exception("An error has occured while trying to send the paid email");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = savedCulture;
            }
        }

        /// <summary>
        /// Copies header fields into the invoice email model. Staff, storage and product name are
        /// filled only for headers that changed the subscription, and line units are cast to int.
        /// </summary>
        private Bralario.Resources.EmailTemplates.Invoice PrepareEmail(SubscriptionPaymentHeader subscriptionPaymentHeader)
        {
            var invoice = new Bralario.Resources.EmailTemplates.Invoice();

            invoice.OrganisationName = subscriptionPaymentHeader.OrganisationName;
            invoice.Address = subscriptionPaymentHeader.Address.ToString();
            invoice.State = subscriptionPaymentHeader.State;
            invoice.Suburb = subscriptionPaymentHeader.Suburb;
            invoice.PostCode = subscriptionPaymentHeader.PostCode;
            invoice.Country = subscriptionPaymentHeader.Country;
            invoice.Currency = subscriptionPaymentHeader.Currency;
            invoice.Phone = subscriptionPaymentHeader.Phone;
            invoice.InvoiceNumber = subscriptionPaymentHeader.InvoiceNumber;
            invoice.DueDate = subscriptionPaymentHeader.DueDate;
            invoice.SubTotal = subscriptionPaymentHeader.SubTotal;
            invoice.TaxAmount = subscriptionPaymentHeader.TaxAmount;
            invoice.TaxPercentage = subscriptionPaymentHeader.TaxPercentage;
            invoice.Total = subscriptionPaymentHeader.Total;
            invoice.TotalForCreditCard = subscriptionPaymentHeader.TotalForCreditCard;
            invoice.CreditCardSurchargeAmount = subscriptionPaymentHeader.CreditCardSurchargeAmount;
            invoice.CreditCardSurchargePercentage = subscriptionPaymentHeader.CreditCardSurchargePercentage;
            invoice.IsActive = subscriptionPaymentHeader.IsActive;
            invoice.IsPaid = subscriptionPaymentHeader.IsPaid;
            invoice.IsPaidWithCreditCard = subscriptionPaymentHeader.IsPaidWithCreditCard;

            if (subscriptionPaymentHeader.SubscriptionModified)
            {
                invoice.SubscriptionModified = subscriptionPaymentHeader.SubscriptionModified;
                invoice.Staff = subscriptionPaymentHeader.Staff;
                invoice.Storage = subscriptionPaymentHeader.StorageSpaceGB;
                invoice.ProductName = subscriptionPaymentHeader.ProductName;
            }

            foreach (var line in subscriptionPaymentHeader.SubscriptionPaymentLineDetails)
            {
                invoice.InvoiceLines.Add(new Bralario.Resources.EmailTemplates.InvoiceLine
                {
                    Units = (int)line.Units,
                    UnitPrice = line.UnitPrice,
                    UnitDescrition = line.UnitDescrition,
                    Amount = line.Amount,
                });

            }

            return invoice;
        }

        /// <summary>
        /// Recomputes tax, surcharge, total and card total on a header from its SubTotal. Example:
        /// SubTotal 100, tax 10%, a 2% surcharge that includes tax, and credit 30 give TaxAmount
        /// 10, surcharge 2.20, Total 110, TotalForCreditCard 82.20 and CreditApplied 30.
        /// </summary>
        public SubscriptionPaymentHeader ApplyTaxAndCreditsOnInvoice(SubscriptionPaymentHeader subscriptionPaymentHeader)
        {
            var subscription = _subscriptionService.GetSubscription(subscriptionPaymentHeader.SubscriptionId);

            var currency = _db.BillingCurrencies.GetById(subscription.BillingCurrencyId);

            // Customers charged VAT pay a fixed 20%; others pay the currency's rate. With a zero
            // rate, the header keeps whatever tax values it already had.
            var tax = ShouldChargeVAT(subscription) ? 20m : currency.TaxRatePercentage;
            if (tax > 0)
            {
                subscriptionPaymentHeader.TaxPercentage = tax;
                subscriptionPaymentHeader.TaxAmount = Math.Round(((subscriptionPaymentHeader.SubTotal * subscriptionPaymentHeader.TaxPercentage) / 100), 2);
            }

            subscriptionPaymentHeader.CreditCardSurchargePercentage = currency.CreditCardSurCharge;

            // The surcharge is taken on subtotal plus tax, or on the subtotal alone, depending on
            // the currency setting.
            if (currency.SurchargeIncludesTax)
            {
                subscriptionPaymentHeader.CreditCardSurchargeAmount = Math.Round(((subscriptionPaymentHeader.TaxAmount + subscriptionPaymentHeader.SubTotal) * subscriptionPaymentHeader.CreditCardSurchargePercentage / 100), 2);
            }
            else
            {
                subscriptionPaymentHeader.CreditCardSurchargeAmount = Math.Round(((subscriptionPaymentHeader.SubTotal) * subscriptionPaymentHeader.CreditCardSurchargePercentage / 100), 2);

            }
            subscriptionPaymentHeader.Total = Math.Round(subscriptionPaymentHeader.TaxAmount + subscriptionPaymentHeader.SubTotal, 2);

            // When credit exceeds the total, credit covers all of it and the card pays nothing,
            // surcharge included. Otherwise the card pays the rest plus the surcharge, so credit
            // exactly equal to a total of 110 still leaves the 2.20 surcharge on the card. With no
            // credit, CreditApplied is left untouched.
            if (subscription.CreditRemaining > decimal.Zero)
            {
                if (subscription.CreditRemaining > subscriptionPaymentHeader.Total)
                {
                    subscriptionPaymentHeader.TotalForCreditCard = decimal.Zero;
                    subscriptionPaymentHeader.CreditApplied = subscriptionPaymentHeader.Total;
                }
                else
                {
                    subscriptionPaymentHeader.TotalForCreditCard = Math.Round(subscriptionPaymentHeader.TaxAmount + subscriptionPaymentHeader.SubTotal - subscription.CreditRemaining + subscriptionPaymentHeader.CreditCardSurchargeAmount, 2);
                    subscriptionPaymentHeader.CreditApplied = subscription.CreditRemaining;
                }
            }
            else
            {
                subscriptionPaymentHeader.TotalForCreditCard = Math.Round(subscriptionPaymentHeader.TaxAmount + subscriptionPaymentHeader.SubTotal + subscriptionPaymentHeader.CreditCardSurchargeAmount, 2);
            }

            return subscriptionPaymentHeader;
        }

        //Calculates purchased storage costs
        public decimal GetStorageCost(long paidStorage, PriceLine activePriceLine)
        {
            var TB = (long)(paidStorage / 1000m);
            var HundreadGB = (long)((paidStorage % 1000m) / 100m);
            var GB = (long)((paidStorage % 100m) / 10m);
            return TB * activePriceLine.Storage1TB + HundreadGB * activePriceLine.Storage100Gig + GB * activePriceLine.Storage;
        }

        /// <summary>
        /// Adds staff, free-storage and extra-storage lines to a fresh header and fills its
        /// subtotal, tax, total, credit and card total. The out values return the new staff price,
        /// the storage price and the free allowance. The subtotal is added to with +=, so the
        /// header must start with a zero subtotal and no other lines.
        /// </summary>
        public void CalculatePaymentForSubscriptionDetails(  long subscriptionId,
                                                            SubscriptionPaymentHeader newSubscriptionPayment,
                                                            long productID,
                                                            DateTime effectiveDate,
                                                            long staff,
                                                            long extraStorage,
                                                            out decimal staffPrice,
                                                            out decimal storagePrice,
                                                            out long freeStorage)
        {
            var subscription = _subscriptionService.GetSubscription(subscriptionId);
            var billingCurrency = subscription.BillingCurrency;
            // Only price lines in the subscription's currency are considered. The active line is
            // the newest one effective on or before effectiveDate for the new product; the current
            // line is the same for the subscription's existing product. Without an active line, no
            // lines are added and the totals come from the header's existing values.
            var lineList = _priceLineService.GetAllPriceLines().Where(c => c.BillingCurrencyId == subscription.BillingCurrencyId).ToList();
            var activePriceLine = lineList.Where(e => e.ProductId == productID && e.EffectiveDate <= effectiveDate).OrderByDescending(prl => prl.EffectiveDate).FirstOrDefault();
            var currentPriceLine = lineList.Where(e => e.ProductId == subscription.ProductTypeId && e.EffectiveDate <= effectiveDate).OrderByDescending(prl => prl.EffectiveDate).FirstOrDefault();

            staffPrice = 0;
            storagePrice = 0;
            freeStorage = 0;

            if (activePriceLine != null)
            {
                //Set the invoice price line
                newSubscriptionPayment.PriceLineId = activePriceLine.Id;
                //Set the billing currency on the invoice header
                newSubscriptionPayment.BillingCurrencyId = activePriceLine.BillingCurrencyId;

                // The monthly change compares the new staff price with what the existing plan
                // costs; 60 against 50 gives 10.
                staffPrice = CalculateStafffPriceUsingTiers(productID, staff, activePriceLine);
                var currentStaffPrice = CalculateStafffPriceUsingTiers(subscription.ProductTypeId, subscription.Staff, currentPriceLine);

                // A trial counts as zero staff, so for a trial UnitChange is the full new staff
                // count.
                var units = subscription.IsTrial ? 0 : subscription.Staff;
                newSubscriptionPayment.SubscriptionPaymentLineDetails.Add(new SubscriptionPaymentLineDetails
                {
                    Units = staff,
                    UnitDescrition = Strings.Staff,
                    UnitPrice = activePriceLine.Staff,
                    Amount = staffPrice,
                    AmountChangeMonthly = staffPrice - currentStaffPrice,
                    UnitChange = (staff - units),
                    Currency = billingCurrency.Currency
                });

                // The free allowance is staff times the per-user allowance, for example 5 x 10 =
                // 50 GB. It is shown as a line with zero amount.
                freeStorage = staff * activePriceLine.FreeStoragePerUser;
                newSubscriptionPayment.SubscriptionPaymentLineDetails.Add(new SubscriptionPaymentLineDetails
                {
                    Units = freeStorage,
                    UnitDescrition = Strings.FreeGB,
                    UnitPrice = activePriceLine.Storage,
                    Amount = 0,
                    AmountChangeMonthly = 0,
                    UnitChange = 0,
                    Currency = billingCurrency.Currency
                });

                // The extra-storage line appears only when storage is bought. Its change is
                // measured against the subscription's current purchased storage priced on the
                // current line. Amount is rounded to two places, AmountChangeMonthly is not.
                if (extraStorage > 0)
                {
                    storagePrice = GetStorageCost(extraStorage, activePriceLine);
                    var currentStoragePrice = GetStorageCost((subscription.PurchasedStorageGB), currentPriceLine);

                    newSubscriptionPayment.SubscriptionPaymentLineDetails.Add(new SubscriptionPaymentLineDetails
                    {
                        Units = extraStorage,
                        UnitDescrition = Strings.Storage_GB,
                        UnitPrice = activePriceLine.Storage,
                        Amount = Math.Round(storagePrice, 2),
                        AmountChangeMonthly = storagePrice - currentStoragePrice,
                        UnitChange = (extraStorage - subscription.PurchasedStorageGB),
                        Currency = billingCurrency.Currency
                    });
                }
            }

            //Calculate Totals for Header
            foreach (var lineItem in newSubscriptionPayment.SubscriptionPaymentLineDetails)
                newSubscriptionPayment.SubTotal += lineItem.Amount;


            // Tax and credit follow the same rules as ApplyTaxAndCreditsOnInvoice, except that no
            // surcharge is computed here. The card total adds whatever CreditCardSurchargeAmount
            // the header already holds.
            var tax = billingCurrency.TaxRatePercentage;
            tax = ShouldChargeVAT(subscription) ? 20m : tax;
            if (tax > 0)
            {
                newSubscriptionPayment.TaxPercentage = tax;
                newSubscriptionPayment.TaxAmount = Math.Round(((newSubscriptionPayment.SubTotal * newSubscriptionPayment.TaxPercentage) / 100), 2);
            }

            newSubscriptionPayment.Total = Math.Round(newSubscriptionPayment.TaxAmount + newSubscriptionPayment.SubTotal, 2);

            if (subscription.CreditRemaining > decimal.Zero)
            {
                if (subscription.CreditRemaining > newSubscriptionPayment.Total)
                {
                    newSubscriptionPayment.TotalForCreditCard = decimal.Zero;
                    newSubscriptionPayment.CreditApplied = newSubscriptionPayment.Total;
                }
                else
                {
                    newSubscriptionPayment.TotalForCreditCard = Math.Round(newSubscriptionPayment.TaxAmount + newSubscriptionPayment.SubTotal - subscription.CreditRemaining + newSubscriptionPayment.CreditCardSurchargeAmount, 2);
                    newSubscriptionPayment.CreditApplied = subscription.CreditRemaining;
                }
            }
            else
            {
                newSubscriptionPayment.TotalForCreditCard = Math.Round(newSubscriptionPayment.TaxAmount + newSubscriptionPayment.SubTotal + newSubscriptionPayment.CreditCardSurchargeAmount, 2);
            }
        }

        //Staff costs are not uniform by upper/lower bounds
        public decimal CalculateStafffPriceUsingTiers(long productTypeId, long staff, PriceLine activePriceLine)
        {
            decimal tempStaffTotal = 0.0m;
            if (productTypeId > 499)
            {
                var listPriceBreaks = activePriceLine.PriceBreaks; //Price BreakList is ordered by the repository call

                var iPriceBreak = 0;
                var iPriceBreakUpper = 1;
              
                while (staff > 0)
                {
                    var lowerRange = listPriceBreaks[iPriceBreak];
                    var upperRange = listPriceBreaks[iPriceBreakUpper];

                    // Width of the current tier, taken as the gap between this break and the next.
                    long totalCount = (upperRange.StaffPriceBreakAt - lowerRange.StaffPriceBreakAt);

                    // Staff beyond this tier's width pay the lower break's price for the whole
                    // width and move on. If the remaining staff fit inside the tier, they all pay
                    // the lower break's price and the loop ends.
                    if (totalCount > 0 && staff > totalCount)
                    {
                        tempStaffTotal += (totalCount * lowerRange.PriceBreakValue);
                        staff -= totalCount;

                        // On reaching the last break, any remaining staff pay the final break's
                        // price.
                        if(iPriceBreakUpper == listPriceBreaks.Count-1 && staff > 0)
                        {
                            tempStaffTotal += (staff * upperRange.PriceBreakValue);
                            staff -= staff;
                        }
                    }
                    else
                    {
                        tempStaffTotal += staff * lowerRange.PriceBreakValue;
                        staff -= staff;
                    }

                    iPriceBreak++;
                    iPriceBreakUpper = iPriceBreak + 1;
                }
            }
            else
            {
                tempStaffTotal = (staff * activePriceLine.Staff);
            }

            return tempStaffTotal;
        }

        /// <summary>
        /// Builds an unsaved header for a plan change from the requested details. The due date is
        /// the current expiry while in grace, otherwise now. IsDownGrade takes the flag as passed.
        /// Tax display and currency code come from the currency looked up by the details'
        /// BillingCountryId, while BillingCurrencyId comes from the subscription.
        /// </summary>
        public SubscriptionPaymentHeader CreateInvoiceHeaderForSubcriptionPlanChange(long subscriptionId,
                                                                                     SubscriptionDetails subscriptionDetails,
                                                                                     bool IsSubscriptionPlanChange)
        {
            var subscription = _subscriptionService.GetSubscription(subscriptionId);
            var billingCurrency = _db.BillingCurrencies.GetById(subscriptionDetails.BillingCountryId);

            var invoice = new SubscriptionPaymentHeader();
            invoice.OrganisationName = subscription.Name;
            invoice.SubscriptionId = subscription.Id;
            invoice.SubscriptionPaymentLineDetails = new List<SubscriptionPaymentLineDetails>();
           
            invoice.ShowTaxCalculation = billingCurrency.TaxRatePercentage > 0;
            invoice.BillingCurrencyId = subscription.BillingCurrencyId;
            invoice.Currency = billingCurrency.Currency;
            invoice.DueDate = subscriptionDetails.InGracePeriod ? subscriptionDetails.ExpiryDate : _dateTimeProvider.UtcNow;
            invoice.SubscriptionModified = true;
            invoice.IsDownGrade = IsSubscriptionPlanChange;

            var product = _db.Products.GetByProductId(subscriptionDetails.ProductId);
            invoice.ProductId = subscriptionDetails.ProductId;
            invoice.ProductName = product.ProductName;
            invoice.Staff = subscriptionDetails.Staff;
            invoice.Storage = subscriptionDetails.TotalStorage;
            invoice.PurchasedStorageGB = subscriptionDetails.PurchasedStorage;
            invoice.FreeStorageGB = subscriptionDetails.FreeStorage;
            invoice.IsAutoGenerated = false;

            decimal staffPrice;
            decimal storagePrice;
            long freeStorage;
            CalculatePaymentForSubscriptionDetails(subscriptionId, invoice, subscriptionDetails.ProductId, subscriptionDetails.EffectiveDate, subscriptionDetails.Staff, subscriptionDetails.PurchasedStorage, out staffPrice, out storagePrice, out freeStorage);

            return invoice;
        }

        /// <summary>
        /// Builds an unsaved renewal header for the subscription's current plan, addressed to the
        /// active organisation with the lowest id. With no active organisation, an empty header is
        /// returned, which has no card total or credit.
        /// </summary>
        public SubscriptionPaymentHeader CreateInvoiceHeaderForSubcriptionRenewal(long subscriptionId)
        {
            //Load from database
            var subscription = _subscriptionService.GetSubscription(subscriptionId);
            var billingCurrency = subscription.BillingCurrency;
            var org = subscription.Organisations.Where(o => o.IsActive).OrderBy(o => o.Id).FirstOrDefault();

            var invoice = new SubscriptionPaymentHeader();

            if (org == null)
            {
                return invoice;
            }

            invoice.BillingCurrencyId = billingCurrency.Id;
            invoice.OrganisationName = org.Name;
            invoice.SubscriptionId = org.SubscriptionId;
            invoice.SubscriptionPaymentLineDetails = new List<SubscriptionPaymentLineDetails>();
            invoice.ShowTaxCalculation = billingCurrency.TaxRatePercentage > 0;
            invoice.Address = string.Format("{0} {1}", org.Address.Address1, org.Address.Address2);
            invoice.Suburb = org.Address.Town;
            invoice.State = org.Address.State;
            invoice.PostCode = org.Address.ZipCode;
            invoice.Country = org.Address.Country;
            invoice.Phone = org.Phones.Phone;
            invoice.Currency = billingCurrency.Currency;
            invoice.Phone = org.Phones.Phone;
            invoice.DueDate = subscription.InGracePeriod ? subscription.Expiry : _dateTimeProvider.UtcNow;
            invoice.SubscriptionModified = false;

            //Given the Product.....
            var product = _db.Products.GetByProductId(subscription.ProductTypeId);
            invoice.ProductId = subscription.ProductTypeId;
            invoice.ProductName = product.ProductName;
            invoice.Staff = subscription.Staff;
            invoice.Storage = subscription.StorageSpaceGB;
            invoice.PurchasedStorageGB = subscription.PurchasedStorageGB;
            invoice.FreeStorageGB = subscription.FreeStorageGB;

            decimal staffPrice;
            decimal storagePrice;
            long freeStorage;

            // This price line is chosen by the subscription's UpdatedDate and is used only for the
            // free allowance. Pricing itself later picks lines effective on or before the expiry.
            var lineList = _priceLineService.GetAllPriceLines().Where(c => c.BillingCurrencyId == subscription.BillingCurrencyId).ToList();// A list of price lines for this subscriptions currency
            var activePriceLine = lineList.Where(e => e.ProductId == subscription.ProductTypeId && e.EffectiveDate <= subscription.UpdatedDate).OrderByDescending(prl => prl.EffectiveDate).FirstOrDefault();

            // Purchased storage is total storage minus the free allowance, clamped at zero. 120 GB
            // with 5 staff at 10 GB each gives 70.
            var totalStorage = subscription.StorageSpaceGB - (subscription.Staff * activePriceLine.FreeStoragePerUser);

            if (totalStorage < 0)
            {
                totalStorage = 0;
            }

            // The current expiry is the effective date, so the renewal is priced at the lines in
            // force when the new period starts.
            CalculatePaymentForSubscriptionDetails(subscriptionId, invoice, subscription.ProductTypeId, subscription.Expiry, subscription.Staff, totalStorage, out staffPrice, out storagePrice, out freeStorage);

            return invoice;
        }

        /// <summary>
        /// Loads a header and fills in currency code, symbol (also on every line) and product name.
        /// Returns null when the id is not found.
        /// </summary>
        public SubscriptionPaymentHeader GetSubscriptionPaymentById(long id)
        {
            var spHeader = _db.SubscriptionPayments.GetSubscriptionPaymentById(id);
            if (spHeader != null)
            {
                var currency = _db.BillingCurrencies.GetById(spHeader.BillingCurrencyId);
                spHeader.Currency = currency.Currency;
                spHeader.Symbol = currency.Symbol;

                spHeader.ProductName = _db.Products.GetByProductId(spHeader.ProductId).ProductName;

                foreach (var l in spHeader.SubscriptionPaymentLineDetails)
                {
                    l.Currency = currency.Currency;
                    l.Symbol = currency.Symbol;
                }
            }
            return spHeader;
        }

        /// <summary>
        /// Sets EUR invoice tax from the presence of a VAT number and recomputes surcharge and
        /// totals. It throws when the invoice belongs to another subscription, is inactive or paid,
        /// or the currency is not EUR.
        /// </summary>
        public SubscriptionPaymentHeader UpdateVATValueForInvoice(long subscriptionId, long subscriptionPaymentId, bool hasVATNumber, bool readOnly)
        {
            var subscriptionPayment = _db.SubscriptionPayments.GetById(subscriptionPaymentId, readOnly: readOnly);
            if (subscriptionPayment.SubscriptionId != subscriptionId)
            {
                throw new UnauthorizedAccessException();
            }

            if (!subscriptionPayment.IsActive || subscriptionPayment.IsPaid)
            {
                throw new ValidationException("Cannot make changes to the invoice because it is not active or already paid");
            }

            if (subscriptionPayment.Subscription.BillingCurrency.Currency != "EUR")
            {
                throw new ValidationException("Cannot apply VAT to the non-EURO currency");
            }

            var currentCurrency = subscriptionPayment.Subscription.BillingCurrency;

            // With no VAT number, SubTotal 50 gives tax 10 and Total 60. A 1.5% surcharge on the
            // subtotal adds 0.75, for a card total of 60.75.
            var tax = hasVATNumber ? 0m : 20m;
            subscriptionPayment.TaxPercentage = tax;
            subscriptionPayment.TaxAmount = Math.Round(subscriptionPayment.SubTotal * subscriptionPayment.TaxPercentage / 100, 2);

            subscriptionPayment.CreditCardSurchargePercentage = currentCurrency.CreditCardSurCharge;

            if (currentCurrency.SurchargeIncludesTax)
            {
                subscriptionPayment.CreditCardSurchargeAmount = Math.Round((subscriptionPayment.TaxAmount + subscriptionPayment.SubTotal) * subscriptionPayment.CreditCardSurchargePercentage / 100, 2);
            }
            else
            {
                subscriptionPayment.CreditCardSurchargeAmount = Math.Round((subscriptionPayment.SubTotal) * subscriptionPayment.CreditCardSurchargePercentage / 100, 2);
            }

            subscriptionPayment.Total = Math.Round(subscriptionPayment.TaxAmount + subscriptionPayment.SubTotal, 2);
            // The card total here ignores any credit remaining.
            subscriptionPayment.TotalForCreditCard = Math.Round(subscriptionPayment.TaxAmount + subscriptionPayment.SubTotal + subscriptionPayment.CreditCardSurchargeAmount, 2);

            // A readOnly call is a preview: nothing is saved, and because the header read back
            // holds the stored values, the computed figures are copied over it.
            if (!readOnly)
            {
                _db.SaveChanges();
            }

            var invoiceHeader = _db.SubscriptionPayments.GetSubscriptionPaymentById(subscriptionPaymentId);

            if (readOnly)
            {
                invoiceHeader.Total = subscriptionPayment.Total;
                invoiceHeader.TotalForCreditCard = subscriptionPayment.TotalForCreditCard;
                invoiceHeader.TaxPercentage = subscriptionPayment.TaxPercentage;
                invoiceHeader.TaxAmount = subscriptionPayment.TaxAmount;
                invoiceHeader.CreditCardSurchargePercentage = subscriptionPayment.CreditCardSurchargePercentage;
                invoiceHeader.CreditCardSurchargeAmount = subscriptionPayment.CreditCardSurchargeAmount;
            }

            return invoiceHeader;
        }

        /// <summary>
        /// Get subscription payments by subscription id
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        public IList<SubscriptionPaymentHeader> GetRecentSubscriptionPaymentsBySubscriptionId(long subscriptionId)
        {
            return _db.SubscriptionPayments.GetRecentSubscriptionPaymentsBySubscriptionId(subscriptionId);
        }

        /// <summary>
        /// Automated billing for expiring subscriptions. Each eligible subscription with a saved
        /// card gets a renewal invoice that is stored and charged at once. Failures are logged per
        /// subscription and count as retries, so one failure does not stop the run.
        /// </summary>
        public void InvoiceRun()
        {
            //Load subscriptions where Today = Subscitptions.Expiry
            var expiringSubscriptionList = _subscriptionService.GetExpiringSubscriptions();

            // If the configured grace-period days cannot be read, 3 is used.
            var gracePeriodDays = 3;
            try
            {
                gracePeriodDays = WellKnownConfig.GetGracePeriodDays;
            }
            catch
            {
                // Ignore
            }

            foreach (var subscription in expiringSubscriptionList)
            {
                var staffStatuses = _subscriptionService.GetActiveStaffs(subscription.Id);
                // A subscription with more active staff than it pays for is logged and not billed.
                if (subscription.Staff < staffStatuses.Count)
                {
                    TraceLogger.LogError(string.Format("InvoiceRun skipping subscription id:{0} due to active staff mismatch. Subscription staff count:{1}. Active staff count:{2}.", subscription.Id, subscription.Staff, staffStatuses.Count));
                    continue;
                }

                // Billing stops once retries reach the grace-period day count, or once a day past
                // the grace expiry has been reached on the system clock.
                var graceExpiryDate = subscription.ExpiryIncludingGracePeriod.AddDays(1);
                if (subscription.PaymentRetry >= gracePeriodDays || graceExpiryDate <= DateTime.UtcNow)
                {
                    continue;
                }
                try
                {
                    SubscriptionPaymentHeader subscriptionPaymentHeader = CreateInvoiceHeaderForSubcriptionRenewal(subscription.Id);
                    // An invoice is made only when there is something to charge or credit to
                    // apply.
                    if (subscriptionPaymentHeader.TotalForCreditCard > 0 || subscriptionPaymentHeader.CreditApplied > 0)
                    {
                        // Card amounts under 0.50 are set to zero before saving, so
                        // DrawDownInvoice treats such an invoice as covered by credit.
                        if (subscriptionPaymentHeader.TotalForCreditCard < 0.5m)
                        {
                            subscriptionPaymentHeader.TotalForCreditCard = decimal.Zero;
                        }

                        // Subscriptions without a saved card get no invoice from the run.
                        if (subscription.SaveForFuturePayment)
                        {
                            // The length is the number of days from today to the same date next
                            // month; from the 15th of a 31-day month it is 31.
                            Create(subscriptionPaymentHeader, Convert.ToInt32(Convert.ToDateTime(_dateTimeProvider.UtcNow.Date).AddMonths(1).Subtract(Convert.ToDateTime(_dateTimeProvider.UtcNow.Date)).TotalDays));

                            //Process credit card and pay invoice
                            DrawDownInvoice(subscriptionPaymentHeader.Id, string.Empty, true, null, null, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a failed paid email after a successful charge,
                    // raises the retry count and stores its message.
                    TraceLogger.LogException(ex);
                    var retryCount = subscription.PaymentRetry + 1;
                    _subscriptionService.UpdatePaymentRetryCountError(subscription.Id, retryCount, ex.Message);
                }
            }
        }

        /// <summary>
        /// Manually marks an invoice paid, clears retries, switches the subscription to the
        /// invoice's product and, if asked, extends it by a month. A lapsed subscription restarts
        /// from now; otherwise the month is added to its expiry. The paid email is sent last.
        /// </summary>
        public void MarkInvoiceAsPaidById(long id, bool paidWithCreditCard, bool extendSubscription)
        {                           
            var invoice = _db.SubscriptionPayments.Get(id);
            var subscription = _db.Subscriptions.GetById(invoice.SubscriptionId);

            _db.SubscriptionPayments.MarkAsPaid(id, invoice.SubscriptionId, paidWithCreditCard, subscription);
            _db.SaveChanges();            

            _subscriptionService.UpdatePaymentRetryCountError(invoice.SubscriptionId, 0, "");            
            
            subscription = _subscriptionService.GetSubscription(invoice.SubscriptionId);
            if (subscription != null)
            {
                _db.Subscriptions.UpdateById(subscription.Id, s =>
                {
                    // Moving from a trial product to a non-trial one records the current expiry as
                    // PlannedTrialExpiry.
                    if (WellKnownData.IsTrial(s.ProductTypeId) && !WellKnownData.IsTrial(invoice.ProductId))
                    {
                        s.PlannedTrialExpiry = s.Expiry;
                    }

                    s.ProductTypeId = invoice.ProductId;

                    if (extendSubscription)
                    {
                        if (subscription.ExpiredExcludingGracePeriod)
                        {
                            var date = _dateTimeProvider.UtcNow;
                            s.LastRenewalDate = date;
                            s.Expiry = date.AddMonths(1);
                        }
                        else
                        {
                            s.LastRenewalDate = s.Expiry;
                            s.Expiry = s.Expiry.AddMonths(1);
                        }
                    }

                    // Runs inside the update callback and copies the subscription's expiry onto
                    // the payment; the SaveChanges after it stores both.
                    UpdateSubscriptionPaymentExpiry(id, subscription.Id);
                });
                _db.SaveChanges();
            }

            SendInvoicePaidEmail(id);
        }

        /// <summary>
        /// Closes a downgrade invoice: C-prefixed number (1042 becomes C1042), inactive, paid by
        /// card, paid now, with the expiry of the subscription passed in. It does not change the
        /// subscription.
        /// </summary>
        public void MarkDowngradeInvoiceAsPaid(long id, Subscription subscription)
        {
            var subscriptionPayment = _db.SubscriptionPayments.Get(id);

            subscriptionPayment.InvoiceNumber = string.Format("C{0}", subscriptionPayment.InvoiceNumber);
            subscriptionPayment.IsActive = false;
            subscriptionPayment.IsPaid = true;
            subscriptionPayment.SubscriptionExpiryDate = subscription.Expiry;
            subscriptionPayment.IsPaidWithCreditCard = true;
            subscriptionPayment.PaymentDate = _dateTimeProvider.UtcNow;
            _db.SubscriptionPayments.Update(subscriptionPayment);

            _db.SaveChanges();


        }

        /// <summary>
        /// Emails a payment confirmation built from the stored invoice to the subscription owner,
        /// and to the paying email when that differs. Any failure is logged and replaced by a
        /// generic exception.
        /// </summary>
        public void SendInvoicePaidEmail(long id)
        {
            try
            {
                var subscriptionPayment = _db.SubscriptionPayments.Get(id);
                var subscription = _subscriptionService.GetSubscription(subscriptionPayment.SubscriptionId);
                var subscriptionPaymentEmailDetails = new Bralario.Resources.EmailTemplates.SubscriptionPayment();

                //Get the subscription organisation
                var org = subscription.Organisations.Where(o => o.IsActive).OrderBy(o => o.Id).FirstOrDefault();
                // An active organisation is required for the link and names, so without one the
                // method fails.
                if (org == null)
                {
                    throw new Exception("Organisation is null");
                }

                subscriptionPaymentEmailDetails.Url = string.Format("{0}/Organisation/{1}/Subscription/ViewPayment/{2}", _subscriptionService.GetWebsiteURL(), org.Slug, subscriptionPayment.Id);

                subscriptionPaymentEmailDetails.Currency = subscription.BillingCurrency.Currency;
                subscriptionPaymentEmailDetails.Symbol = subscription.BillingCurrency.Symbol;
                subscriptionPaymentEmailDetails.ExpiryDateString = subscription.Expiry.ToString("dd-MMM-yyyy");

                subscriptionPaymentEmailDetails.OrganisationName = org.Name;
                
                subscriptionPaymentEmailDetails.TotalAmount = subscriptionPayment.TotalForCreditCard;

                // Until a matching administrator is found, the owner's email stands in for both
                // names, and a fixed time-zone id is used for local dates.
                string emailAddress = subscription.OwnerEmail;
                string ownerName = subscription.OwnerEmail;
                string fullName = subscription.OwnerEmail;
                var timezoneId = "AUS Eastern Standard Time";

                var contact = _subscriptionService.GetAdministrators(subscription.Id).Where(a => a.Email == emailAddress).FirstOrDefault();
                if (contact != null)
                {
                    ownerName = contact.FirstName;
                    fullName = contact.Name;
                    timezoneId = contact.TimezoneId;
                }

                PaymentGatewayClient paymentDetails = _paymentGatewayService.GetClientBySubscriptionId(subscriptionPayment.SubscriptionId);

                var invoiceHeader = Map(subscriptionPayment, org);

                invoiceHeader.ProductName = _db.Products.GetByProductId(subscriptionPayment.ProductId).ProductName;
                invoiceHeader.Currency = subscription.BillingCurrency.Currency;
                invoiceHeader.Symbol = subscription.BillingCurrency.Symbol;

                invoiceHeader.AdvertURL = "http://www.vendor.example";
                invoiceHeader.SubscriptionName = org.Name;
                invoiceHeader.SubscriptionExpiry = subscription.Expiry;
                invoiceHeader.ContactFullName = fullName;
                invoiceHeader.ContactNameOnly = ownerName;
                invoiceHeader.EmailUsed = subscriptionPayment.InvoiceEmail ?? "";
                invoiceHeader.VATNumber = subscriptionPayment.VATNumber;
                invoiceHeader.BillingCurrency = subscription.BillingCurrency.Currency;
                invoiceHeader.BillingTaxRatePercentage = subscription.BillingCurrency.TaxRatePercentage;

                if (invoiceHeader.PaymentDate.HasValue)
                {
                    // The payment and next-invoice dates are shown in the recipient's time zone.
                    invoiceHeader.PaymentDateLocalTime = invoiceHeader.PaymentDate.Value.AsLocalTime(timezoneId).ToString("MMM dd yyyy");
                }

                invoiceHeader.NextInvoiceDateLocalTime = subscription.Expiry.AsLocalTime(timezoneId).ToString("MMM dd yyyy");

                var organisation = subscription.Organisations.First();
                if (organisation != null && organisation.Address != null)
                {
                    invoiceHeader.Address = subscription.Organisations.First().Address.Singleline;
                }
                invoiceHeader.URL = string.Format("{0}/Organisation/{1}/Subscription/ViewPayment/{2}", _subscriptionService.GetWebsiteURL(), org.Slug, subscriptionPayment.Id);

                if (paymentDetails != null && !string.IsNullOrEmpty(paymentDetails.CCNumber))
                {
                    invoiceHeader.CardNumber = paymentDetails.CCNumber;
                }


                var message = TemplateBuilder.RenderFromResource("PaymentConfirmation", invoiceHeader);

                _table.EmailSchedules.ScheduleForStandalone(emailAddress, "Payment Confirmation", message);
                _table.EmailSchedules.Send(emailSender);

                // A second copy goes to the paying email when it is set, differs from the owner's
                // email ignoring case, and is not the placeholder that invoice runs record.
                if (!string.IsNullOrEmpty(subscriptionPayment.PaymentEmailUsed)
                    && !subscriptionPayment.PaymentEmailUsed.Equals(emailAddress, StringComparison.CurrentCultureIgnoreCase)
                    && !subscriptionPayment.PaymentEmailUsed.Equals("developer@vendor.example", StringComparison.CurrentCultureIgnoreCase))
                {
                    _table.EmailSchedules.ScheduleForStandalone(subscriptionPayment.PaymentEmailUsed, "Payment Confirmation", message);
                    _table.EmailSchedules.Send(emailSender);
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed, so the generic exception below is always
                // thrown.
                try
                {
                    TraceLogger.LogError("SendInvoicePaidEmail Caught exception " + ex.Message + " for id " + id.ToString());
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                    new TelemetryClient().TrackException(ex);
                }
                catch
                {
                }
                
                throw new Exception("An error has occured while trying to send the paid email");
            }
        }

        /// <summary>
        /// Maps a stored invoice and its organisation onto the email template model. The address
        /// comes from the organisation, the free allowance from the invoice's price line, and the
        /// currency from the organisation's subscription.
        /// </summary>
        private Bralario.Resources.EmailTemplates.SubscriptionPaymentDetails Map(Bralario.Models.SubscriptionPayment subscriptionPaymnentsDetails, Organisation organisation)
        {
            var subscriptionPayment = new Bralario.Resources.EmailTemplates.SubscriptionPaymentDetails();

            subscriptionPayment.Address = organisation.Address.AddressLines;
            subscriptionPayment.Suburb = organisation.Address.Town;
            subscriptionPayment.State = organisation.Address.State;
            subscriptionPayment.PostCode = organisation.Address.ZipCode;
            subscriptionPayment.Country = organisation.Address.Country;

            subscriptionPayment.InvoiceNumber = subscriptionPaymnentsDetails.InvoiceNumber;

            subscriptionPayment.InvoiceNumber = subscriptionPaymnentsDetails.InvoiceNumber;
            subscriptionPayment.DueDate = subscriptionPaymnentsDetails.DueDate;
            subscriptionPayment.PaymentDate = subscriptionPaymnentsDetails.PaymentDate;
            subscriptionPayment.Staff = subscriptionPaymnentsDetails.Staff;
            subscriptionPayment.Storage = subscriptionPaymnentsDetails.StorageSpaceGB;

            subscriptionPayment.FreeStoragePerUser = _priceLineService.GetPriceLine(subscriptionPaymnentsDetails.PriceLineId).FreeStoragePerUser;

            subscriptionPayment.IsDownGrade = subscriptionPaymnentsDetails.IsDownGrade;
            // For downgrades, the previous staff and storage come from the last purchase history
            // before the invoice was created, when there is one.
            if (subscriptionPayment.IsDownGrade)
            {
                var lastPurchaseHistory = _purchaseHistoryService.GetLastBeforeDate(subscriptionPaymnentsDetails.Subscription.Id, subscriptionPaymnentsDetails.CreatedDate);
                if (lastPurchaseHistory != null)
                {
                    subscriptionPayment.PreviousStaff = lastPurchaseHistory.Staff;
                    subscriptionPayment.PreviousStorage = lastPurchaseHistory.StorageSpaceGB;
                }
            }

            foreach (Bralario.Models.SubscriptionPaymentLine line in subscriptionPaymnentsDetails.SubscriptionPaymentLines)
            {
                var subscriptionPaymentLine = new Bralario.Resources.EmailTemplates.SubscriptionPaymentLine();

                subscriptionPaymentLine.Id = line.Id;
                subscriptionPaymentLine.SubscriptionPaymentId = line.SubscriptionPaymentId;
                subscriptionPaymentLine.OrganisationId = line.OrganisationId;
                subscriptionPaymentLine.UnitDescription = line.UnitDescription;
                subscriptionPaymentLine.UnitPrice = line.UnitPrice;
                subscriptionPaymentLine.Units = line.Units;
                subscriptionPaymentLine.Amount = line.Amount;
                subscriptionPaymentLine.AmountProrata = line.AmountProrata;
                subscriptionPaymentLine.AmountChangeMonthly = line.AmountChangeMonthly;
                subscriptionPaymentLine.Currency = organisation.Subscription.BillingCurrency.Currency;
                subscriptionPaymentLine.Symbol = organisation.Subscription.BillingCurrency.Symbol;

                subscriptionPayment.SubscriptionPaymentLines.Add(subscriptionPaymentLine);
            }

            subscriptionPayment.CreditApplied = subscriptionPaymnentsDetails.CreditApplied;
            subscriptionPayment.CreditRemaining = subscriptionPaymnentsDetails.Subscription.CreditRemaining;
            subscriptionPayment.CreditRemainingAfter = subscriptionPaymnentsDetails.CreditRemainingAfter;
            subscriptionPayment.SubTotal = subscriptionPaymnentsDetails.SubTotal;
            subscriptionPayment.TaxPercentage = subscriptionPaymnentsDetails.TaxPercentage;
            subscriptionPayment.TaxAmount = subscriptionPaymnentsDetails.TaxAmount;
            subscriptionPayment.Total = subscriptionPaymnentsDetails.Total;
            subscriptionPayment.CreditCardSurchargePercentage = subscriptionPaymnentsDetails.CreditCardSurchargePercentage;
            subscriptionPayment.CreditCardSurchargeAmount = subscriptionPaymnentsDetails.CreditCardSurchargeAmount;
            subscriptionPayment.TotalForCreditCard = subscriptionPaymnentsDetails.TotalForCreditCard;

            return subscriptionPayment;
        }
        
        /// <summary>
        /// Marks an invoice unpaid and undoes its expiry extension when that can be recognised.
        /// </summary>
        public void MarkInvoiceAsNOTPaid(SubscriptionPaymentHeader subscriptionPaymentHeader)
        {
            var subscriptionPayment = _db.SubscriptionPayments.Get(subscriptionPaymentHeader.Id);

            _db.SubscriptionPayments.MarkAsNOTPaid(subscriptionPayment.Id, subscriptionPayment.SubscriptionId);
            _db.SaveChanges();

            var subscription = _subscriptionService.GetSubscription(subscriptionPaymentHeader.SubscriptionId);
            if (subscription != null)
            {
                // The expiry is rolled back only when it is exactly one month after the due date.
                // A due date on the 10th with expiry on the 10th of the next month resets the
                // expiry to the due date; any other expiry is left alone.
                if (subscription.Expiry == subscriptionPaymentHeader.DueDate.AddMonths(1))
                {
                    _db.Subscriptions.UpdateById(subscription.Id, s =>
                    {
                        s.Expiry = subscriptionPaymentHeader.DueDate;
                    });
                    _db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Builds the invoice view: the header, remaining credit, time zone, previous plan for
        /// downgrades, the billing and VAT data, the card on file, the owner's name and the free
        /// allowance per user. It throws when the invoice or subscription is missing.
        /// </summary>
        public SubscriptionPaymentViewModel GetInvoiceView(long id)
        {
            var viewModel = new SubscriptionPaymentViewModel();

            viewModel.SubscriptionPayment = GetSubscriptionPaymentById(id);

            if (viewModel.SubscriptionPayment == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            
            var subscription = _subscriptionService.GetSubscription(viewModel.SubscriptionPayment.SubscriptionId);

            if (subscription == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            viewModel.SubscriptionPayment.CreditRemaining = subscription.CreditRemaining;

            // The time zone comes from the organisation with the lowest id, whether active or not.
            var organisation = subscription.Organisations.OrderBy(o => o.Id).FirstOrDefault();
            viewModel.TimezoneId = organisation.TimeZoneId;



            if (viewModel.SubscriptionPayment.IsDownGrade)
            {
                var lastPurchaseHistory = _purchaseHistoryService.GetLastBeforeDate(subscription.Id, viewModel.SubscriptionPayment.CreatedDate);
                if (lastPurchaseHistory != null)
                {
                    viewModel.PreviousStaff = lastPurchaseHistory.Staff;
                    viewModel.PreviousStorage = lastPurchaseHistory.StorageSpaceGB;
                }
                else
                {
                    // Without earlier history, the invoice's own staff and storage stand in as the
                    // previous values.
                    viewModel.PreviousStaff = viewModel.SubscriptionPayment.Staff;
                    viewModel.PreviousStorage = viewModel.SubscriptionPayment.StorageSpaceGB;
                }
            }

            viewModel.EmailUsed = viewModel.SubscriptionPayment.InvoiceEmail;
            viewModel.BillingCurrency = subscription.BillingCurrency.Currency;
            viewModel.BillingTaxRatePercentage = subscription.BillingCurrency.TaxRatePercentage;
            viewModel.VATNumber = viewModel.SubscriptionPayment.VATNumber;

            var pg = _paymentGatewayService.GetClientBySubscriptionId(viewModel.SubscriptionPayment.SubscriptionId);
            // The card is shown only when a number is stored. A single-digit expiry month is
            // padded, so "3" becomes "03".
            if (pg != null && !string.IsNullOrEmpty(pg.CCNumber))
            {
                viewModel.CreditCard = new CreditCardModel()
                {
                    CardVendor = "Credit Card",
                    CardNumber = pg.CCNumber,
                    ExpiryMonth = pg.CCExpiryMonth.PadLeft(2, '0'),
                    ExpiryYear = pg.CCExpiryYear,
                    CardName = pg.CCNameOnCard,
                };
            }
            

            // The owner's name falls back to the owner's email when no administrator has that
            // email.
            var subscriptionOwner = _subscriptionService.GetAdministrators(subscription.Id).Where(a => a.Email == subscription.OwnerEmail).FirstOrDefault();

            if (subscriptionOwner == null)
            {
                viewModel.SubscriptionPayment.OrganisationOwnerName = subscription.OwnerEmail;
            }
            else
            {
                viewModel.SubscriptionPayment.OrganisationOwnerName = subscriptionOwner.Name;
            }

            try
            {
                // If the price line lookup throws, the error is logged and the allowance shows as
                // 0.
                viewModel.FreeStoragePerUser = _priceLineService.GetPriceLine(viewModel.SubscriptionPayment.PriceLineId).FreeStoragePerUser;
            }
            catch (Exception ex)
            {
                TraceLogger.LogError("Caught exception trying to find a price line" + ex.Message);
                viewModel.FreeStoragePerUser = 0;
            }
            viewModel.NextInvoiceDate = subscription.Expiry;

            if (viewModel.SubscriptionPayment == null)
            {
                throw new InvalidOperationException("Not found");
            }

            return viewModel;
        }

        /// <summary>
        /// VAT applies only to EUR subscriptions, and then follows the ChargeVAT flag of the
        /// subscription's first organisation.
        /// </summary>
        private bool ShouldChargeVAT(Subscription subscription)
        {
            if (subscription.BillingCurrency.Currency != "EUR")
            {
                return false;
            }

            var organisation = subscription.Organisations.FirstOrDefault();
            return organisation.ChargeVAT;
        }

        #endregion Methods
    }
}
