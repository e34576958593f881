/*
 * Builds default sync settings, lists of setting options and lookup items, and imports
 * accounting-side customers and suppliers as local contacts. The import path runs through
 * findContacts. It merges fetched customers and suppliers into ContactForImport rows, matches each
 * row against existing contacts, and keeps the resulting list in ApplicationDataCache under
 * _cacheListKey. FindContactsToImport must run before Import or ImportAll. It decides when that
 * cached list is thrown away, because findContacts only uses its search argument when nothing is
 * cached. Import and ImportAll create contacts through _contactsService and then update or clear
 * the cache so the next listing shows what was imported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        /// <summary>
        /// Fills in and returns the same currentSettings instance passed in. Each default account
        /// is the entry with the lowest DisplayID in its fetched list.
        /// </summary>
        public SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings)
        {
            // Export starts at the first day of the current month, so a call made mid-month also
            // covers the days already past in that month.
            currentSettings.ExportFromDate = DateTime.Now.FirstDayOfMonth();
            currentSettings.ContactSyncSettings.ContactNameTruncated = true;
            currentSettings.ContactSyncSettings.StaffUniqueIdPrefix = "E-";
            currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix = "S-";

            currentSettings.InvoiceSyncSettings.InvoiceTextOptionId = (int)InvoiceTextOption.AddAsLineItem;
            currentSettings.InvoiceSyncSettings.ReferenceSourceId = (int)InvoiceReferenceType.ProjectName;
            currentSettings.InvoiceSyncSettings.InvoiceSourceId = 37;
            currentSettings.InvoiceSyncSettings.ServiceOptionId = (int)InvoiceIntegrationLevel.Project;
            currentSettings.InvoiceSyncSettings.AccountSourceId = (int)AccountCodeSource.ExportMyobRevenueAccount;

            currentSettings.InvoiceSyncSettings.MyobAccountId = _myob.FetchRevenueAccounts().OrderBy(a => a.DisplayID).FirstOrDefault().AccountID;

            // Only rules with exactly one tax line get a default mapping. Rules with no lines or
            // several lines, and rules for which no matching tax code is found, are left unmapped.
            var synergyTaxes = GetAllSynergyTaxRules(organisationId);
            var myobTaxes = _myob.FetchAllTaxCodes();

            if (synergyTaxes != null)
            {
                foreach (var synTaxRule in synergyTaxes)
                {
                    if (synTaxRule.TaxLines.Count == 1)
                    {
                        // A zero-rate rule maps to the first zero-rate code whose Code contains
                        // "FRE". Any other single-line rule maps to the first positive-rate code
                        // containing "GST". The same pair is written to both the invoice and the
                        // expense tax maps, keyed by the rule Id as a string.
                        if (synTaxRule.TaxLines.FirstOrDefault().Rate==0)
                        {
                            var myobtax = myobTaxes.Where(t=>t.Rate==0 && t.Code.Contains("FRE")).FirstOrDefault();
                            if (myobtax!=null)
                            {
                                currentSettings.InvoiceSyncSettings.TaxMapping.Add(synTaxRule.Id.ToString(), myobtax.TaxCodeID.ToString());
                                currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(synTaxRule.Id.ToString(), myobtax.TaxCodeID.ToString());
                            }
                        }
                        else
                        {
                            var myobtax = myobTaxes.Where(t => t.Rate>0 && t.Code.Contains("GST")).FirstOrDefault();
                            if (myobtax != null)
                            {
                                currentSettings.InvoiceSyncSettings.TaxMapping.Add(synTaxRule.Id.ToString(), myobtax.TaxCodeID.ToString());
                                currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(synTaxRule.Id.ToString(), myobtax.TaxCodeID.ToString());
                            }
                        }
                    }
                }
            }

            currentSettings.PaymentSyncSettings.ImportPayments = true;
            currentSettings.PaymentSyncSettings.ExportPayments = false;
            currentSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount = true;

            // Every payment type is mapped to one shared account, the payment account with the
            // lowest DisplayID. This matches MapAllPaymentsToOneAccount being set to true above.
            // The same id is also stored as MyobPaymentAccountId.
            var synergyPayMethods = GetAllSynergyPaymentTypes(organisationId);
            var accountId = _myob.FetchPaymentAccounts().OrderBy(a => a.DisplayID).FirstOrDefault().AccountID;

            if (synergyPayMethods != null)
            {
                foreach (var synPayType in synergyPayMethods)
                {
                    currentSettings.PaymentSyncSettings.AccountMapping.Add(synPayType.Id.ToString(), accountId.ToString());
                }
            }

            currentSettings.PaymentSyncSettings.MyobPaymentAccountId = accountId;


            currentSettings.TrackingCategorySettings.TrackingCategoryMapping.Add("myobCategory", new TrackingCategoryRow() { SynergyTrackingOptionId = 116 });


            currentSettings.BillSyncSettings.ExportBills = true;
            currentSettings.BillSyncSettings.BillNoteAsZeroLineItem = true;
            currentSettings.BillSyncSettings.ImportPaidStatus = false;
            currentSettings.BillSyncSettings.ServiceOptionId = ConnectServiceConstants.ExpenseType;
            currentSettings.BillSyncSettings.AccountSourceId = ConnectAccountSourceConstants.Fixed;
            // Bills and expenses each take the first expense account by DisplayID, so both default
            // to the same account when the fetched list is the same.
            currentSettings.BillSyncSettings.MyobAccountId = _myob.FetchExpenseAccounts().OrderBy(a => a.DisplayID).FirstOrDefault().AccountID;
            currentSettings.BillSyncSettings.LineDescriptionOptionId = 99;

            currentSettings.ExpenseSyncSettings.ExportExpenses = true;
            currentSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem = true;
            currentSettings.ExpenseSyncSettings.ServiceOptionId = 114;
            currentSettings.ExpenseSyncSettings.AccountSourceId = 111;
            currentSettings.ExpenseSyncSettings.MyobAccountId = _myob.FetchExpenseAccounts().OrderBy(a => a.DisplayID).FirstOrDefault().AccountID; 
            currentSettings.ExpenseSyncSettings.LineDescriptionOptionId = 106;

            return currentSettings;
        }

        /// <summary>
        /// The option getters below pass straight through to _db.ConnectOptions and return its
        /// lists unchanged for the settings screens.
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForMyobInvoices()
        {
            return _db.ConnectOptions.GetAccountSourceForMyobInvoices();
        }

        public List<ConnectSettingsOption> GetReferenceSourceForMyobInvoices()
        {
            return _db.ConnectOptions.GetReferenceSourceForMyobInvoices();
        }

        public List<ConnectSettingsOption> GetInvoiceTextOptionsForMyobInvoices()
        {
            return _db.ConnectOptions.GetInvoiceTextOptionForMyobInvoices();
        }

        //Bills
        public List<ConnectSettingsOption> GetAccountSourceForMyobBills()
        {
            return _db.ConnectOptions.GetAccountSourceForMyobBills();
        }
        public List<ConnectSettingsOption> GetLineDescriptionSourceForMyobBills()
        {
            return _db.ConnectOptions.GetLineDescriptionSourceForMyobBills();
        }
        public List<ConnectSettingsOption> GetJobItemSourceForMyobBills()
        {
            return _db.ConnectOptions.GetJobItemSourceForMyobBills();
        }

        public List<ConnectSettingsOption> GetJobItemSourceForMyobExpenses()
        {
            return _db.ConnectOptions.GetJobItemSourceForMyobExpenses();
        }

        public List<ConnectSettingsOption> GetAccountSourceForMyobExpenses()
        {
            return _db.ConnectOptions.GetAccountSourceForMyobExpenses();
        }

        public List<ConnectSettingsOption> GetLineDescriptionSourceForMyobExpenses()
        {
            return _db.ConnectOptions.GetLineDescriptionSourceForMyobExpenses();
        }

        /// <summary>
        /// Only active disciplines are returned, each as a ListItem with the Id as Value and the
        /// Name as Text.
        /// </summary>
        public List<ListItem> GetAllDisciplines(long organisationId)
        {
            var disciplines = _db.Disciplines.GetAll(organisationId, new FilterCriteria() { ActiveId = ActiveFilter.Active.ToInt() }).ToList();
            return disciplines.Select(d => new ListItem() { Value = d.Id, Text = d.Name }).ToList();
        }

        /// <summary>
        /// Same shape as GetAllDisciplines, filtered to active cost centres.
        /// </summary>
        public List<ListItem> GetAllCostCentres(long organisationId)
        {
            var costcentres = _db.CostCentres.GetAll(organisationId, new FilterCriteria() { ActiveId = ActiveFilter.Active.ToInt() }).ToList();
            return costcentres.Select(d => new ListItem() { Value = d.Id, Text = d.Name }).ToList();
        }

        /// <summary>
        /// Offices are mapped the same way, but no active filter is applied here.
        /// </summary>
        public List<ListItem> GetAllOffices(long organisationId)
        {
            return _db.Offices.GetOffices(organisationId).ToList().Select(o => new ListItem() { Value = o.Id, Text = o.Name }).ToList();
        }

        /// <summary>
        /// Returns whatever string CreateImportAccountingContactsJob gives back for the queued job.
        /// existingjobId is passed through unchanged.
        /// </summary>
        public string GetMyobContactsForImport(long organisationId, long loggedInUserId, string existingjobId, long connectSettingsId)
        {
            var allCustomers = _myob.FetchAllCustomers();
            // The Any check only skips filtering an empty list. Either way, only active records go
            // forward.
            if (allCustomers.Any())
            {
                allCustomers = allCustomers.Where(x => x.IsActive).ToList();
            }

            var allSuppliers = _myob.FetchAllSuppliers();
            if (allSuppliers.Any())
            {
                allSuppliers = allSuppliers.Where(x => x.IsActive).ToList();
            }

            // Customers and suppliers form one name-ordered list. It is paired with
            // connectSettingsId as the job parameters.
            var allContacts = allCustomers.Concat(allSuppliers).OrderBy(x => x.Name).ToList();

            var parameters = Tuple.Create(connectSettingsId, allContacts);

            return _importsRepository.CreateImportAccountingContactsJob<MyobContact>(existingjobId, "IMPORT_CONTACTS", organisationId, loggedInUserId, parameters, "MYOB_CONTACT_IMPORT");
        }

        /// <summary>
        /// Decides whether the cached contact list can be reused before findContacts reads it.
        /// </summary>
        public List<ContactForImport> FindContactsToImport(long organisationId, string search)
        {
            // "?" is the fallback when no search is cached. Example: first call with "ab" reads
            // "?", clears the list and fetches. A second call with "ab" matches, so the cached
            // list is reused. A literal "?" search clears the list every time.
            var cachedSearch = ApplicationDataCache.GetOrDefault(_cacheSearchKey, () => "?");
            if (cachedSearch != search || cachedSearch == "?")
            {
                ApplicationDataCache.Clear(_cacheListKey);
            }
            // The search is stored after the comparison so the next call compares against this
            // one.
            ApplicationDataCache.Set(_cacheSearchKey, search);

            return findContacts(organisationId, search);
        }

        /// <summary>
        /// Imports the single new row whose Name and CardID both match. Rows already imported, or
        /// with no match, are ignored.
        /// </summary>
        public void Import(long organisationId, string name, string cardid, string search)
        {
            // Reads the cached list when one exists, so the row found here is the same object that
            // is flagged below.
            var contacts = findContacts(organisationId, search);
            var clientRole = _roles.FindByName(organisationId, Strings.Client);
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier);

            var contact = contacts.Where(c => c.Name == name && c.CardID == cardid && c.IsNew).FirstOrDefault();
            if (contact != null)
            {
                var newContact = convertContactToImport(organisationId, clientRole, supplierRole, contact);
                _contactsService.Create(organisationId, newContact, roles(clientRole, supplierRole, contact), "MYOB");
                // Flagging the row and writing the list back to the cache keeps it in the next
                // listing, but marked as no longer new. A repeat call then finds no new row and
                // does nothing.
                contact.IsNew = false;

                ApplicationDataCache.Set(_cacheListKey, contacts);
            }
        }

        /// <summary>
        /// Creates a contact for every row still marked new and returns how many were created. An
        /// empty list returns 0.
        /// </summary>
        public long ImportAll(long organisationId, string search)
        {
            var contacts = findContacts(organisationId, search);
            var clientRole = _roles.FindByName(organisationId, Strings.Client);
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier);
            var importContacts = contacts.Where(c => c.IsNew).ToList();

            var count = 0;
            foreach (var contact in importContacts)
            {
                var newContact = convertContactToImport(organisationId, clientRole, supplierRole, contact);
                _contactsService.Create(organisationId, newContact, roles(clientRole, supplierRole, contact), "MYOB");
                contact.IsNew = false;
                count++;
            }

            // The cache is cleared rather than updated, so the next findContacts call fetches and
            // matches everything again.
            ApplicationDataCache.Clear(_cacheListKey);
            return count;
        }

        /// <summary>
        /// Copies a ContactForImport onto a contact from _contactsService.CreateNew. The caller
        /// still has to pass it to Create.
        /// </summary>
        private Contact convertContactToImport(long organisationId, Role clientRole, Role supplierRole, ContactForImport contact)
        {
            var newContact = _contactsService.CreateNew(organisationId);
            newContact.Name = contact.Name;
            newContact.Email = contact.Email;
            newContact.CardId = contact.CardID;

            // Companies keep the ContactTypeId that CreateNew set. Individuals are switched to
            // Person and get first and last names.
            if (!contact.IsCompany)
            {
                newContact.ContactTypeId = (long)WellKnownConstants.ContactType.Person;
                newContact.FirstName = contact.FirstName;
                newContact.LastName = contact.LastName;
            }

            newContact.Phones.Phone = contact.Phone;
            newContact.Phones.Mobile = contact.Mobile;
            newContact.AddressHome.Address1 = contact.Address1;
            newContact.AddressHome.Address2 = contact.Address2;
            newContact.AddressHome.Town = contact.Town;
            newContact.AddressHome.State = contact.State;
            newContact.AddressHome.ZipCode = contact.Postcode;
            newContact.AddressHome.Country = contact.Country;
            // The work address is filled from the billing fields, and the home address from the
            // street fields.
            newContact.AddressWork.Address1 = contact.BillingAddress1;
            newContact.AddressWork.Address2 = contact.BillingAddress2;
            newContact.AddressWork.Town = contact.BillingTown;
            newContact.AddressWork.State = contact.BillingState;
            newContact.AddressWork.ZipCode = contact.BillingPostcode;
            newContact.AddressWork.Country = contact.Country;
            return newContact;
        }

        /// <summary>
        /// Builds the merged import list only when nothing is cached under _cacheListKey. Otherwise
        /// the cached list is returned and search is not used.
        /// </summary>
        private List<ContactForImport> findContacts(long organisationId, string search)
        {
            return ApplicationDataCache.GetOrAdd(_cacheListKey, () =>
            {
                var importContacts = new List<ContactForImport>();
                var customers = _myob.FindCustomers(search).OrderBy(x => x.Name).ToList();
                var suppliers = _myob.FindSuppliers(search).OrderBy(x => x.Name).ToList();
                var synergyContacts = _contactsService.GetAll(organisationId);

                customers.ForEach(x =>
                {
                    // Matches an existing contact in three steps. First by CardId when the
                    // customer has one. Failing that, by Name for a company with no CardID.
                    // Failing that, by first and last name for an individual with no CardID. A
                    // customer with a CardID that matches nobody is therefore new even if a
                    // contact with the same name exists.
                    var synergy = synergyContacts.Where(s => s.CardId == x.CardID && !string.IsNullOrEmpty(x.CardID)).FirstOrDefault();
                    if (synergy == null) { synergy = synergyContacts.Where(s => s.Name == x.Name && !x.IsIndividual && string.IsNullOrEmpty(x.CardID)).FirstOrDefault(); }
                    if (synergy == null) { synergy = synergyContacts.Where(s => s.FirstName == x.FirstName && s.LastName == x.LastName && x.IsIndividual && string.IsNullOrEmpty(x.CardID)).FirstOrDefault(); }
                    var contact = new ContactForImport()
                    {
                        IsNew = synergy == null,
                        Name = x.IsIndividual ? string.Format("{0} {1}", x.FirstName, x.LastName)?.Trim() : x.Name,
                        CardID = x.CardID,
                        LastName = x.LastName,
                        FirstName = x.FirstName,
                        IsCompany = !x.IsIndividual,
                        Email = x.BillToEmail,
                        IsClient = true,
                        IsSupplier = false,
                    };

                    contact.Address1 = x.AddressStreet;
                    contact.Address2 = "";
                    contact.Town = x.AddressCity;
                    contact.State = x.AddressState;
                    contact.Postcode = x.AddressPostCode;
                    contact.Country = x.AddressCountry;
                    contact.BillingAddress1 = x.BillToStreet;
                    contact.BillingAddress2 = "";
                    contact.BillingTown = x.BillToCity;
                    contact.BillingState = x.BillToState;
                    contact.BillingPostcode = x.BillToPostCode;
                    contact.BillingCountry = x.BillToCountry;

                    // BillToPhone1 becomes the mobile number and BillToPhone2 the phone number.
                    contact.Mobile = x.BillToPhone1;
                    contact.Phone = x.BillToPhone2;

                    importContacts.Add(contact);
                });

                suppliers.ForEach(x =>
                {
                    var synergy = synergyContacts.Where(s => s.CardId == x.CardID && !string.IsNullOrEmpty(x.CardID)).FirstOrDefault();

                    // A supplier with no CardID that matches an already listed company by name, or
                    // an already listed person by first and last name, is merged into that row
                    // instead of being added again. Example: customer "Acme" and supplier "Acme",
                    // neither with a CardID, give one row with IsClient and IsSupplier both true.
                    var sameContact = importContacts.Where(s => s.Name == x.Name && !x.IsIndividual && s.IsCompany && string.IsNullOrEmpty(x.CardID)).FirstOrDefault();
                    var samePersonContact = importContacts.Where(s => s.FirstName == x.FirstName && s.LastName == x.LastName && x.IsIndividual && !s.IsCompany && string.IsNullOrEmpty(x.CardID)).FirstOrDefault();

                    // Both matches can be set at once only if the listed rows differ. Each matched
                    // row gains the supplier flag.
                    if (sameContact != null || samePersonContact != null)
                    {
                        if (sameContact != null) { sameContact.IsSupplier = true; }
                        if (samePersonContact != null) { samePersonContact.IsSupplier = true; }
                    }
                    else
                    {
                        // Unmerged suppliers are matched against existing contacts with the same
                        // three-step rule used for customers.
                        if (synergy == null) { synergy = synergyContacts.Where(s => s.Name == x.Name && !x.IsIndividual && string.IsNullOrEmpty(x.CardID)).FirstOrDefault(); }
                        if (synergy == null) { synergy = synergyContacts.Where(s => s.FirstName == x.FirstName && s.LastName == x.LastName && x.IsIndividual && string.IsNullOrEmpty(x.CardID)).FirstOrDefault(); }
                        var contact = new ContactForImport()
                        {
                            IsNew = synergy == null,
                            Name = x.IsIndividual ? string.Format("{0} {1}", x.FirstName, x.LastName)?.Trim() : x.Name,
                            CardID = x.CardID,
                            LastName = x.LastName,
                            FirstName = x.FirstName,
                            IsCompany = !x.IsIndividual,
                            Email = x.BillToEmail,
                            IsClient = false,
                            IsSupplier = true,
                        };

                        contact.Address1 = x.AddressStreet;
                        contact.Address2 = "";
                        contact.Town = x.AddressCity;
                        contact.State = x.AddressState;
                        contact.Postcode = x.AddressPostCode;
                        contact.Country = x.AddressCountry;
                        contact.BillingAddress1 = x.BillToStreet;
                        contact.BillingAddress2 = "";
                        contact.BillingTown = x.BillToCity;
                        contact.BillingState = x.BillToState;
                        contact.BillingPostcode = x.BillToPostCode;
                        contact.BillingCountry = x.BillToCountry;

                        contact.Mobile = x.BillToPhone1;
                        contact.Phone = x.BillToPhone2;

                        importContacts.Add(contact);
                    }
                });
                return importContacts;
            });
        }

        /// <summary>
        /// Returns the role ids for the contact's client and supplier flags. A role not found by
        /// name is skipped, so the list can be empty.
        /// </summary>
        private List<long> roles(Role clientRole, Role supplierRole, ContactForImport contact)
        {
            var roles = new List<long>();
            if (contact.IsClient && clientRole != null)
            {
                roles.Add(clientRole.Id);
            }
            if (contact.IsSupplier && supplierRole != null)
            {
                roles.Add(supplierRole.Id);
            }
            return roles;
        }
    }
}
