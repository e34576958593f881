/*
 * Turns internal contacts, staff and invoice payments into QBO customer, supplier and payment
 * entities, and resolves the QBO class for a tracking category. The QBO reference lists (terms,
 * tax rates, tax codes, accounts, classes, items) are fetched through _Qbo and cached under keys
 * that begin with the session id, so ClearQboDataInCache can drop them all at once before a
 * disconnect or refresh. Connection, profile and user calls pass straight through to _Qbo, and
 * ConnectOptions lookups go to _db. CheckSyncSettings either saves the organisation's default sync
 * settings when none are stored, or fills the blank and non-positive fields of the given settings
 * from those defaults.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Connect;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboClass = Bralario.Data.QBO.Entities.StdConnectClass;
using QboPhysicalAddress = Bralario.Data.QBO.Entities.StdConnectPhysicalAddress;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;
using QboTaxCode = Bralario.Data.QBO.Entities.StdConnectTaxCode;
using QboTaxRate = Bralario.Data.QBO.Entities.StdConnectTaxRate;
using QboTerm = Bralario.Data.QBO.Entities.StdConnectTerm;

#endregion

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : Connect.BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Maps a tracking category to one QBO class in two steps: the category's tracking option
        /// type picks which internal id to use; the category option whose Value equals that id as
        /// text gives a Key; and the class in qboClasses whose QboId equals that Key is the match.
        /// For example, option type ProjectManager with projectManagerId 42 finds the option with
        /// Value "42". If its Key is "7", the class with QboId "7" is returned. Null means no
        /// tracking, or no class matched.
        /// </summary>
        private QboClass GetClassDetails(string categoryId, TrackingCategoryRow category,
            List<QboClass> qboClasses, long projectManagerId, long stageManagerId,
            long accountManagerId, long disciplineId, long costCentreId)
        {
            // NoTracking returns before the switch, so no option lookup runs for categories that
            // are not tracked.
            if (category.SynergyTrackingOptionId == (long)ConnectSettingsOptionEnumType.NoTracking)
            {
                return null;
            }

            QboClass qboClass = null;

            // The result is a new object, not the matched list entry, so a caller that changes it
            // does not alter qboClasses, which may be a cached list.
            qboClass = new QboClass();
            string optionId = string.Empty;
            // Only these five option types set optionId. Any other type leaves it as the empty
            // string set above, and the class lookup below then runs against that value.
            switch ((ConnectSettingsOptionEnumType)category.SynergyTrackingOptionId)
            {
                case ConnectSettingsOptionEnumType.ProjectManager:
                    // The id is compared as text, so it must match the option's Value exactly. For
                    // example, 42 only matches "42".
                    optionId = category.Options.Where(o => o.Value == projectManagerId.ToString()).FirstOrDefault().Key;
                    break;
                case ConnectSettingsOptionEnumType.StageManager:
                    optionId = category.Options.Where(o => o.Value == stageManagerId.ToString()).FirstOrDefault().Key;
                    break;
                case ConnectSettingsOptionEnumType.AccountManager:
                    optionId = category.Options.Where(o => o.Value == accountManagerId.ToString()).FirstOrDefault().Key;
                    break;
                case ConnectSettingsOptionEnumType.Discipline:
                    optionId = category.Options.Where(o => o.Value == disciplineId.ToString()).FirstOrDefault().Key;
                    break;
                case ConnectSettingsOptionEnumType.CostCentre:
                    optionId = category.Options.Where(o => o.Value == costCentreId.ToString()).FirstOrDefault().Key;
                    break;
            }

            // Takes the first class whose QboId equals the chosen option Key. If several classes
            // share that id, only the first one is used.
            QboClass selectedQboClass = qboClasses.Where(o => o.QboId == optionId).FirstOrDefault();

            if (selectedQboClass != null)
            {
                // Only QboId and Name are copied to the result. Every other field of the matched
                // class is left at its default.
                qboClass.QboId = selectedQboClass.QboId;
                qboClass.Name = selectedQboClass.Name;
            }
            else
            {
                // A missing class gives null, which is the same result as NoTracking, so callers
                // cannot tell the two cases apart.
                return null;
            }

            return qboClass;
        }

        /// <summary>
        /// Builds a QBO customer for an invoice's contact. Colons are stripped from the names. A
        /// missing home or postal address becomes empty strings, and unused address lines are
        /// blank. Contact and Contact.Phones must not be null, because both are read without a
        /// check. SynergyUniqueId is the CardId as it stands, with no prefix added, unlike the two
        /// supplier builders below.
        /// </summary>
        private QboContact SynergyContactToQboCustomer(Contact Contact, long SynergyInvoiceId, SyncSettings syncSettings)
        {
            // CompanyName is filled only when the contact type is ContactCompany. The truncation
            // below instead branches on IsCompany, so a contact flagged IsCompany but of another
            // type gets an empty company name.
            var qboCustomer = new QboContact()
            {
                SynergyInvoiceId = SynergyInvoiceId,
                SynergyContactId = Contact.Id,
                CompanyName = Contact.ContactTypeId == (long)Bralario.Infrastructure.Models.ContactTypeEnum.ContactCompany && Contact.Name != null ? Contact.Name.Replace(":", "") : "",
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.Replace(":", ""),
                Email = Contact.Email,
                Phone = Contact.Phones.Phone,
                Mobile = Contact.Phones.Mobile,
                IsCompany = Contact.IsCompany,
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                SynergyUniqueId = Contact.CardId,
                SynergyContactName = Contact.Name,
                ShipAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                    CountrySubDivisionCode = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                    Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                    AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                    AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode
                },
                UseBillingAddress = Contact.UseAddress2,
                BillAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                    CountrySubDivisionCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                    Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                    AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                    AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode
                },
            };

            // With name truncation on, a person's first and last names are each passed a limit of
            // 25 to TruncateAndTrim, and a company name a limit of 50. Names that are already
            // short enough are passed through the same call.
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (!qboCustomer.IsCompany)
                {
                    qboCustomer.FirstName = qboCustomer.FirstName.TruncateAndTrim(25);
                    qboCustomer.LastName = qboCustomer.LastName.TruncateAndTrim(25);
                }
                else
                {
                    qboCustomer.CompanyName = qboCustomer.CompanyName.TruncateAndTrim(50);
                }
            }
            return qboCustomer;
        }

        /// <summary>
        /// Builds a QBO supplier from a staff contact for an expense. The field mapping matches the
        /// customer builder: colon stripping, empty strings for missing addresses, and truncation.
        /// The difference is that SynergyUniqueId comes from StaffId rather than CardId.
        /// </summary>
        private QboSupplier SynergyStaffToQboContact(Contact Contact, long synergyExpenseId, SyncSettings syncSettings)
        {
            var qboSupplier = new QboSupplier()
            {
                SynergyExpenseId = synergyExpenseId,
                SynergyContactId = Contact.Id,
                CompanyName = Contact.ContactTypeId == (long)Bralario.Infrastructure.Models.ContactTypeEnum.ContactCompany && Contact.Name != null ? Contact.Name.Replace(":", "") : "",
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.Replace(":", ""),
                Email = Contact.Email,
                Phone = Contact.Phones.Phone,
                Mobile = Contact.Phones.Mobile,
                IsCompany = Contact.IsCompany,
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                SynergyContactName = Contact.Name,
                ShipAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                    CountrySubDivisionCode = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                    Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                    AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                    AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode,
                },
                UseBillingAddress = Contact.UseAddress2,
                BillAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                    CountrySubDivisionCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                    Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                    AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                    AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode,
                },
            };

            // A blank StaffId leaves SynergyUniqueId unset, so the supplier then carries no unique
            // id.
            if (!string.IsNullOrWhiteSpace(Contact.StaffId))
            {
                // Adds the supplier prefix unless StaffId already starts with it. For example,
                // with prefix "S-", StaffId "104" becomes "S-104", while "S-104" is kept as it is.
                // A null prefix is replaced by "" in the test, and every string starts with "", so
                // StaffId is then kept unchanged.
                qboSupplier.SynergyUniqueId = Contact.StaffId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix ?? "")
                                                    ? Contact.StaffId
                                                    : syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + Contact.StaffId;
            }

            // Uses the same 25 and 50 limits as the customer builder. The branch follows
            // IsCompany, not the contact type.
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (!qboSupplier.IsCompany)
                {
                    qboSupplier.FirstName = qboSupplier.FirstName.TruncateAndTrim(25);
                    qboSupplier.LastName = qboSupplier.LastName.TruncateAndTrim(25);
                }
                else
                {
                    qboSupplier.CompanyName = qboSupplier.CompanyName.TruncateAndTrim(50);
                }
            }
            return qboSupplier;
        }

        /// <summary>
        /// Builds a QBO supplier for a bill's contact and records SynergyBillId instead of an
        /// expense id. The field mapping is the same as for staff suppliers, except that the unique
        /// id comes from CardId.
        /// </summary>
        private QboSupplier SynergyBillContactToQboContact(Contact Contact, long synergyBillId, SyncSettings syncSettings)
        {
            var qboSupplier = new QboSupplier()
            {
                SynergyBillId = synergyBillId,
                SynergyContactId = Contact.Id,
                CompanyName = Contact.ContactTypeId == (long)Bralario.Infrastructure.Models.ContactTypeEnum.ContactCompany && Contact.Name != null ? Contact.Name.Replace(":", "") : "",
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.Replace(":", ""),
                Email = Contact.Email,
                Phone = Contact.Phones.Phone,
                Mobile = Contact.Phones.Mobile,
                IsCompany = Contact.IsCompany,
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                SynergyContactName = Contact.Name,
                ShipAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                    CountrySubDivisionCode = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                    Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                    AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                    AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode,
                },
                UseBillingAddress = Contact.UseAddress2,
                BillAddr = new QboPhysicalAddress()
                {
                    City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                    CountrySubDivisionCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                    Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                    AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                    AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                    AddressLine3 = "",
                    AddressLine4 = "",
                    AddressLine5 = "",
                    PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode,
                },
            };

            // Applies the same prefix rule as for staff, but to CardId. Because the check is for
            // an existing prefix, running the conversion again on an id that already has the
            // prefix does not add it twice.
            if (!string.IsNullOrWhiteSpace(Contact.CardId))
            {
                qboSupplier.SynergyUniqueId = Contact.CardId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix ?? "")
                                                ? Contact.CardId
                                                : syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + Contact.CardId;
            }

            // Applies the same name truncation rule as the other two builders.
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (!qboSupplier.IsCompany)
                {
                    qboSupplier.FirstName = qboSupplier.FirstName.TruncateAndTrim(25);
                    qboSupplier.LastName = qboSupplier.LastName.TruncateAndTrim(25);
                }
                else
                {
                    qboSupplier.CompanyName = qboSupplier.CompanyName.TruncateAndTrim(50);
                }
            }
            return qboSupplier;
        }

        /// <summary>
        /// Builds a QBO payment for one invoice payment. The result carries exactly one line item
        /// for the whole tax-inclusive amount and an empty list of validation errors. QboInvoiceId
        /// defaults to "" when the caller does not supply one. InvoicePayment must have its
        /// PaymentType, Invoice, Invoice.Project and Invoice.Contact loaded, because all of them
        /// are read without a null check.
        /// </summary>
        private QboPayment SynergyInvoicePaymentToQboPayment(InvoicePayment InvoicePayment, string QboInvoiceId = "")
        {
            List<QboValidationError> ValidationErrors = new List<QboValidationError>();
            QboPaymentType PaymentType;
            // The match is on the exact, case-sensitive description text. Only "Cash", "Cheque"
            // and "Credit Card" get their own QBO payment type; "Direct Transfer", "EFTPOS",
            // "PayPal" and any unlisted description all become Other. The original description is
            // still sent as PaymentMethodName.
            switch (InvoicePayment.PaymentType.Description)
            {
                case "Cash":
                    PaymentType = QboPaymentType.Cash;
                    break;
                case "Cheque":
                    PaymentType = QboPaymentType.Check;
                    break;
                case "Direct Transfer":
                    PaymentType = QboPaymentType.Other;
                    break;
                case "Credit Card":
                    PaymentType = QboPaymentType.CreditCard;
                    break;
                case "EFTPOS":
                    PaymentType = QboPaymentType.Other;
                    break;
                case "PayPal":
                    PaymentType = QboPaymentType.Other;
                    break;
                default:
                    PaymentType = QboPaymentType.Other;
                    break;
            }
            // The nested customer copies the contact's names as stored. Unlike the contact
            // builders above, it does not strip colons or truncate.
            var NewQboPayment = new QboPayment()
            {
                QboInvoiceId = QboInvoiceId,
                SynergyInvoiceId = InvoicePayment.InvoiceId,
                SynergyProjectId = InvoicePayment.Invoice.Project.Id,
                SynergyPaymentTypeId = InvoicePayment.PaymentType.Id,
                SynergyPaymentTypeName = InvoicePayment.PaymentType.Description,
                DocNumber = InvoicePayment.Note,
                InvoicePaymentId = InvoicePayment.Id,
                InvoiceNumber = InvoicePayment.Invoice.InvoiceNumber,
                InvoiceDate = InvoicePayment.Invoice.Date,
                SynergyContactId = InvoicePayment.Invoice.ContactId,
                QboCustomer = new QboContact()
                {
                    IsCompany = InvoicePayment.Invoice.Contact.IsCompany,
                    FirstName = InvoicePayment.Invoice.Contact.FirstName,
                    LastName = InvoicePayment.Invoice.Contact.LastName,
                    CompanyName = InvoicePayment.Invoice.Contact.IsCompany ? InvoicePayment.Invoice.Contact.Name : ""
                },
                TxnDate = InvoicePayment.Date,
                PaymentType = PaymentType,
                PaymentMethodName = InvoicePayment.PaymentType.Description,
                TotalAmt = InvoicePayment.AmountIncTax,
                Note = InvoicePayment.Note,
                Source = InvoicePayment.Source,
                SourceReference = InvoicePayment.SourceReference,
                SourceAmountIncTax = InvoicePayment.SourceAmountIncTax,
                ValidationErrors = ValidationErrors,
                LineItems = new List<QboPaymentLineItem>(){
                    new QboPaymentLineItem()
                    {
                        // The single line item gets the full payment amount. It links to the
                        // internal invoice id as a string, not to QboInvoiceId, and its
                        // Description repeats the payment note, which is also used as DocNumber.
                        Amount = InvoicePayment.AmountIncTax,
                        Description = InvoicePayment.Note,
                        LinkedInvoiceIds = new List<string>()
                        { InvoicePayment.InvoiceId.ToString() }
                    }
                }
            };
            return NewQboPayment;
        }

        /// <summary>
        /// Caches the terms for 3600 seconds under a key made of the session id and the method
        /// name. The "-1" placeholder is inserted inside the factory, so it is added only when the
        /// list is fetched, not on each cache hit. Callers must treat the entry with QboId "-1" as
        /// "nothing selected" rather than as a real term.
        /// </summary>
        public List<QboTerm> GetAllQboTerms(string SessionId)
        {
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "QboConnectService.GetAllQboTerms", 3600, () =>
            {
                List<QboTerm> Result = _Qbo.FetchAllTerms();
                Result.Insert(0, new QboTerm() { QboId = "-1", Name = "-- Please Select --" });
                return Result;
            });

        }

        /// <summary>
        /// Uses the same one-hour cache and "-1" placeholder as the terms list.
        /// </summary>
        public List<QboTaxRate> GetAllQboTaxRates(string SessionId)
        {
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "QboConnectService.GetAllQboTaxRates", 3600, () =>
            {
                List<QboTaxRate> Result = _Qbo.FetchAllTaxRates();
                Result.Insert(0, new QboTaxRate() { QboId = "-1", Name = "-- Please Select --" });
                return Result;
            });
        }

        /// <summary>
        /// Also adds the "-1" placeholder, but is cached through GetOrAdd with no lifetime
        /// argument, unlike terms, tax rates and items.
        /// </summary>
        public List<QboTaxCode> GetAllQboTaxCodes(string SessionId)
        {
            return ApplicationDataCache.GetOrAdd(SessionId + "QboConnectService.GetAllQboTaxCodes", () =>
            {
                List<QboTaxCode> Result = _Qbo.FetchAllTaxCodes();
                Result.Insert(0, new QboTaxCode() { QboId = "-1", Name = "-- Please Select --" });
                return Result;
            });
        }

        /// <summary>
        /// The account lists below have no placeholder entry. Each one is cached under its own key
        /// that begins with the session id.
        /// </summary>
        public List<QboAccount> GetAllQboAccounts(string SessionId)
        {
            return ApplicationDataCache.GetOrAdd(SessionId + "QboConnectService.GetAllQboAccounts", () =>
            {
                return _Qbo.FetchAllAccounts();
            });
        }

        public List<QboAccount> GetAllQboPaymentAccounts(string SessionId)
        {
            return ApplicationDataCache.GetOrAdd(SessionId + "QboConnectService.GetAllQboPaymentAccounts", () =>
            {
                return _Qbo.FetchAllPaymentAccounts();
            });
        }

        public List<QboAccount> GetAllQboRevenueAccounts(string SessionId)
        {
            return ApplicationDataCache.GetOrAdd(SessionId + "QboConnectService.GetAllQboRevenueAccounts", () =>
            {
                return _Qbo.FetchAllRevenueAccounts();
            });
        }

        public List<QboAccount> GetAllQboExpenseAccounts(string SessionId)
        {
            return ApplicationDataCache.GetOrAdd(SessionId + "QboConnectService.GetAllQboExpenseAccounts", () =>
            {
                return _Qbo.FetchAllExpenseAccounts();
            });
        }

        /// <summary>
        /// Classes are fetched with FetchAllCategories. This list is what GetClassDetails expects
        /// as its qboClasses argument.
        /// </summary>
        public List<QboClass> GetAllQboClasses(string sessionId)
        {
            return ApplicationDataCache.GetOrAdd(sessionId + "QboConnectService.GetAllQboClasses", () =>
            {
                return _Qbo.FetchAllCategories();
            });
        }

        /// <summary>
        /// Items are cached for 3600 seconds and have no placeholder entry.
        /// </summary>
        public List<QboItem> GetAllQboItems(string SessionId)
        {
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "QboConnectService.GetAllQboItems", 3600, () =>
            {
                return _Qbo.FetchAllItems();
            });
        }

        public List<ConnectSettingsOption> GetInvoiceSourceForQboInvoices()
        {
            return _db.ConnectOptions.GetInvoiceSourceForQboInvoices();
        }

        public List<ConnectSettingsOption> GetQboClassSourceForQboInvoices()
        {
            return _db.ConnectOptions.GetQboClassSourceForQboInvoices();
        }

        /// <summary>
        /// Returns the service options from ConnectOptions, through GetServiceOptionForQboInvoices.
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForQboInvoices()
        {
            return _db.ConnectOptions.GetServiceOptionForQboInvoices();
        }

        public void InitialiseUser(OrganisationUser organisationUser)
        {
            _Qbo.InitialiseUser(organisationUser);
        }

        public void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile)
        {
            _Qbo.SaveRestProfile(organisationUser, restProfile);
        }

        public RestProfile GetRestProfile(OrganisationUser organisationUser)
        {
            return _Qbo.GetRestProfile(organisationUser);
        }

        public void DeleteRestProfile(OrganisationUser organisationUser)
        {
            _Qbo.DeleteRestProfile(organisationUser);
        }

        /// <summary>
        /// The overloads without an OrganisationUser pass no user to _Qbo. The user overloads
        /// forward the user they are given.
        /// </summary>
        public bool GetQboConnectionStatus()
        {
            return _Qbo.GetQboConnectionStatus();
        }

        public bool GetQboConnectionStatus(OrganisationUser organisationUser)
        {
            return _Qbo.GetQboConnectionStatus(organisationUser);
        }

        public RestProfile GetQboConnectionProfile()
        {
            return _Qbo.GetQboConnectionProfile();
        }

        public RestProfile GetQboConnectionProfile(OrganisationUser organisationUser)
        {
            return _Qbo.GetQboConnectionProfile(organisationUser);
        }

        /// <summary>
        /// The cache is cleared before disconnecting, so any later lookup for this session fetches
        /// fresh data.
        /// </summary>
        public void Disconnect(string SessionId)
        {
            ClearQboDataInCache(SessionId);
            _Qbo.Disconnect();
        }

        /// <summary>
        /// This overload disconnects without clearing any cached QBO lists.
        /// </summary>
        public void Disconnect(OrganisationUser organisationUser)
        {
            _Qbo.Disconnect(organisationUser);
        }

        /// <summary>
        /// After clearing the cache, only items, tax rates and terms are fetched again right away.
        /// The other lists are refilled on their next call.
        /// </summary>
        public void RefreshQboData(string SessionId)
        {
            ClearQboDataInCache(SessionId);
            GetAllQboItems(SessionId);
            GetAllQboTaxRates(SessionId);
            GetAllQboTerms(SessionId);
        }

        /// <summary>
        /// Every cache key built in this code starts with the session id, so clearing by that
        /// prefix removes all of this session's QBO lists.
        /// </summary>
        private void ClearQboDataInCache(string SessionId)
        {
            ApplicationDataCache.ClearStartsWith(SessionId);
        }

        public List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId)
        {
            return _PaymentType.All(OrganisationId).ToList();
        }

        /// <summary>
        /// When no settings are stored for this connection, the defaults are serialised to JSON,
        /// saved and returned, and the passed-in currentSettings is ignored. Otherwise
        /// currentSettings is changed in place: each blank string and each id of zero or less is
        /// replaced by its default. The result is returned but not saved. In that branch
        /// currentSettings and its contact, invoice, bill and expense sections must not be null.
        /// </summary>
        public SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings)
        {
            SyncSettings defaultSettings = new SyncSettings();
            defaultSettings = GetDefaultSyncSettings(organisationId, defaultSettings);

            if (!HasSyncSettings(organisationId, connectSettingsId))
            {
                currentSettings = defaultSettings;
                string settings = JsonConvert.SerializeObject(currentSettings);
                UpdateSettings(organisationId, connectSettingsId, settings);
                return currentSettings;
            }
            else
            {
                // Prefixes count as missing when they are null, empty or whitespace only. A
                // non-blank value from the user is kept.
                if (string.IsNullOrWhiteSpace(currentSettings.ContactSyncSettings.StaffUniqueIdPrefix))
                {
                    currentSettings.ContactSyncSettings.StaffUniqueIdPrefix = defaultSettings.ContactSyncSettings.StaffUniqueIdPrefix;
                }

                if (string.IsNullOrWhiteSpace(currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix))
                {
                    currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix = defaultSettings.ContactSyncSettings.SupplierUniqueIdPrefix;
                }

                // Option and source ids of zero or less are treated as unset. For example, a
                // ReferenceSourceId of 0 takes the default value, while 3 is kept.
                if (currentSettings.InvoiceSyncSettings.InvoiceTextOptionId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.InvoiceTextOptionId = defaultSettings.InvoiceSyncSettings.InvoiceTextOptionId;
                }

                if (currentSettings.InvoiceSyncSettings.ReferenceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ReferenceSourceId = defaultSettings.InvoiceSyncSettings.ReferenceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.InvoiceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.InvoiceSourceId = defaultSettings.InvoiceSyncSettings.InvoiceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ServiceOptionId = defaultSettings.InvoiceSyncSettings.ServiceOptionId;
                }

                if (currentSettings.InvoiceSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.AccountSourceId = defaultSettings.InvoiceSyncSettings.AccountSourceId;
                }

                if (string.IsNullOrWhiteSpace(currentSettings.InvoiceSyncSettings.AccountCode))
                {
                    currentSettings.InvoiceSyncSettings.AccountCode = defaultSettings.InvoiceSyncSettings.AccountCode;
                }

                // Bill settings are filled with the same rules, using the bill defaults.
                if (currentSettings.BillSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.BillSyncSettings.ServiceOptionId = defaultSettings.BillSyncSettings.ServiceOptionId;
                }

                if (currentSettings.BillSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.BillSyncSettings.AccountSourceId = defaultSettings.BillSyncSettings.AccountSourceId;
                }

                if (string.IsNullOrWhiteSpace(currentSettings.BillSyncSettings.AccountCode))
                {
                    currentSettings.BillSyncSettings.AccountCode = defaultSettings.BillSyncSettings.AccountCode;
                }

                if (currentSettings.BillSyncSettings.LineDescriptionOptionId <= 0)
                {
                    currentSettings.BillSyncSettings.LineDescriptionOptionId = defaultSettings.BillSyncSettings.LineDescriptionOptionId;
                }

                // Expense settings are filled with the same rules, using the expense defaults.
                if (currentSettings.ExpenseSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.ServiceOptionId = defaultSettings.ExpenseSyncSettings.ServiceOptionId;
                }

                if (currentSettings.ExpenseSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.AccountSourceId = defaultSettings.ExpenseSyncSettings.AccountSourceId;
                }

                if (string.IsNullOrWhiteSpace(currentSettings.ExpenseSyncSettings.AccountCode))
                {
                    currentSettings.ExpenseSyncSettings.AccountCode = defaultSettings.ExpenseSyncSettings.AccountCode;
                }

                if (currentSettings.ExpenseSyncSettings.LineDescriptionOptionId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.LineDescriptionOptionId = defaultSettings.ExpenseSyncSettings.LineDescriptionOptionId;
                }

                // Only the fields tested above are filled. Any other field of currentSettings
                // keeps whatever value it already had.
                return currentSettings;
            }
        }
    }
}
