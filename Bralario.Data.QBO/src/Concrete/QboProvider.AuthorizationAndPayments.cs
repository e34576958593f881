/*
 * Links an organisation user to QuickBooks Online through OAuth2 and converts payments and vendors
 * between the QBO SDK types and the StdConnect types. Getting a connection takes three steps:
 * GetAuthorizationCodeUrl builds the consent link, GetAccessTokenUsingCode trades the returned
 * code for tokens and saves them in a RestProfile, and RefreshAccessToken later replaces those
 * tokens. Each of the three calls InitialiseUser before touching OAuthClient, and each blocks on
 * the SDK's async token calls. The payment mappers work in both directions: a QBO Payment becomes
 * one StdConnectPayment per paid invoice (netting credit memos) or a single summary record, and a
 * StdConnectPayment becomes a QBO Payment ready to send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Intuit.Ipp.Core;
using Intuit.Ipp.Data;
using Vendor = Intuit.Ipp.Data.Vendor;
using PaymentMethod = Intuit.Ipp.Data.PaymentMethod;
using Intuit.Ipp.DataService;
using Intuit.Ipp.OAuth2PlatformClient;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Security;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Configuration;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Entities.Wiise;
using Bralario.Models.Abstract;

using OAuth2Client = Intuit.Ipp.OAuth2PlatformClient.OAuth2Client;

namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider
    {
        #region Public Methods

        #region Authentication and Mapping
        /// <summary>
        /// Builds the URL where the user grants access. Only the Accounting scope is requested.
        /// InitialiseUser runs first because OAuthClient is read right after it.
        /// </summary>
        public string GetAuthorizationCodeUrl(Models.OrganisationUser organisationUser)
        {
            InitialiseUser(organisationUser);

            List<OidcScopes> scopes = new List<OidcScopes>
            {
                OidcScopes.Accounting
            };

            return OAuthClient.GetAuthorizationURL(scopes);
        }

        /// <summary>
        /// Trades the authorization code from the redirect for an access and refresh token pair.
        /// realmId is stored as both RemoteCompanyIdentifier and RealmId. The company name and
        /// country are then fetched and added to the same profile, which is returned.
        /// </summary>
        public RestProfile GetAccessTokenUsingCode(Models.OrganisationUser organisationUser, string code, string realmId)
        {
            InitialiseUser(organisationUser);

            // Task.Run followed by GetAwaiter().GetResult() blocks the caller until the token
            // exchange finishes. A failure surfaces as its own exception rather than wrapped in an
            // AggregateException.
            TokenResponse tokenResponse = Task.Run(() => OAuthClient.GetBearerTokenAsync(code)).GetAwaiter().GetResult();

            // Calculate token expiry (using UTC)
            DateTime expiryTimestamp = DateTime.UtcNow.AddSeconds(tokenResponse.AccessTokenExpiresIn);

            // ExpiresAtUtc is the current UTC time plus AccessTokenExpiresIn seconds. For example,
            // 3600 gives one hour after the exchange.
            RestProfile RestProfile = new RestProfile()
            {
                OAuthAccessToken = tokenResponse.AccessToken,
                RefreshToken = tokenResponse.RefreshToken,
                RemoteCompanyIdentifier = realmId,
                RealmId = realmId,
                ExpiresAtUtc = expiryTimestamp
            };

            // The profile is saved before GetQboCompanyInfo runs, and that call is given only
            // organisationUser, not this profile. The second save then stores CompanyName and
            // Country on the same object.
            SaveRestProfile(organisationUser, RestProfile);

            // Save the country and company name for this account
            CompanyInfo companyInfo = GetQboCompanyInfo(organisationUser);

            RestProfile.CompanyName = companyInfo.CompanyName;
            RestProfile.Country = companyInfo.Country;

            SaveRestProfile(organisationUser, RestProfile);

            return RestProfile;
        }

        /// <summary>
        /// Loads the stored profile, spends its refresh token to get a new token pair, and saves
        /// the result. CompanyName, Country and the realm fields are left as they were.
        /// </summary>
        public RestProfile RefreshAccessToken(Models.OrganisationUser organisationUser)
        {
            InitialiseUser(organisationUser);

            RestProfile currentRestProfile = GetRestProfile(organisationUser);

            // Blocks in the same way as the code exchange. If GetRestProfile returns no profile,
            // the RefreshToken read here fails before any call goes out.
            TokenResponse tokenResponse = Task.Run(() => OAuthClient.RefreshTokenAsync(currentRestProfile.RefreshToken)).GetAwaiter().GetResult();

            // Calculate token expiry (using UTC)
            DateTime expiryTimestamp = DateTime.UtcNow.AddSeconds(tokenResponse.AccessTokenExpiresIn);

            currentRestProfile.OAuthAccessToken = tokenResponse.AccessToken;
            // The refresh token is replaced along with the access token, so the next refresh must
            // use the value saved here and not the one it replaced.
            currentRestProfile.RefreshToken = tokenResponse.RefreshToken;
            currentRestProfile.ExpiresAtUtc = expiryTimestamp;

            SaveRestProfile(organisationUser, currentRestProfile);

            return currentRestProfile;
        }

        #endregion

        public string GetDisplayName()
        {
            return "QuickBooks Online";
        }

        public StdConnectCapabilities GetConnectCapabilities()
        {
            return new StdConnectCapabilities(50,false, true, false, false, false, false);
        }

        #region Vendor Mapping
        
        /// <summary>
        /// Copies a QBO Vendor into a StdConnectContact flagged as a supplier. GivenName becomes
        /// FirstName and FamilyName becomes LastName. Null strings, and nested objects that are
        /// missing, become "" so callers get empty text instead of null. QboId and SyncToken are
        /// copied as they are, without this rule.
        /// </summary>
        private StdConnectContact VendorToQboVendor(Vendor Vendor)
        {
            StdConnectContact vendor = new StdConnectContact();

            vendor.IsSupplier = true;
            vendor.QboId = Vendor.Id;
            vendor.CompanyName = Vendor.CompanyName != null ? Vendor.CompanyName : "";
            vendor.Title = Vendor.Title != null ? Vendor.Title : "";
            vendor.FirstName = Vendor.GivenName != null ? Vendor.GivenName : "";
            vendor.LastName = Vendor.FamilyName != null ? Vendor.FamilyName : "";
            vendor.Email = Vendor.PrimaryEmailAddr != null ? Vendor.PrimaryEmailAddr.Address : "";

            // Writes into the WebSiteAddress object the new contact already holds. When WebAddr is
            // null, that object stays as the constructor created it.
            if (Vendor.WebAddr != null)
            {
                vendor.WebSiteAddress.URI = Vendor.WebAddr.URI;
            }

            vendor.Phone = Vendor.PrimaryPhone != null ? Vendor.PrimaryPhone.FreeFormNumber : "";
            vendor.Mobile = Vendor.Mobile != null ? Vendor.Mobile.FreeFormNumber : "";
            vendor.Fax = Vendor.Fax != null ? Vendor.Fax.FreeFormNumber : "";
            vendor.AlternatePhone = Vendor.AlternatePhone != null ? Vendor.AlternatePhone.FreeFormNumber : "";
            vendor.DisplayName = Vendor.DisplayName != null ? Vendor.DisplayName : "";
            vendor.SyncToken = Vendor.SyncToken;

            // With no BillAddr, the contact's address object is left as constructed and its fields
            // are not set to "". The same holds for ShipAddr below.
            if (Vendor.BillAddr != null)
            {
                vendor.BillAddr.City = Vendor.BillAddr.City != null ? Vendor.BillAddr.City : "";
                vendor.BillAddr.Country = Vendor.BillAddr.Country != null ? Vendor.BillAddr.Country : "";
                vendor.BillAddr.Countrycode = Vendor.BillAddr.CountryCode != null ? Vendor.BillAddr.CountryCode : "";
                vendor.BillAddr.CountrySubDivisionCode = Vendor.BillAddr.CountrySubDivisionCode != null ? Vendor.BillAddr.CountrySubDivisionCode : "";

                vendor.BillAddr.AddressLine1 = Vendor.BillAddr.Line1 != null ? Vendor.BillAddr.Line1 : "";
                vendor.BillAddr.AddressLine2 = Vendor.BillAddr.Line2 != null ? Vendor.BillAddr.Line2 : "";
                vendor.BillAddr.AddressLine3 = Vendor.BillAddr.Line3 != null ? Vendor.BillAddr.Line3 : "";
                vendor.BillAddr.AddressLine4 = Vendor.BillAddr.Line4 != null ? Vendor.BillAddr.Line4 : "";
                vendor.BillAddr.AddressLine5 = Vendor.BillAddr.Line5 != null ? Vendor.BillAddr.Line5 : "";

                vendor.BillAddr.PostalCode = Vendor.BillAddr.PostalCode != null ? Vendor.BillAddr.PostalCode : "";
            }

            if (Vendor.ShipAddr != null)
            {
                vendor.ShipAddr.City = Vendor.ShipAddr.City != null ? Vendor.ShipAddr.City : "";
                vendor.ShipAddr.Country = Vendor.ShipAddr.Country != null ? Vendor.ShipAddr.Country : "";
                vendor.ShipAddr.Countrycode = Vendor.ShipAddr.CountryCode != null ? Vendor.ShipAddr.CountryCode : "";

                vendor.ShipAddr.AddressLine1 = Vendor.ShipAddr.Line1 != null ? Vendor.ShipAddr.Line1 : "";
                vendor.ShipAddr.AddressLine2 = Vendor.ShipAddr.Line2 != null ? Vendor.ShipAddr.Line2 : "";
                vendor.ShipAddr.AddressLine3 = Vendor.ShipAddr.Line3 != null ? Vendor.ShipAddr.Line3 : "";
                vendor.ShipAddr.AddressLine4 = Vendor.ShipAddr.Line4 != null ? Vendor.ShipAddr.Line4 : "";
                vendor.ShipAddr.AddressLine5 = Vendor.ShipAddr.Line5 != null ? Vendor.ShipAddr.Line5 : "";

                vendor.ShipAddr.PostalCode = Vendor.ShipAddr.PostalCode != null ? Vendor.ShipAddr.PostalCode : "";
                vendor.ShipAddr.CountrySubDivisionCode = Vendor.ShipAddr.CountrySubDivisionCode != null ? Vendor.ShipAddr.CountrySubDivisionCode : "";
            }

            return vendor;
        }

        #endregion

        #region Payment Mapping

        /// <summary>
        /// Splits one QBO Payment into one StdConnectPayment per invoice it pays. Invoice lines get
        /// their DocNumber from qboInvoices. Credit memo lines are matched in qboCredits by QboId
        /// and netted against the invoice named in their StatementMemo. A line whose linked
        /// transaction cannot be resolved adds nothing, so the result can be empty.
        /// </summary>
        private List<StdConnectPayment> PaymentToQboPayments(Payment Payment, List<Invoice> qboInvoices, List<StdConnectCredit> qboCredits)
        {
            QboPaymentType ePaymentType;
            List<StdConnectPayment> result = new List<StdConnectPayment>();
            StdConnectPaymentMethod oPaymentMethod = new StdConnectPaymentMethod();

            #region Payment Type Mapping

            // Any PaymentType not listed falls through to Other, the same as an explicit Other.
            switch (Payment.PaymentType)
            {
                case PaymentTypeEnum.Cash:
                    ePaymentType = QboPaymentType.Cash;
                    break;

                case PaymentTypeEnum.Check:
                    ePaymentType = QboPaymentType.Check;
                    break;

                case PaymentTypeEnum.CreditCard:
                    ePaymentType = QboPaymentType.CreditCard;
                    break;

                case PaymentTypeEnum.Expense:
                    ePaymentType = QboPaymentType.Expense;
                    break;

                case PaymentTypeEnum.Other:
                    ePaymentType = QboPaymentType.Other;
                    break;

                default:
                    ePaymentType = QboPaymentType.Other;
                    break;
            }

            #endregion

            if (Payment.PaymentMethodRef != null)
            {
                // Find returns null when no method matches the reference, so an empty method is
                // used in that case.
                oPaymentMethod = FetchAllPaymentMethods().Find(a => a.QboId == Payment.PaymentMethodRef.Value) ?? new StdConnectPaymentMethod();
            }

            if (Payment.Line != null)
            {
                // The key is a bool and false sorts before true, so lines whose first linked
                // transaction is a CreditMemo move to the end. OrderBy is stable, so the other
                // lines keep their order. For example, [credit, invoice A] becomes [invoice A,
                // credit]. The netting below relies on this order because a credit can only reduce
                // an item already in result.
                Payment.Line.OrderBy(l => l.LinkedTxn.FirstOrDefault()?.TxnType == "CreditMemo").ToList().ForEach(line =>
                {
                    string strDocNo = string.Empty;
                    string strInvoiceId = string.Empty;

                    // Set when a credit was netted into an existing item, which stops that credit
                    // line from also being added as a payment of its own.
                    bool isReplacedInList = false;

                    // Line Item (only one line per payment even when it has multiple credits/invoices)
                    LinkedTxn linkedTran = line.LinkedTxn.FirstOrDefault();

                    if (linkedTran != null && !string.IsNullOrWhiteSpace(linkedTran.TxnId))
                    {
                        // Invoice
                        if (linkedTran.TxnType == "Invoice")
                        {
                            // An invoice id missing from qboInvoices leaves strDocNo empty, and
                            // the line is skipped at the check below.
                            Invoice qboInvoice = qboInvoices.Where(inv => inv.Id == linkedTran.TxnId).FirstOrDefault();

                            if (qboInvoice != null)
                            {
                                strDocNo = qboInvoice.DocNumber;
                                strInvoiceId = linkedTran.TxnId;
                            }
                        }
                        // Credit Memo
                        else if (linkedTran.TxnType == "CreditMemo")
                        {
                            if (qboCredits != null && qboCredits.Count > 0)
                            {
                                StdConnectCredit qboCredit = qboCredits.Where(cre => cre.QboId == linkedTran.TxnId).FirstOrDefault();

                                if (qboCredit != null)
                                {
                                    // Strips the "Original invoice #" prefix to get the invoice
                                    // number. "Original invoice #1005" gives "1005", while a memo
                                    // without the prefix is used whole. An empty memo leaves
                                    // strDocNo empty and the credit is ignored.
                                    strDocNo = !string.IsNullOrWhiteSpace(qboCredit.StatementMemo) ? qboCredit.StatementMemo.Replace("Original invoice #", "") : string.Empty;

                                    // Loops over a copy because items may be removed from result
                                    // inside the loop. Removing from the list being enumerated
                                    // would throw. Every item whose InvoiceNumber matches is
                                    // reduced, not just the first.
                                    foreach (StdConnectPayment item in result.ToList())
                                    {
                                        if (item.InvoiceNumber == strDocNo)
                                        {
                                            // The credit is netted off the invoice line already in
                                            // result. Example: invoice line of 100 then credit
                                            // line of 30 leaves TotalAmt and SourceAmountIncTax at
                                            // 70. Credit lines are taken after the invoice
                                            // lines, wherever they stand in Payment.Line.
                                            item.TotalAmt = item.TotalAmt - line.Amount;
                                            item.SourceAmountIncTax = item.SourceAmountIncTax - line.Amount;

                                            if (item.LineItems != null && item.LineItems.Count > 0)
                                            {
                                                // Only the first line item takes the reduction,
                                                // which keeps it equal to TotalAmt for items built
                                                // below with a single line item.
                                                item.LineItems.First().Amount = item.LineItems.First().Amount - line.Amount;
                                            }

                                            // Only an exact zero removes the item. For example,
                                            // invoice 100 with credit 100 removes it, while a
                                            // credit of 120 leaves a -20 item in place.
                                            if (item.TotalAmt == 0)
                                            {
                                                result.Remove(item);
                                            }

                                            isReplacedInList = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached by resolved invoice lines and by credit lines whose invoice number
                    // matched no item. Such a credit is added as its own payment with its positive
                    // line amount and an empty string as its only linked invoice id.
                    if (!string.IsNullOrWhiteSpace(strDocNo) && !isReplacedInList)
                    {
                        // TotalAmt and SourceAmountIncTax take this line's amount, not
                        // Payment.TotalAmt. UnAppliedAmt, the reference and the deposit account
                        // are payment-wide and repeat on every item made from the same payment.
                        StdConnectPayment item = new StdConnectPayment()
                        {
                            QboId = Payment.Id,
                            DocNumber = Payment.DocNumber,
                            PaymentType = ePaymentType,
                            ExchangeRate = Payment.ExchangeRate,
                            TxnDate = Payment.TxnDate,
                            TotalAmt = line.Amount,
                            UnAppliedAmt = Payment.UnappliedAmt,
                            InvoiceNumber = strDocNo,
                            PaymentMethod = oPaymentMethod,
                            PaymentMethodName = oPaymentMethod.Name,
                            PaymentReference = Payment.PaymentRefNum,
                            Source = "QBO",
                            SourceAmountIncTax = line.Amount,
                            SourceReference = Payment.PaymentRefNum,
                            AccountId = Payment.DepositToAccountRef?.Value,
                            AccountName = Payment.DepositToAccountRef?.name,

                            // For split payment 
                            LineItems = new List<QboPaymentLineItem>()
                                {
                                    new QboPaymentLineItem
                                    {
                                        QboItemId = line.Id,
                                        Amount = line.Amount,
                                        Description = line.Description,
                                        LinkedInvoiceIds = new List<string>() { strInvoiceId }
                                    }
                                }
                        };

                        result.Add(item);
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Maps a QBO Payment to one StdConnectPayment carrying the full TotalAmt. The invoice
        /// number comes from the first linked transaction of the first line, looked up with one
        /// FetchInvoiceById call.
        /// </summary>
        private StdConnectPayment PaymentToQboPayment(Payment Payment)
        {
            // Payment Type
            QboPaymentType ePaymentType;
            StdConnectPaymentMethod oPaymentMethod = new StdConnectPaymentMethod();

            #region Payment Type Mapping

            switch (Payment.PaymentType)
            {
                case PaymentTypeEnum.Cash:
                    ePaymentType = QboPaymentType.Cash;
                    break;

                case PaymentTypeEnum.Check:
                    ePaymentType = QboPaymentType.Check;
                    break;

                case PaymentTypeEnum.CreditCard:
                    ePaymentType = QboPaymentType.CreditCard;
                    break;

                case PaymentTypeEnum.Expense:
                    ePaymentType = QboPaymentType.Expense;
                    break;

                case PaymentTypeEnum.Other:
                    ePaymentType = QboPaymentType.Other;
                    break;

                default:
                    ePaymentType = QboPaymentType.Other;
                    break;
            }

            #endregion

            if (Payment.PaymentMethodRef != null)
            {
                oPaymentMethod = FetchAllPaymentMethods().Find(a => a.QboId == Payment.PaymentMethodRef.Value) ?? new StdConnectPaymentMethod();
            }

            string strInvoiceNumber = string.Empty;

            StdConnectInvoice oInvoice = null;

            // Line Item (only one line per payment even when it has multiple credits/invoices)
            Line payment_line = Payment.Line?.FirstOrDefault(); 
            if (payment_line != null)
            {
                LinkedTxn linkedTran = payment_line.LinkedTxn.FirstOrDefault();

                if (linkedTran != null && !string.IsNullOrWhiteSpace(linkedTran.TxnId))
                {
                    // A null result leaves strInvoiceNumber null rather than empty.
                    oInvoice = FetchInvoiceById(linkedTran.TxnId);

                    strInvoiceNumber = oInvoice?.DocNumber;
                }
            }

            // LineItems keeps only PaymentLineDetail lines, treats a null Line array as empty, and
            // takes only the Invoice ids from each line's LinkedTxn.
            StdConnectPayment item = new StdConnectPayment()
            {
                QboId = Payment.Id,
                DocNumber = Payment.DocNumber,
                PaymentType = ePaymentType,
                ExchangeRate = Payment.ExchangeRate,
                TxnDate = Payment.TxnDate,
                TotalAmt = Payment.TotalAmt,
                UnAppliedAmt = Payment.UnappliedAmt,
                InvoiceNumber = strInvoiceNumber,
                PaymentMethod = oPaymentMethod,
                PaymentMethodName = oPaymentMethod.Name,
                PaymentReference = Payment.PaymentRefNum,
                Source = "QBO",
                SourceAmountIncTax = Payment.TotalAmt,
                SourceReference = Payment.PaymentRefNum,
                AccountId = Payment.DepositToAccountRef?.Value,
                AccountName = Payment.DepositToAccountRef?.name,
                // For split payment 
                LineItems = (Payment.Line ?? new Line[0]).Where(f => f.DetailType == LineDetailTypeEnum.PaymentLineDetail).Select(a => new QboPaymentLineItem()
                {
                    QboItemId = a.Id,
                    Amount = a.Amount,
                    Description = a.Description,
                    LinkedInvoiceIds = a.LinkedTxn.Where(b => b.TxnType == "Invoice").Select(c => c.TxnId).ToList()
                }).ToList()
            };

            return item;
        }

        /// <summary>
        /// Builds a QBO Payment from a StdConnectPayment for sending. The *Specified flags decide
        /// which value-type fields are sent: ExchangeRate and UnappliedAmt only when above 0,
        /// TxnDate only when later than DateTime.MinValue, and PaymentType and TotalAmt always.
        /// </summary>
        private Payment QboPaymentToPayment(StdConnectPayment QboPayment)
        {
            // Payment Type
            PaymentTypeEnum ePaymentType;

            #region Payemnt Type Mapping

            switch (QboPayment.PaymentType)
            {
                case QboPaymentType.Cash:
                    ePaymentType = PaymentTypeEnum.Cash;
                    break;

                case QboPaymentType.Check:
                    ePaymentType = PaymentTypeEnum.Check;
                    break;

                case QboPaymentType.CreditCard:
                    ePaymentType = PaymentTypeEnum.CreditCard;
                    break;

                case QboPaymentType.Expense:
                    ePaymentType = PaymentTypeEnum.Expense;
                    break;

                case QboPaymentType.Other:
                    ePaymentType = PaymentTypeEnum.Other;
                    break;

                default:
                    ePaymentType = PaymentTypeEnum.Other;
                    break;
            }

            #endregion

            // The payment method is resolved by name. Its Name and Id are then read directly, so
            // QboPayment.PaymentMethod must be set and the lookup must return a method.
            PaymentMethod oQboPaymentMethod = FindPaymentMethodByName(QboPayment.PaymentMethod.Name);

            // A null QboId becomes "". PaymentRefNum is filled from Note, not PaymentReference.
            // Every line links to the single QboInvoiceId as an Invoice, whatever its own
            // LinkedInvoiceIds hold. CustomerRef carries only QboCustId.
            Payment item = new Payment()
            {
                Id = QboPayment.QboId != null ? QboPayment.QboId : "",             
                DocNumber = QboPayment.DocNumber,
                PaymentRefNum = QboPayment.Note,
                PaymentType = ePaymentType,
                PaymentTypeSpecified = true,
                PaymentMethodRef = new ReferenceType()
                {
                    name = oQboPaymentMethod.Name,
                    Value = oQboPaymentMethod.Id
                },
                DepositToAccountRef = new ReferenceType()
                {
                    Value = QboPayment.AccountId,
                    name = QboPayment.AccountName
                },
                ExchangeRate = QboPayment.ExchangeRate,
                ExchangeRateSpecified = QboPayment.ExchangeRate > 0,
                TxnDate = QboPayment.TxnDate,
                TxnDateSpecified = QboPayment.TxnDate > DateTime.MinValue,
                TotalAmt = QboPayment.TotalAmt,
                TotalAmtSpecified = true,
                UnappliedAmt = QboPayment.UnAppliedAmt,
                UnappliedAmtSpecified = QboPayment.UnAppliedAmt > 0,
                CustomerRef = new ReferenceType()
                {
                    Value = QboPayment.QboCustId
                },
                Line = QboPayment.LineItems.Select(x => new Line()
                {
                    Id = x.QboItemId,
                    Amount = x.Amount,
                    AmountSpecified = true,
                    Description = x.Description,
                    LinkedTxn = new LinkedTxn[] { new LinkedTxn()
                    {
                        TxnId = QboPayment.QboInvoiceId.ToString(),
                        TxnType = "Invoice"
                    }
                    }
                }).ToArray()
            };

            return item;
        }

        #endregion
        
        #region Fetch Customer Payment Journal (FX Gain Loss)

        /// <summary>
        /// Returns a new empty list on every call and makes no remote query.
        /// </summary>
        public List<CustomerPaymentJournal> FetchAllCustomerPaymentJournals()
        {
            return new List<CustomerPaymentJournal>();
        }

        #endregion
        #endregion
    }
}
