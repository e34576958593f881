using Newtonsoft.Json;
using Bralario.Business.Common.Concrete;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Extensions;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Models.Connect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboPaymentMethod = Bralario.Data.QBO.Entities.StdConnectPaymentMethod;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// This function sets and returns the default settings for QBO
        public SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings)
        {
            // Exports default to starting from the first day of the current month, based on the
            // local clock.
            currentSettings.ExportFromDate = DateTime.Now.FirstDayOfMonth();

            // Set the default ar settings
            currentSettings.InvoiceSyncSettings.InvoiceSourceId = 4; // Default Invoice Source => Matter

            currentSettings.InvoiceSyncSettings.ReferenceSourceId = 65; // Default Reference Source => Job Number

            currentSettings.InvoiceSyncSettings.AccountSourceId = 67; // Default Account Source => Existing Qbo Account

            // Get all the Qbo revenue accounts  for mapping to Synergy accounts
            var accountsInQbo = _Qbo.FetchAllRevenueAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Income).OrderBy(a => a.AccountName).ToList();
            // The default revenue account is the first one by name. It is null when there are no
            // revenue accounts.
            currentSettings.InvoiceSyncSettings.AccountCode = accountsInQbo.FirstOrDefault()?.QboId;

            currentSettings.InvoiceSyncSettings.ServiceOptionId = 63; // Default Description Source => Line description

            // Get all synergy tax rules and qbo tax rules and tax codes
            var synergyTaxRules = GetAllSynergyTaxRules(organisationId);
            var qboTaxCodes = _Qbo.FetchAllTaxCodes();
            var qboTaxRates = _Qbo.FetchAllTaxRates();

            // Loop through all the synergy tax rules and match it with its corresponding qbo tax code
            if (synergyTaxRules != null)
            {
                foreach (var synergyTaxRule in synergyTaxRules)
                {
                    // Only tax rules with exactly one tax line get a default mapping. Rules with
                    // no lines or several lines are left unmapped.
                    if (synergyTaxRule.TaxLines.Count == 1)
                    {
                        // A zero rate maps to the first zero-rate sales tax and zero-rate purchase
                        // tax found. Any other rate maps to the first positive-rate ones. Matching
                        // uses upper-cased substrings of the rate names.
                        if (synergyTaxRule.TaxLines.FirstOrDefault().Rate == 0)
                        {
                            // Find the qbo tax rate matching the free (gst-free income) tax
                            var qboFreeIncome = qboTaxRates.Where(t => t.RateValue == 0 && t.Name.ToUpper().Contains("(SALES")).FirstOrDefault();

                            // If no rate or tax code matches, the rule is skipped, and the sales
                            // and purchase mappings are decided independently. One rule may end up
                            // with only one of the two mappings.
                            if (qboFreeIncome != null)
                            {
                                // Find the corresponding qbo tax code
                                var freeTaxCode = qboTaxCodes.Where(taxCode => taxCode.SalesTaxRateIds.Contains(qboFreeIncome.QboId)).FirstOrDefault();

                                if (freeTaxCode != null)
                                {
                                    // The key is the tax rule id as a string, and the value is the
                                    // id of the first tax code whose sales rate ids include the
                                    // matched rate.
                                    currentSettings.InvoiceSyncSettings.TaxMapping.Add(synergyTaxRule.Id.ToString(), freeTaxCode.QboId);
                                }
                            }

                            // Find the qbo tax rate matching the purchase free (GST-free non-capital (purchases)) tax
                            var qboPurchaseFreeIncome = qboTaxRates.Where(t => t.RateValue == 0 && t.Name.ToUpper().Contains("GST-FREE NON-CAPITAL (PURCHASES)")).FirstOrDefault();

                            if (qboPurchaseFreeIncome != null)
                            {
                                // Find the corresponding qbo tax code
                                var purchasesTaxCode = qboTaxCodes.Where(taxCode => taxCode.PurchaseTaxRateIds.Contains(qboPurchaseFreeIncome.QboId)).FirstOrDefault();

                                if (purchasesTaxCode != null)
                                {
                                    currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(synergyTaxRule.Id.ToString(), purchasesTaxCode.QboId);
                                }
                            }
                        }
                        else
                        {
                            // Find the qbo tax rate matching the item tax (GST) - income
                            var qboTaxIncome = qboTaxRates.Where(t => t.RateValue > 0 && t.Name.ToUpper().Contains("(SALES")).FirstOrDefault();

                            if (qboTaxIncome != null)
                            {
                                // Find the corresponding qbo tax code
                                var incomeTaxCode = qboTaxCodes.Where(taxCode => taxCode.SalesTaxRateIds.Contains(qboTaxIncome.QboId)).FirstOrDefault();

                                if (incomeTaxCode != null)
                                {
                                    currentSettings.InvoiceSyncSettings.TaxMapping.Add(synergyTaxRule.Id.ToString(), incomeTaxCode.QboId);
                                }
                            }

                            var qboPurchaseTaxIncome = qboTaxRates.Where(t => t.RateValue > 0 && t.Name.ToUpper().Contains("GST ON NON-CAPITAL (PURCHASES)")).FirstOrDefault();

                            if (qboPurchaseTaxIncome != null)
                            {
                                // Find the corresponding qbo tax code
                                var purchasesTaxCode = qboTaxCodes.Where(taxCode => taxCode.PurchaseTaxRateIds.Contains(qboPurchaseTaxIncome.QboId)).FirstOrDefault();

                                if (purchasesTaxCode != null)
                                {
                                    currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(synergyTaxRule.Id.ToString(), purchasesTaxCode.QboId);
                                }
                            }
                        }
                    }
                }
            }

            var paymentTypes = GetAllSynergyPaymentTypes(organisationId);
            var accounts = _Qbo.FetchAllPaymentAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Bank).OrderBy(a => a.AccountName).ToList();
            var paymentAccountId = accounts.FirstOrDefault()?.QboId;

            // Fetch all the payment methods
            var qboPaymentMethods = _Qbo.FetchAllPaymentMethods();

            // Set the default settings for payment
            if (paymentTypes != null)
            {
                foreach (var paymentType in paymentTypes)
                {
                    // Every payment type is mapped to the same account, the bank account that
                    // comes first by name. When there is no bank account, no account mapping is
                    // added.
                    if (paymentAccountId != null)
                    {
                        currentSettings.PaymentSyncSettings.AccountMapping.Add(paymentType.Id.ToString(), paymentAccountId.ToString());
                    }

                    // Payment methods are matched by name against the payment type description,
                    // ignoring case. A type without a matching method gets no method mapping.
                    var qboPaymentMethod = qboPaymentMethods.Find(method => method.Name.ToLower() == paymentType.Description.ToLower());
                    if (qboPaymentMethod != null)
                    {
                        currentSettings.PaymentSyncSettings.PaymentTypeMapping.Add(paymentType.Id.ToString(), qboPaymentMethod.QboId);
                    }
                }
            }

            currentSettings.PaymentSyncSettings.ImportPayments = true;
            currentSettings.PaymentSyncSettings.ExportPayments = false;
            if (paymentAccountId != null)
            {
                currentSettings.PaymentSyncSettings.QboPaymentAccountId = paymentAccountId;
            }
            else
            {
                // With no bank account, the payment account id is stored as an empty string rather
                // than null.
                currentSettings.PaymentSyncSettings.QboPaymentAccountId = "";
            }
            currentSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount = true;

            // Set the default contact sync settings
            currentSettings.ContactSyncSettings.ContactNameTruncated = true;
            currentSettings.ContactSyncSettings.StaffUniqueIdPrefix = "E-";
            // Default prefixes for staff and supplier unique ids.
            currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix = "S-";

            // Default job tracking category
            currentSettings.TrackingCategorySettings.TrackingCategoryMapping.Add("0", new TrackingCategoryRow { SynergyTrackingOptionId = 70 }); // Job Manager

            currentSettings.BillSyncSettings.ExportBills = true;
            currentSettings.BillSyncSettings.BillNoteAsZeroLineItem = true;
            currentSettings.BillSyncSettings.ImportPaidStatus = false;
            currentSettings.BillSyncSettings.ServiceOptionId = ConnectOption.ExpenseTypesService;
            currentSettings.BillSyncSettings.AccountSourceId = ConnectOption.FixedBillAccountCode;
            // The default bill account is the first expense account by name, or null when there
            // are none.
            currentSettings.BillSyncSettings.AccountCode = (_Qbo.FetchAllExpenseAccounts().OrderBy(a => a.AccountName).ToList()).FirstOrDefault()?.QboId;
            currentSettings.BillSyncSettings.LineDescriptionOptionId = ConnectOption.BillCommentInBillLines;

            currentSettings.ExpenseSyncSettings.ExportExpenses = true;
            currentSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem = true;
            currentSettings.ExpenseSyncSettings.ServiceOptionId = Libraries.SERVICE_SOURCES.Project;
            currentSettings.ExpenseSyncSettings.AccountSourceId = Libraries.EXPENSE_ACCOUNT_SOURCES.FIXED;
            // The expense default uses the same choice as bills: the first expense account by
            // name.
            currentSettings.ExpenseSyncSettings.AccountCode = (_Qbo.FetchAllExpenseAccounts().OrderBy(a => a.AccountName).ToList()).FirstOrDefault()?.QboId;
            currentSettings.ExpenseSyncSettings.LineDescriptionOptionId = Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Project_Stage_Rate_ExpType;

            return currentSettings;
        }

        /// This function returns all the account options avaiable
        public List<ConnectSettingsOption> GetAccountSourceForQboInvoices()
        {
            return _db.ConnectOptions.GetAccountSourceForQboInvoices();
        }

        /// This function returns all the reference options available
        public List<ConnectSettingsOption> GetReferenceSourceForQboInvoices()
        {
            return _db.ConnectOptions.GetReferenceSourceForQboInvoices();
        }

        /// This function returns all staff
        public List<ListItem> GetAllStaff(long organisationId)
        {
            var staffs = _db.Staff.All(organisationId).ToList();
            return staffs.Select(d => new ListItem() { Value = d.Id, Text = d.Name }).ToList();
        }

        /// This function returns all the disciplines
        public List<ListItem> GetAllDisciplines(long organisationId)
        {
            var Disciplines = _db.Disciplines.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            return Disciplines.Select(d => new ListItem() { Value = d.Id, Text = d.Name }).ToList();
        }

        /// This function returns all the cost centres
        public List<ListItem> GetAllCostCentres(long organisationId)
        {
            var CostCentres = _db.CostCentres.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            return CostCentres.Select(d => new ListItem() { Value = d.Id, Text = d.Name }).ToList();
        }

        /// This function updates and returns the settings
        public override ConnectSettings UpdateSettings(long organisationId, long id, string settings)
        {
            SyncSettings oldSettings = null;
            // Only an existing record, where id is greater than 0, is read before saving. A new
            // record is saved without an audit.
            if (id > 0)
            {
                // The old settings must be loaded before the base update, so the audit compares
                // the state before the save with the state after it.
                oldSettings = GetSyncSettings(organisationId, id);
            }
            ConnectSettings savedSettings = base.UpdateSettings(organisationId, id, settings);

            if (oldSettings != null)
            {
                var newSettings = new SyncSettings();

                // Convert new settings to list of settings
                if (!string.IsNullOrEmpty(savedSettings.Settings))
                {
                    newSettings = (SyncSettings)JsonConvert.DeserializeObject(savedSettings.Settings, typeof(SyncSettings));
                }

                AuditSettingsChanges(organisationId, id, oldSettings, newSettings);
            }

            return savedSettings;
        }

        /// This function returns the qbo payments from the given date
        public List<QboPayment> FetchPaymentsFromDate(DateTime dateFrom)
        {
            return _Qbo.FetchPaymentsFromDate(dateFrom);
        }

        /// This function returns all the qbo payment methods
        public List<QboPaymentMethod> GetAllQboPaymentMethods()
        {
            return _Qbo.FetchAllPaymentMethods();
        }

        /// This function returns all the account options avaiable for bill option
        public List<ConnectSettingsOption> GetAccountSourceForQboBills()
        {
            return _db.ConnectOptions.GetAccountSourceForQboBills();
        }

        /// This function returns all the LineDescirption options available for bill option
        public List<ConnectSettingsOption> GetLineDescriptionSourceForQboBills()
        {
            return _db.ConnectOptions.GetLineDescriptionSourceForQboBills();
        }

        /// This function returns all the JobItem options available for bill option
        public List<ConnectSettingsOption> GetJobItemSourceForQboBills()
        {
            return _db.ConnectOptions.GetJobItemSourceForQboBills();
        }

        //// This function returns all the JobItem options available for expense option
        public List<ConnectSettingsOption> GetJobItemSourceForQboExpenses()
        {
            return _db.ConnectOptions.GetJobItemSourceForQboExpenses();
        }

        /// This function returns all the account options avaiable for expense option
        public List<ConnectSettingsOption> GetAccountSourceForQboExpenses()
        {
            return _db.ConnectOptions.GetAccountSourceForQboExpenses();
        }

        /// This function returns all the LineDescirption options available for expense option
        public List<ConnectSettingsOption> GetLineDescriptionSourceForQboExpenses()
        {
            return _db.ConnectOptions.GetLineDescriptionSourceForQboExpenses();
        }

        /// <summary>
        /// Customers and suppliers are merged into one list sorted by display name before being
        /// handed to the import job.
        /// </summary>
        public string GetQboContactsForImport(long organisationId, long loggedInUserId, string existingjobId, long connectSettingsId)
        {
            var customers = _Qbo.FetchAllCustomers();
            var suppliers = _Qbo.FetchAllSuppliers();
            var contacts = customers.Concat(suppliers).OrderBy(x => x.DisplayName).ToList();
            var arg = Tuple.Create(connectSettingsId, contacts);
            return _importsRepository.CreateImportAccountingContactsJob<QboContact>(existingjobId, "IMPORT_CONTACTS", organisationId, loggedInUserId, arg, "QBO_CONTACT_IMPORT");
        }

        /// This function returns the extracted contact information to be imported
        public List<ContactForImport> FindContactsToImport(long organisationId, string search)
        {
            // The cache keeps a "?" marker when no search has been stored yet. The contact list
            // cache is cleared on that first call and whenever the search text changes, so
            // FindContactsByDisplayName below fetches fresh results instead of returning a list
            // built for an earlier search.
            var currentSearch = ApplicationDataCache.GetOrDefault(_cacheSearchKey, () => { return "?"; });

            if (currentSearch != search || currentSearch == "?")
            {
                ApplicationDataCache.Clear(_cacheListKey);
            }

            // The search is stored only after the comparison above, so the next call compares
            // against this search.
            ApplicationDataCache.Set(_cacheSearchKey, search);

            return FindContactsByDisplayName(organisationId, search);
        }

        /// This function imports the selected contact
        public void Import(long organisationId, string name, string search)
        {
            var contacts = FindContactsByDisplayName(organisationId, search); // Get all contacts

            var clientRole = _roles.FindByName(organisationId, Strings.Client); // Get Client role
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier); // Get Supplier role

            // Only a contact still flagged as new is imported. An unknown name or one already
            // imported leaves everything unchanged, including the history.
            var contact = contacts.Where(c => c.Name == name && c.IsNew == true).FirstOrDefault(); // Take the user selected contact
            // In Import the stopwatch times only the conversion and creation of the one contact.
            // In ImportAll it covers the whole loop.
            var elapsedQuarterSeconds = new Stopwatch();
            if (contact != null)
            {
                elapsedQuarterSeconds.Start();
                var contactToCreate = ConvertContactToImport(organisationId, clientRole, supplierRole, contact);
                _contactsService.Create(organisationId, contactToCreate, roles(clientRole, supplierRole, contact), "Qbo", null);
                elapsedQuarterSeconds.Stop();

                var qboData = new QboExportData();

                var identifier = _Qbo.GetQboConnectionProfile().RemoteCompanyIdentifier;
                // The connect settings record is found from the remote company identifier of the
                // current connection profile. The history entry is logged against that record's
                // id.
                var connectSettingsId = _ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, 3, identifier).Id;

                AddConnectHistory(organisationId, qboData, connectSettingsId, elapsedQuarterSeconds.ElapsedMilliseconds);

                // Set the contact as imported
                contact.IsNew = false;

                // Update all the contacts and store in the cache
                ApplicationDataCache.Set(_cacheListKey, contacts);
            }
        }

        /// This function imports all the contacts found
        public int ImportAll(long organisationId, string search)
        {
            var contacts = FindContactsByDisplayName(organisationId, search); // Get all contacts

            var clientRole = _roles.FindByName(organisationId, Strings.Client); // Get Client role
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier); // Get Supplier role

            var list = contacts.Where(c => c.IsNew == true).ToList(); // Take all new users

            var count = 0;

            var qboData = new QboExportData();

            var elapsedQuarterSeconds = new Stopwatch();
            elapsedQuarterSeconds.Start();

            foreach (var contact in list)
            {
                var contactToCreate = ConvertContactToImport(organisationId, clientRole, supplierRole, contact);
                _contactsService.Create(organisationId, contactToCreate, roles(clientRole, supplierRole, contact), "Qbo", null);

                // Set the contact as imported
                contact.IsNew = false;
                count++;
            }

            elapsedQuarterSeconds.Stop();

            var identifier = _Qbo.GetQboConnectionProfile().RemoteCompanyIdentifier;
            var connectSettingsId = _ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, 3, identifier).Id;

            AddConnectHistory(organisationId, qboData, connectSettingsId, elapsedQuarterSeconds.ElapsedMilliseconds);

            // Clear the cached contacts if all is imported
            ApplicationDataCache.Clear(_cacheListKey);

            return count;
        }

        /// This function returns the roles attached to the contact
        private List<long> roles(Role clientRole, Role supplierRole, ContactForImport contact)
        {
            var roles = new List<long>();
            // A role is added only when the contact has that flag and the role was found by name.
            // A contact with neither gets an empty role list.
            if (contact.IsClient == true && clientRole != null)
            {
                roles.Add(clientRole.Id);
            }

            if (contact.IsSupplier == true && supplierRole != null)
            {
                roles.Add(supplierRole.Id);
            }

            return roles;
        }

        /// This function  finds the contacts by the display name using the search
        private List<ContactForImport> FindContactsByDisplayName(long organisationId, string search)
        {
            // The list is built only when the cache has no entry. Import and ImportAll read this
            // same cached list, so the IsNew flags they change stay in effect until the list cache
            // is cleared.
            return ApplicationDataCache.GetOrAdd(_cacheListKey, () =>
            {
                var importContacts = new List<ContactForImport>();

                var qboContacts = _Qbo.FindContactsByDisplayName(search).OrderBy(x => x.CompanyName).ToList(); // Retrieve the Qbo contacts that match the search criteria

                var synergyContacts = _contactsService.GetAll((int)organisationId); // Retrieve the contacts currently in Synergy

                qboContacts.ForEach(x =>
                {
                    // Check to see if the Qbo contact exists in synergy
                    // A person (no company name) goes by the display name, as the contacts import names it.
                    var name = string.IsNullOrWhiteSpace(x.CompanyName) ? x.DisplayName : x.CompanyName;
                    var existingContact = synergyContacts.Where(s => s.Name == name).FirstOrDefault();

                    var contactToImport = new ContactForImport()
                    {
                        IsNew = existingContact == null ? true : false,
                        Name = name,
                        LastName = x.LastName,
                        FirstName = x.FirstName,
                        IsClient = x.IsCustomer,
                        IsSupplier = x.IsSupplier,
                        Email = x.Email,
                    };

                    // The billing address fills the billing fields, which later become the work
                    // address. The shipping address becomes the home address.
                    if (x.BillAddr != null)
                    {
                        contactToImport.BillingAddress1 = x.BillAddr.AddressLine1;
                        contactToImport.BillingAddress2 = x.BillAddr.AddressLine2;
                        contactToImport.BillingTown = x.BillAddr.City;
                        contactToImport.BillingPostcode = x.BillAddr.PostalCode;
                        contactToImport.BillingCountry = x.BillAddr.Country;
                    }

                    if (x.ShipAddr != null)
                    {
                        contactToImport.Address1 = x.ShipAddr.AddressLine1;
                        contactToImport.Address2 = x.ShipAddr.AddressLine2;
                        contactToImport.Town = x.ShipAddr.City;
                        contactToImport.Postcode = x.ShipAddr.PostalCode;
                        contactToImport.Country = x.ShipAddr.Country;
                    }

                    contactToImport.Phone = x.Phone;
                    contactToImport.Mobile = x.Mobile;
                    importContacts.Add(contactToImport);
                }
                );

                return importContacts;
            });
        }

        /// This function converts a contact to import to a synergy contact
        private Contact ConvertContactToImport(long organisationId, Role clientRole, Role supplierRole, ContactForImport contact)
        {
            // CreateNew supplies the contact whose Phones, AddressHome and AddressWork are then
            // written to directly.
            var contactToCreate = _contactsService.CreateNew(organisationId);
            contactToCreate.Name = contact.Name;
            contactToCreate.Email = contact.Email;
            contactToCreate.Phones.Phone = contact.Phone;
            contactToCreate.Phones.Mobile = contact.Mobile;

            contactToCreate.AddressHome.Address1 = contact.Address1;
            contactToCreate.AddressHome.Address2 = contact.Address2;
            contactToCreate.AddressHome.Town = contact.Town;
            // State and BillingState are never filled in FindContactsByDisplayName, so they keep
            // whatever ContactForImport defaults to.
            contactToCreate.AddressHome.State = contact.State;
            contactToCreate.AddressHome.ZipCode = contact.Postcode;
            contactToCreate.AddressHome.Country = contact.Country;

            contactToCreate.AddressWork.Address1 = contact.BillingAddress1;
            contactToCreate.AddressWork.Address2 = contact.BillingAddress2;
            contactToCreate.AddressWork.Town = contact.BillingTown;
            contactToCreate.AddressWork.State = contact.BillingState;
            contactToCreate.AddressWork.ZipCode = contact.BillingPostcode;
            contactToCreate.AddressWork.Country = contact.BillingCountry;

            return contactToCreate;
        }
    }
}
