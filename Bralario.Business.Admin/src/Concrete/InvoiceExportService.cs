/*
 * Sends paid subscription invoices to Xero one billing currency at a time, driven by recent Stripe
 * payouts. For each currency the Stripe key is set and payouts from the configured number of past
 * days are fetched. For each payout, the stored payments that match its charges or payment intents
 * are loaded. When a payout has matches, Xero contacts, accounts, tax rates, tracking categories
 * and invoices over the payments' date span are read once. Each payment is then either linked to
 * an existing Xero invoice with the same number or sent as a new paid invoice, with a negative
 * Stripe fee line when a fee applies. Every success is written to the stored payment and saved at
 * once, one save per payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.StripeGateway.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Data.StripeGateway.Entities;
using System.Configuration;
using System.Text;

namespace Bralario.Business.Admin.Concrete
{
    public class InvoiceExportService : BaseService, IInvoiceExportService
    {
        /// <summary>
        /// Values compared with each currency's Xero key; outside the live environment a match
        /// makes that currency be logged and skipped.
        /// </summary>
        private const string ProductionXeroKeyAU = "XERO_PRODUCTION_KEY_AU";
        private const string ProductionXeroKeyUK = "XERO_PRODUCTION_KEY_UK";
        private const string ProductionXeroKeyUS = "XERO_PRODUCTION_KEY_US";

        /// <summary>
        /// Shared unit of work: its flag is set in ExportAllInvoices, and every payment update is
        /// saved through it.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Xero client holding one private connection, which is initialised again for each payout
        /// that has matching payments.
        /// </summary>
        private IXeroProvider xero;
        /// <summary>
        /// Stripe client shared across currencies, so its key has to be set for each currency
        /// before payouts are fetched.
        /// </summary>
        private IStripePaymentProxy stripe;

        public InvoiceExportService(ICurrentUser currentUser, IDatabaseUnitOfWork db, IXeroProvider xero, IStripePaymentProxy stripe) : base(currentUser)
        {
            _db = db;
            this.xero = xero;
            this.stripe = stripe;
        }

        /// <summary>
        /// Runs the export for every billing currency and keeps failures apart: an exception from
        /// one currency is logged and the next currency still runs.
        /// </summary>
        public void ExportAllInvoices()
        {
            // An environment name containing preprod, in any letter case, skips the whole export
            // before anything is read.
            string currentEnvironment = ConfigurationManager.AppSettings["SynergyEnvironment"];
            if (currentEnvironment.ToLower().Contains("preprod"))
                return;

            var billingCurrencies = _db.BillingCurrencies.GetAll();
            // The flag is set on the shared unit of work before any per-currency query runs and is
            // not reset here.
            _db.ForceAllowAllOrganisations = true;
            billingCurrencies.ForEach(currency => {
                try
                {
                    // Only the exact, case-sensitive value live counts as production; e.g. Live or
                    // test both reach the key check, and a currency holding a production key is
                    // logged and skipped.
                    if (currentEnvironment != "live")
                    {
                        if (currency.XeroPrivateApplicationKey == ProductionXeroKeyAU
                            || currency.XeroPrivateApplicationKey == ProductionXeroKeyUK
                            || currency.XeroPrivateApplicationKey == ProductionXeroKeyUS)
                        {
                            TraceLogger.LogError("Xero private application production details in test environment: '" + currentEnvironment + "'");
                            // This return leaves only the lambda, so the loop goes on with the
                            // next currency.
                            return;
                        }
                    }

                    ExportInvoicesByBillingCurrency(currency);
                }
                catch (System.Exception ex)
                {
                    TraceLogger.LogException(ex);
                }
            });

        }

        /// <summary>
        /// Exports one currency; both the Xero key and the secret must be present, otherwise it
        /// logs and returns before Stripe is touched.
        /// </summary>
        private void ExportInvoicesByBillingCurrency(BillingCurrency billingCurrency)
        {
            string baseApiUrl = ConfigurationManager.AppSettings["XeroBaseApiUrl"];

            if (string.IsNullOrWhiteSpace(billingCurrency.XeroPrivateApplicationKey)
                || string.IsNullOrWhiteSpace(billingCurrency.XeroPrivateApplicationSecret))
            {
                TraceLogger.LogError("Xero private application details missing for billing currency '" + billingCurrency.Name + "'");
                return;
            }

            // The Stripe key comes from the app setting named by the currency's StripeAccount, and
            // it must be set before GetPayouts because the proxy is shared.
            stripe.SetKey(ConfigurationManager.AppSettings[billingCurrency.StripeAccount]);

            // The parsed setting gives how many days back from the current UTC time payouts are
            // fetched; e.g. 7 asks for payouts since one week ago.
            int stripeQueryNumberOfDays = 7;
            int.TryParse(ConfigurationManager.AppSettings["StripePayoutQueryNumberOfDays"], out stripeQueryNumberOfDays);

            var payouts = stripe.GetPayouts(DateTime.UtcNow.AddDays(stripeQueryNumberOfDays * -1));
            if (payouts != null && payouts.Count > 0)
            {
                payouts.ForEach(payout =>
                {
                    // Charge ids and payment intent ids go into one list, so a stored payment
                    // matches whichever kind its PaymentID holds; e.g. a payout with two payments
                    // gives four ids.
                    var chargeOrPaymentIntentIDS = payout.Payments.Select(payment => payment.Id).ToList();
                    chargeOrPaymentIntentIDS.AddRange(payout.Payments.Select(payment => payment.PaymentIntentId).ToList());

                    // The query is limited to this billing currency's Id, so payments belonging to
                    // other currencies are not matched here.
                    var subscriptionPayments = _db.SubscriptionPayments.GetSubscriptionPaymentsForExportByPaymentIds(billingCurrency.Id, chargeOrPaymentIntentIDS).ToList();
                    if (subscriptionPayments != null && subscriptionPayments.Count > 0)
                    {
                        //Get all contacts so that we can create any new ones and match existing ones
                        xero.InitialiseNewPrivateConnection(baseApiUrl, billingCurrency.XeroPrivateApplicationKey, billingCurrency.XeroPrivateApplicationSecret, "workerrole");
                        List<XeroContact> xeroContacts = xero.PrivateFindAllContacts();

                        //Get all accounts and tax rates so that we can map the correct ones to invoice line items
                        List<XeroAccount> xeroAccounts = xero.PrivateFindAccounts();
                        List<XeroTaxRate> xeroTaxes = xero.PrivateFindTaxRates();
                        List<XeroTrackingCategory> trackingCategories = xero.PrivateFindTrackingCategories();

                        // Invoices are fetched only for the span from the earliest to the latest
                        // payment date, which covers the invoice-number check below; Min and Max
                        // ignore null dates, and the Value calls need at least one payment to have
                        // a date.
                        DateTime? startDate = subscriptionPayments.Min(payment => payment.PaymentDate?.Date);
                        DateTime? endDate = subscriptionPayments.Max(payment => payment.PaymentDate?.Date);

                        List<XeroInvoice> xeroInvoices = xero.PrivateFindInvoicesFromDateRange(startDate.Value.Date, endDate.Value.Date);

                        subscriptionPayments.ForEach(subscriptionPayment =>
                        {
                            // Payments with no PaymentID are passed over without any log entry.
                            if (!string.IsNullOrWhiteSpace(subscriptionPayment.PaymentID))
                            {
                                XeroInvoice alreadyExportedInvoice = null;

                                //Search by invoice number
                                alreadyExportedInvoice = xeroInvoices.Where(inv => inv.Number == subscriptionPayment.InvoiceNumber).FirstOrDefault();

                                // The matching Stripe payment supplies the amounts and fees. If it
                                // is missing, the exception leaves both loops and reaches the
                                // per-currency catch, so the rest of this currency is not
                                // exported.
                                Payment stripePayment = payout.Payments.Where(payment => payment.Id == subscriptionPayment.PaymentID || payment.PaymentIntentId == subscriptionPayment.PaymentID).FirstOrDefault();
                                if(stripePayment == null)
                                {
                                    throw new System.Exception("InvoiceExportService.ExportInvoicesByBillingCurrency. Unable to find stripe charge " + subscriptionPayment.PaymentID);
                                }

                                if (alreadyExportedInvoice != null)
                                {
                                    //The invoice already exists in Xero! It may have already been exported but the app did not have the chance to update and save the Xero ID.
                                    //Update info
                                    var subscPayment = _db.SubscriptionPayments.Get(subscriptionPayment.Id);
                                    // The stored payment is marked as exported with the existing
                                    // invoice's id, and its converted amount is recorded as well.
                                    if (subscPayment != null)
                                    {
                                        subscPayment.XeroInvoiceId = alreadyExportedInvoice.Id.ToString();
                                        subscPayment.ExportedToXero = true;
                                        // Cents become currency units through decimal division;
                                        // e.g. 12345 gives 123.45, where whole-number division
                                        // would give 123.
                                        subscPayment.ConvertedAmount = (decimal)stripePayment.ConvertedAmountInCents / 100;
                                        _db.SubscriptionPayments.Update(subscPayment);
                                        _db.SaveChanges();
                                    }
                                }
                                else
                                {
                                    //Find the contact and link
                                    XeroContact contact = null;
                                    // Any contact error is replaced with one naming the
                                    // organisation. It is thrown outside the inner try, so it ends
                                    // this currency's run just as a missing Stripe charge does.
                                    try
                                    {
                                        contact = ExportContact(subscriptionPayment, xeroContacts);
                                    }
                                    catch (System.Exception)
                                    {
                                        throw new System.Exception("InvoiceExportService.ExportInvoicesByBillingCurrency. Error exporting contact " + subscriptionPayment.OrganisationName);
                                    }
                                    if (contact == null)
                                    {
                                        throw new System.Exception("Unable to locate contact '" + subscriptionPayment.OrganisationName + "' in xero");
                                    }
                                    // From here on, failures such as a missing account, tax rate
                                    // or tracking option, or an invoice Xero rejects, are logged
                                    // with the invoice number, and the loop moves on to the next
                                    // payment.
                                    try
                                    {
                                        //Export the payment
                                        string accountCode = string.Empty;
                                        string xeroTaxType = string.Empty;
                                        string xeroTaxFreeType = string.Empty;

                                        // Product ids 300, 400 and 500 pick the professional,
                                        // business and enterprise sales accounts. Any other id
                                        // leaves the code empty, which the check below rejects
                                        // unless Xero has an account with an empty code.
                                        switch (subscriptionPayment.ProductId)
                                        {
                                            case 300:
                                            {
                                                accountCode = billingCurrency.XeroProfessionalSalesAccount;
                                                break;
                                            }
                                            case 400:
                                            {
                                                accountCode = billingCurrency.XeroBusinessSalesAccount;
                                                break;
                                            }
                                            case 500:
                                            {
                                                accountCode = billingCurrency.XeroEnterpriseSalesAccount;
                                                break;
                                            }
                                        }

                                        // The sales account code and the bank fee account code
                                        // must both exist in the chart fetched from Xero before
                                        // anything is sent.
                                        if (xeroAccounts.Where(acct => acct.Code == accountCode).FirstOrDefault() == null)
                                        {
                                            throw new System.Exception("Account code '" + accountCode + "' not found in Xero.");
                                        }

                                        string feeAccountCode = billingCurrency.XeroBankFeeAccount;
                                        if (xeroAccounts.Where(acct => acct.Code == feeAccountCode).FirstOrDefault() == null)
                                        {
                                            throw new System.Exception("Account code '" + feeAccountCode + "' not found in Xero.");
                                        }

                                        //Find tax types
                                        xeroTaxType = string.Empty;
                                        // Tax rates are matched by name, and the resolved TaxType
                                        // is what line items carry; both the taxed and the
                                        // tax-free types are needed because each line picks one by
                                        // its tax amount.
                                        var tax = xeroTaxes.Where(taxRate => taxRate.Name == billingCurrency.XeroTaxCode).FirstOrDefault();
                                        if (tax == null)
                                        {
                                            throw new System.Exception("Tax code '" + billingCurrency.XeroTaxCode + "' not found in Xero.");
                                        }
                                        xeroTaxType = tax.TaxType;
                                        xeroTaxFreeType = string.Empty;
                                        tax = xeroTaxes.Where(taxRate => taxRate.Name == billingCurrency.XeroTaxFreeCode).FirstOrDefault();
                                        if (tax == null)
                                        {
                                            throw new System.Exception("Tax free code '" + billingCurrency.XeroTaxFreeCode + "' not found in Xero.");
                                        }
                                        xeroTaxFreeType = tax.TaxType;

                                        //Find fee tax types
                                        string xeroFeeTaxType = string.Empty;
                                        // The fee line needs its own taxed and tax-free types,
                                        // resolved by name in the same way from the fee tax codes.
                                        var feeTax = xeroTaxes.Where(taxRate => taxRate.Name == billingCurrency.XeroBankFeeTaxCode).FirstOrDefault();
                                        if (feeTax == null)
                                        {
                                            throw new System.Exception("Tax code '" + billingCurrency.XeroBankFeeTaxCode + "' not found in Xero.");
                                        }
                                        xeroFeeTaxType = feeTax.TaxType;
                                        string xeroFeeTaxFreeType = string.Empty;
                                        feeTax = xeroTaxes.Where(taxRate => taxRate.Name == billingCurrency.XeroBankFeeTaxFreeCode).FirstOrDefault();
                                        if (feeTax == null)
                                        {
                                            throw new System.Exception("Tax free code '" + billingCurrency.XeroBankFeeTaxFreeCode + "' not found in Xero.");
                                        }
                                        xeroFeeTaxFreeType = feeTax.TaxType;

                                        // The Department category with its Administration option
                                        // must exist even when no fee line is added, because only
                                        // the fee line carries tracking.
                                        var trackingCategoryDepartment = trackingCategories.Where(track => track.Name == "Department").FirstOrDefault();
                                        if (trackingCategoryDepartment == null)
                                        {
                                            throw new System.Exception("Tracking category 'Department' not found in Xero.");
                                        }
                                        var trackingCategoryOption = trackingCategoryDepartment.Options.Where(opt => opt.Name == "Administration").FirstOrDefault();
                                        if (trackingCategoryOption == null)
                                        {
                                            throw new System.Exception("Tracking category option 'Administration' not found in Xero.");
                                        }

                                        //Export invoice
                                        XeroInvoice convertedInvoice = ConvertSubscriptionPayment(subscriptionPayment, contact, stripePayment, accountCode,
                                            xeroTaxType, xeroTaxFreeType, feeAccountCode, xeroFeeTaxType, xeroFeeTaxFreeType, payout.BankReference, payout.Id,
                                            trackingCategoryDepartment, trackingCategoryOption);
                                        XeroInvoice exportedInvoice = xero.PrivateAddInvoice(convertedInvoice);
                                        // Xero can answer without throwing yet mark the invoice as
                                        // an error or return no id. In both cases a message is
                                        // built from the returned errors and thrown into the catch
                                        // below.
                                        if (exportedInvoice.ValidationStatus == XeroValidationStatus.Error || exportedInvoice.Id == Guid.Empty)
                                        {
                                            StringBuilder errorMessage = new StringBuilder();
                                            if (exportedInvoice.Errors != null)
                                            {
                                                exportedInvoice.Errors.ForEach(error => errorMessage.AppendLine(error.Message));
                                            }

                                            if (exportedInvoice.Id == Guid.Empty)
                                            {
                                                errorMessage.AppendLine("Empty guid returned for Xero invoice.");
                                            }

                                            throw new System.Exception(errorMessage.ToString());
                                        }
                                        //Update the subscription payment - for particular billing currency
                                        var subscPayment = _db.SubscriptionPayments.Get(subscriptionPayment.Id);
                                        // The export query yields headers, so the stored entity is
                                        // loaded by id and saved at once, before the next payment
                                        // is processed.
                                        if (subscPayment != null)
                                        {
                                            subscPayment.XeroInvoiceId = exportedInvoice.Id.ToString();
                                            subscPayment.ExportedToXero = true;
                                            subscPayment.ConvertedAmount = (decimal)stripePayment.ConvertedAmountInCents / 100;
                                            _db.SubscriptionPayments.Update(subscPayment);
                                            _db.SaveChanges();
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        // Only the message is logged with the invoice number, and
                                        // the payment stays unmarked.
                                        TraceLogger.LogError("Failed to send invoice '" + subscriptionPayment.InvoiceNumber + "' to xero: " + e.Message);
                                    }
                                }
                            }
                        });
                    }
                });

            }
        }

        /// <summary>
        /// Finds the Xero contact whose name equals the payment's organisation name, or builds a
        /// new one. It then sets the owner email, appends an address and a phone, and sends the
        /// contact with an Add or Update action.
        /// </summary>
        private XeroContact ExportContact(SubscriptionPaymentHeader payment, List<XeroContact> xeroContacts)
        {
            XeroContact contact = null;

            //See if the contact already exists
            contact = xeroContacts.Where(xeroContact => xeroContact.Name == payment.OrganisationName).FirstOrDefault();
            // The organisation with the lowest Id supplies the new contact's name and all of the
            // address and phone details.
            Organisation org = payment.Organisations.OrderBy(o => o.Id).FirstOrDefault();
            if (contact == null)
            {
                contact = new XeroContact
                {
                    Name = org.Name,
                    Action = "Add"
                };
            }
            else
            {
                contact.Action = "Update";
            }

            contact.EmailAddress = payment.OwnerEmail;
            // The address and phone are appended to the contact's lists; for a contact taken from
            // the fetched list, this changes that shared object too.
            contact.Addresses.Add(new XeroAddress
            {
                AddressType = XeroAddressType.Street,
                AddressLine1 = org.Address.Address1,
                AddressLine2 = org.Address.Address2,
                City = org.Address.Town,
                Region = org.Address.State,
                PostalCode = org.Address.ZipCode,
                Country = org.Address.Country
            });

            contact.Phones.Add(new XeroPhone
            {
                PhoneNumber = org.Phones.Phone,
                PhoneType = XeroPhoneType.Default
            });

            // The Id from Xero is copied only when it reports the contact valid; otherwise the
            // contact is still returned with the Id it already had.
            XeroContact exportedContact = xero.PrivateAddContact(contact);
            if(exportedContact != null && exportedContact.ValidationStatus == XeroValidationStatus.Ok)
            {
                contact.Id = exportedContact.Id;
            }

            return contact;
        }

        /// <summary>
        /// Builds an accounts-receivable invoice that is already marked paid, with tax-exclusive
        /// amounts, and whose reference is the payout id and the Stripe payment id joined by a bar.
        /// </summary>
        private XeroInvoice ConvertSubscriptionPayment(SubscriptionPaymentHeader payment, XeroContact contact, Payment stripePayment, string accountCode,
                                            string xeroTaxType, string xeroTaxFreeType, string feeAccountCode,
                                            string xeroFeeTaxType, string xeroFeeTaxFreeType, string bankStatementReference, string payoutId,
                                            XeroTrackingCategory xeroTrackingCategory, XeroTrackingCategoryOption xeroTrackingOption)
        {
            int quantity = 1;

            decimal amount = payment.SubTotal;
            // The payment's subtotal is used unless Stripe settled the charge in another currency;
            // e.g. a usd charge settled in aud with ConvertedAmountInCents 15000 uses 150.00.
            if (stripePayment.Currency != stripePayment.ConvertedCurrency)
            {
                amount = (decimal)stripePayment.ConvertedAmountInCents / 100;
            }

            decimal feeAmount = (decimal)stripePayment.FeeAmountInCents / 100;
            decimal feeTaxAmount = (decimal)stripePayment.FeeTaxInCents / 100;

            XeroInvoice invoice = new XeroInvoice()
            {
                Number = payment.InvoiceNumber,
                Date = payment.PaymentDate,
                Contact = contact,
                DueDate = payment.DueDate,
                Reference = payoutId + " | " + stripePayment.Id,
                Type = XeroInvoiceType.AccountsReceivable,
                Status = XeroInvoiceStatus.Paid,
                LineAmountTypes = XeroLineAmountType.Exclusive,
                LineItems = new List<XeroLineItem>{
                    new XeroLineItem
                    {
                        // The tax type follows the payment's tax amount: above zero uses the taxed
                        // type, and zero or less uses the tax-free one.
                        AccountCode = accountCode,
                        Description = "Synergy 5 subscription",
                        LineAmount = amount,
                        Quantity = quantity,
                        TaxType = payment.TaxAmount > 0 ? xeroTaxType : xeroTaxFreeType,
                        TaxAmount = payment.TaxAmount
                    }
                }
            };

            // A fee line is added only for a positive fee, and its amounts are negative so it
            // reduces the total; e.g. a 250 cent fee with 25 cents of fee tax gives -2.50 and
            // -0.25 with the taxed fee type.
            if (stripePayment.FeeAmountInCents > 0)
            {
                XeroLineItem feeLineItem = new XeroLineItem
                {
                    AccountCode = feeAccountCode,
                    Description = "Stripe processing fee",
                    LineAmount = (0 - feeAmount),
                    Quantity = quantity,
                    TaxType = feeTaxAmount > 0 ? xeroFeeTaxType : xeroFeeTaxFreeType,
                    TaxAmount = 0 - feeTaxAmount
                };

                // Tracking goes on the fee line alone, using the category's id and name together
                // with the option's name.
                XeroItemTrackingCategory tracking = new XeroItemTrackingCategory
                {
                    Id = xeroTrackingCategory.Id,
                    Name = xeroTrackingCategory.Name,
                    Option = xeroTrackingOption.Name
                };

                feeLineItem.Tracking.Add(tracking);

                invoice.LineItems.Add(feeLineItem);
            }

            return invoice;
        }
    }
}
