/*
 * Validates Synergy payments before they are exported to MYOB, maps each one to a MYOB account and
 * contact, and converts Synergy invoice payments into MyobPayment objects. Most other methods pass
 * calls straight to the `_myob` client for connection, login and company files, or read option
 * lists from `_db`. MYOB lookup lists are cached in ApplicationDataCache under keys that begin
 * with the session id, so ClearMyobDataInCache can purge one session's entries by prefix and
 * RefreshMyobData can then refill them. CheckSyncSettings either saves default settings or fills
 * unset fields in the caller's settings from those defaults.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Helpers;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;

namespace Bralario.Business.Practice.Concrete.Connect {

    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        ///// <summary>
        ///// This function has all the logic to check every single payment and set its validation messages.
        ///// If any payment's invoice is dated before the user selected export date, the MYOB invoices for the
        ///// payments' invoice date range are fetched so that older invoices are checked too.
        ///// </summary>
        ///// <param name="syncSettings">
        ///// User selected account mapping objects
        ///// </param>
        ///// <param name="payments">
        ///// Payments from synergy that has date ranged from user selection
        ///// </param>
        ///// <param name="existingInvoicesAtMyob">List of MYOB invoices sync'd within the user selected date range.
        ///// </param>
        ///// <param name="skippedRecords">Synergy skipped records within the selected date range </param>
        ///// <param name="invoicesToExport">Synergy invoices within the selected date range</param>
        ///// <param name="myobLockDate">MYOB lock Date</param>
        ///// <param name="contactsToExport">Contacts being exported, used to set the payment's contact</param>
        ///// <returns>List of MYOB payments</returns>
        private List<MyobPayment> PopulatePaymentValues(SyncSettings syncSettings, List<MyobPayment> payments,
            List<MyobInvoice> existingInvoicesAtMyob, List<ConnectSkippedRecord> skippedRecords, List<MyobInvoice> invoicesToExport,
            DateTime myobLockDate, List<MyobContact> contactsToExport, List<MyobAccount> accounts)
        {
            // Shared by every iteration of the lambda below; each check assigns it just before
            // testing for a duplicate, so no value carries over between checks.
            string validationMessage = string.Empty;
            DateTime? minDate = null;
            DateTime? maxDate = null;
            if (payments.Count > 0)
            {
                // The range uses the payments' invoice dates, not their payment dates, with the
                // time removed. It is only computed for a non-empty list, because Min and Max on
                // an empty sequence throw InvalidOperationException.
                minDate = payments.Min(p => p.InvoiceDate.Date);
                maxDate = payments.Max(p => p.InvoiceDate.Date);
            }
            // By default the invoices already fetched for the selected export range are reused for
            // the existing-invoice lookup below.
            List<MyobInvoice> myobInvoices = existingInvoicesAtMyob;

            if (minDate != null)
            {
                // Example: export from 1 March and earliest invoice date 10 February gives a fetch
                // from 10 February to the latest invoice date. The fetched list replaces
                // existingInvoicesAtMyob for every lookup below; the two lists are not merged.
                if (minDate.Value.Date < syncSettings.ExportFromDate.Date)
                {
                    // Fetch invoices covering the payments' invoice dates
                    myobInvoices = _myob.FetchInvoicesFromDateRange(minDate.Value, maxDate.Value);
                }
            }

            // Each payment is checked in place. Every message is added only if the same text is
            // not already present, so running this again on the same payment objects does not
            // repeat those messages.
            payments.ForEach(payment =>
            {
                // First check lock date
                if (payment.Date.Date <= myobLockDate.Date)
                {
                    validationMessage = "Payment date " + payment.Date.ToShortDateString() + " cannot be earlier than the MYOB lock date of " + myobLockDate.ToShortDateString() + ".";
                    if (!payment.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        payment.ValidationErrors.Add(validationMessage);
                    }
                }

                // next check to see if invoice is exported.  If not, add a validation error
                if (invoicesToExport.Where(i => i.SynergyInvoiceId == payment.SynergyInvoiceId).FirstOrDefault() == null)
                {
                    // Reached only when the payment's invoice is not in this export batch. Only
                    // skipped records whose RecordDataType is Invoice count, and their RecordId is
                    // compared with SynergyInvoiceId.
                    if (skippedRecords.Where(s => s.RecordDataType == (byte)RecordDataType.Invoice).Select(s => s.RecordId).ToList().Contains(payment.SynergyInvoiceId))
                    {
                        validationMessage = "Payment cannot be processed because Synergy invoice #" + payment.InvoiceNumber + " is skipped.";
                        if (!payment.ValidationErrors.Exists(e => e == validationMessage))
                        {
                            payment.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // The invoice may already exist in MYOB
                        MyobInvoice invoice = myobInvoices.Where(x => x.InvoiceNumber == payment.InvoiceNumber && x.Date == payment.InvoiceDate).FirstOrDefault();
                        // The MYOB invoice is matched on invoice number and exact DateTime
                        // equality with InvoiceDate, so a different time component on either side
                        // means no match.
                        if (invoice == null)
                        {
                            validationMessage = "Payment cannot be processed becasue invoice #" + payment.InvoiceNumber + " not found in MYOB.";
                            if (!payment.ValidationErrors.Exists(e => e == validationMessage))
                            {
                                payment.ValidationErrors.Add(validationMessage);
                            }                            
                        } else if (invoice.TotalOwingIncTax < payment.Amount)
                        {
                            // Fires only when the amount owing is strictly less than the payment.
                            // Example: owing 100.00 and payment 120.00 gives an error, while a
                            // payment of exactly 100.00 passes. Both amounts are formatted as
                            // currency using the current culture.
                            validationMessage = "Synergy Payment amount of " + payment.Amount.ToString("C") + " is greater than the " +
                                "than MYOB invoice owing amount of " + invoice.TotalOwingIncTax.ToString("C") + ".";
                            if (!payment.ValidationErrors.Exists(e => e == validationMessage))
                            {
                                payment.ValidationErrors.Add(validationMessage);
                            }
                        }
                    }
                }

                // Reset on every run so that Guid.Empty reliably means no account was found when
                // it is tested after the mapping branches.
                payment.AccountID = Guid.Empty;
                if (syncSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount)
                {
                    // In single-account mode every payment gets the one configured account, but
                    // only if that id appears in the supplied accounts list.
                    MyobAccount account = accounts.Where(acct => acct.AccountID == syncSettings.PaymentSyncSettings.MyobPaymentAccountId).FirstOrDefault();
                    if (account != null)
                    {
                        payment.AccountID = account.AccountID;
                        payment.AccountCode = account.DisplayID;
                    }
                }
                else
                {
                    // Per-type mapping is keyed by the payment type id as a string. The stored
                    // value is compared with AccountID.ToString(), which formats a Guid in
                    // lowercase with hyphens, so mapped values must use that form to match.
                    if (syncSettings.PaymentSyncSettings.AccountMapping.ContainsKey(payment.SynergyPaymentTypeId.ToString()))
                    {
                        MyobAccount account = accounts.Where(acct => acct.AccountID.ToString() == syncSettings.PaymentSyncSettings.AccountMapping[payment.SynergyPaymentTypeId.ToString()]).FirstOrDefault();
                        if (account != null)
                        {
                            payment.AccountID = account.AccountID;
                            payment.AccountCode = account.DisplayID;
                        }
                    }
                }
                // Covers both modes: a missing mapping key, or a configured id that is absent from
                // the accounts list.
                if (payment.AccountID == Guid.Empty)
                {
                    validationMessage = "Account code not mapped for payment type '" + payment.SynergyPaymentTypeName + "'.";
                    if (!payment.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        payment.ValidationErrors.Add(validationMessage);
                    }
                }

                // Look up contact among the contacts being exported
                MyobContact contact = contactsToExport.Where(c => c.SynergyContactId == payment.SynergyContactId).FirstOrDefault();
                // The contact is matched by SynergyContactId among the contacts being exported.
                // Its errors are appended without the duplicate-text check used above. The
                // exported contact replaces the minimal contact built during mapping, and its
                // ContactID becomes CustomerID. With no match, Contact and CustomerID are left as
                // they were.
                if (contact != null)
                {
                    if (contact.ValidationErrors.Count > 0)
                    {
                        payment.ValidationErrors.AddRange(contact.ValidationErrors);
                    }
                    payment.Contact = contact;
                    payment.CustomerID = contact.ContactID;
                }
            });

            // The same list instance is returned, with each payment modified in place.
            return payments;
        }

        ///// <summary>
        ///// Map Synergy Invoice payment objects to MYOB Payment Object
        ///// </summary>
        ///// <param name="InvoicePayment">Synergy Payment Object</param>
        ///// <returns>MYOB Payment Object</returns>
        private MyobPayment SynergyInvoicePaymentToMyobPayment(InvoicePayment InvoicePayment, Guid MyobInvoiceId = default(Guid))
        {
            // Needs Invoice, Invoice.Contact, Invoice.Project and PaymentType to be non-null, or a
            // NullReferenceException follows. IsIndividual is the negation of IsCompany. The
            // payment type description fills both SynergyPaymentTypeName, which is used in the
            // unmapped-account message, and PaymentMethod. Amount is the tax-inclusive amount.
            return new MyobPayment
            {
                InvoiceNumber = InvoicePayment.Invoice.InvoiceNumber,
                InvoiceDate = InvoicePayment.Invoice.Date,
                Contact = new MyobContact
                {
                    IsIndividual = !InvoicePayment.Invoice.Contact.IsCompany,
                    FirstName = InvoicePayment.Invoice.Contact.FirstName,
                    LastName = InvoicePayment.Invoice.Contact.LastName,
                    Name = InvoicePayment.Invoice.Contact.Name
                },
                SynergyInvoiceId = InvoicePayment.InvoiceId,
                SynergyProjectId = InvoicePayment.Invoice.Project.Id,
                SynergyPaymentTypeId = InvoicePayment.PaymentType.Id,
                SynergyPaymentID = InvoicePayment.Id,
                SynergyPaymentTypeName = InvoicePayment.PaymentType.Description,
                SynergyContactId = InvoicePayment.Invoice.Contact.Id,
                Memo = InvoicePayment.Note,
                Date = InvoicePayment.Date,
                Amount = InvoicePayment.AmountIncTax,
                PaymentMethod = InvoicePayment.PaymentType.Description,
                Source = InvoicePayment.Source,
                SourceReference = InvoicePayment.SourceReference,
                SourceAmountIncTax = InvoicePayment.SourceAmountIncTax
            };
        }

        public MyobExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId)
        {
            // The history row stores the export payload as JSON in ConnectData; it is read by
            // organisation and id and deserialized back into MyobExportData.
            return (MyobExportData)JsonConvert.DeserializeObject(_db.ConnectHistory.GetById(OrganisationId, connectHistoryId).ConnectData, typeof(MyobExportData));
        }

        public void SetEnvironment(System.Web.HttpSessionStateBase session, string Slug)
        {
            _myob.SetEnvironment(session, Slug);
        }

        /// <summary>
        /// The parameterless overloads here work on the client's current connection, while the
        /// overloads taking an OrganisationUser act for that user.
        /// </summary>
        public MyobConnectionStatus GetConnectionStatus() {
            return _myob.CurrentConnection();
        }

        public MyobConnectionStatus GetConnectionStatus(OrganisationUser organisationUser)
        {
            return _myob.CurrentConnection(organisationUser);
        }

        public List<MyobCompanyFile> GetCompanyFiles() {
            return _myob.FindCompanyFiles();
        }

        public List<MyobCompanyFile> GetCompanyFiles(OrganisationUser organisationUser)
        {
            return _myob.FindCompanyFiles(organisationUser);
        }

        public string GetConnectionUrl() {
            return _myob.ConnectionUrl;
        }

        /// <summary>
        /// Clear out MYOB authorization code
        /// </summary>
        public void ClearMyobAuthorizationCode(string sessionId) {
            // After the code is cleared, every cached lookup list stored under this session id is
            // dropped, so the next request fetches the lists again.
            _myob.ClearAuthorizationCode();
            ClearMyobDataInCache(sessionId);
        }

        /// <summary>
        /// Clear out MYOB authorization code
        /// </summary>
        public void ClearMyobAuthorizationCode(OrganisationUser organisationUser)
        {
            // Unlike the session overload, this one leaves the cached lookup lists in place.
            _myob.ClearAuthorizationCode(organisationUser);
        }

        public bool Login(OrganisationUser organisationUser, string id, string username, string password)
        {
            return _myob.Login(organisationUser, id, username, password);
        }

        public void LogoutMyobOnline(OrganisationUser organisationUser)
        {
            _myob.LogoutMyobOnline(organisationUser);
        }

        /// <summary>
        /// Get all MYOB tax codes
        /// </summary>
        public List<MyobTaxCode> GetAllMyobTaxCodes(string SessionId) {
            List<MyobTaxCode> TaxCodes = new List<MyobTaxCode>();

            // On a cache miss the tax codes are fetched and a placeholder with TaxCodeID
            // Guid.Empty is inserted at index 0, so the cached list starts with an entry whose id
            // means nothing selected. The GetOrAdd call passes no explicit lifetime, unlike the
            // lists cached for 3600 seconds.
            return ApplicationDataCache.GetOrAdd(SessionId + "MyobConnectService.GetAllMyobTaxCodes", () =>
            {
                List<MyobTaxCode> items = _myob.FetchAllTaxCodes();
                items.Insert(0, new MyobTaxCode
                {
                    TaxCodeID = Guid.Empty,
                    Code = "-- Please Select --"
                });
                return items;
            });
        }

        /// <summary>
        /// Get all MYOB accounts
        /// </summary>
        public List<MyobAccount> GetAllMyobAccounts(string SessionId) {
            List<MyobAccount> Accounts = new List<MyobAccount>();
            // Cached with GetOrAdd and no explicit lifetime, like the tax codes; RefreshMyobData
            // clears and reloads this key.
            return ApplicationDataCache.GetOrAdd(SessionId + "MyobConnectService.GetAllMyobAccounts", () => {
                return _myob.FetchAllAccounts();
            });
        }

        /// <summary>
        /// Get all MYOB payment accounts
        /// </summary>
        public List<MyobAccount> GetAllMyobPaymentAccounts(string SessionId)
        {
            List<MyobAccount> Accounts = new List<MyobAccount>();

            // Cached for 3600 seconds, one hour. The key suffix differs from the tax code and
            // account keys, but it still starts with the session id, so ClearStartsWith removes
            // it.
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllMyobPaymentAccounts", 3600, () => {
                return _myob.FetchPaymentAccounts();
            });
        }

        /// <summary>
        /// Get all MYOB Revenue accounts
        /// </summary>
        public List<MyobAccount> GetAllMyobRevenueAccounts(string SessionId)
        {
            List<MyobAccount> Accounts = new List<MyobAccount>();

            // Same one-hour cache pattern as the payment accounts, under its own key, so each
            // account list is fetched and expires separately.
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllMyobRevenueAccounts", 3600, () => {
                return _myob.FetchRevenueAccounts();
            });
        }

        /// <summary>
        /// Get all MYOB Expense accounts
        /// </summary>
        public List<MyobAccount> GetAllMyobExpenseAccounts(string SessionId)
        {
            List<MyobAccount> Accounts = new List<MyobAccount>();

            // Same pattern again for expense accounts; an entry only reappears after a clear when
            // this method is next called.
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllMyobExpenseAccounts", 3600, () => {
                return _myob.FetchExpenseAccounts();
            });
        }

        /// <summary>
        /// Get all MYOB jobs
        /// </summary>
        public List<MyobJob> GetAllMyobJobs(string SessionId) {
            List<MyobJob> Jobs = new List<MyobJob>();
            // Cached for one hour; RefreshMyobData reloads this list straight after clearing.
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "MyobConnectService.GetAllMyobJobs", 3600, () => {
                return _myob.FetchAllJobs();
            });
        }

        /// <summary>
        /// Get all MYOB tracking categories
        /// </summary>
        public List<MyobCategory> GetAllMyobCategories(string SessionId) {
            List<MyobCategory> Jobs = new List<MyobCategory>();

            // Cached for one hour but not reloaded by RefreshMyobData, so after a clear it is
            // fetched on its next request.
            return ApplicationDataCache.GetOrAddSeconds(SessionId + "MyobConnectService.GetAllMyobCategories", 3600, () => {
                return _myob.FetchCategories();
            });
        }

        /// <summary>
        /// Get all Synergy Invoice Sources
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceSourceForMyobInvoices()
        {
            // The option lists in this and the next two methods come from the database on every
            // call and are not cached.
            return _db.ConnectOptions.GetInvoiceSourceForMyobInvoices();
        }

        /// <summary>
        /// Get all Synergy service options for MYOB invoices
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForMyobInvoices()
        {
            return _db.ConnectOptions.GetServiceOptionForMyobInvoices();
        }

        /// <summary>
        /// Get all Synergy tracking category sources for MYOB invoices
        /// </summary>
        public List<ConnectSettingsOption> GetTrackingCategorySourceForMyobInvoices()
        {
            return _db.ConnectOptions.GetTrackingCategorySourceForMyobInvoices();
        }

        /// <summary>
        /// Used to purge and reload the session cache
        /// </summary>
        public void RefreshMyobData(string SessionId) {

            // Clearing must come first, otherwise each GetOrAdd below would return the cached
            // entry. Only jobs, tax codes and all accounts are reloaded; the other cached lists
            // refill on their next request.
            ClearMyobDataInCache(SessionId);
            GetAllMyobJobs(SessionId);
            GetAllMyobTaxCodes(SessionId);
            GetAllMyobAccounts(SessionId);
        }

        private void ClearMyobDataInCache(string SessionId) {

            // A blank session id skips the clear, so only keys that start with a real session id
            // are targeted.
            if (!string.IsNullOrWhiteSpace(SessionId)) {
                ApplicationDataCache.ClearStartsWith(SessionId);       
            }
        }

        /// <summary>
        /// This function fetches payment types.
        /// </summary>
        public List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId)
        {
            // ToList gives the caller a list it can hold after the query has run.
            return _PaymentType.All(OrganisationId).ToList();
        }

        /// <summary>
        /// Checks existing, and creates initial settings.  If no settings exist, the default settings are saved
        /// back to the connect settings table.  Otherwise mandatory settings that are not set are filled in
        /// with the default settings.
        /// </summary>
        public SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings)
        {

            // The defaults are built on every call because they serve both as the full settings
            // for a new record and as per-field fallbacks for an existing one.
            SyncSettings defaultSyncSettings = new SyncSettings();
            defaultSyncSettings = GetDefaultSyncSettings(organisationId, defaultSyncSettings);
            // Look up connect settings in database. If none can add defaults.
            bool settingsExist = HasSyncSettings(organisationId, connectSettingsId);
            // When nothing is stored, the caller's settings are discarded and the defaults are
            // serialized to JSON and saved.
            if (!settingsExist)
            {
                // Set default settings
                // Save to database
                currentSettings = defaultSyncSettings;
                string settings = JsonConvert.SerializeObject(currentSettings);

                UpdateSettings(organisationId, connectSettingsId, settings);
            }
            else
            {
                // Check to make sure mandatory settings are set.
                if (string.IsNullOrWhiteSpace(currentSettings.ContactSyncSettings.StaffUniqueIdPrefix))
                {
                    // Null, empty and whitespace-only prefixes all count as unset and take the
                    // default.
                    currentSettings.ContactSyncSettings.StaffUniqueIdPrefix = defaultSyncSettings.ContactSyncSettings.StaffUniqueIdPrefix;
                }
                if (string.IsNullOrWhiteSpace(currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix))
                {
                    currentSettings.ContactSyncSettings.SupplierUniqueIdPrefix = defaultSyncSettings.ContactSyncSettings.SupplierUniqueIdPrefix;
                }

                // Option ids of zero or below count as unset; each such field takes the default
                // value on its own.
                if (currentSettings.InvoiceSyncSettings.InvoiceTextOptionId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.InvoiceTextOptionId = defaultSyncSettings.InvoiceSyncSettings.InvoiceTextOptionId;
                }

                if (currentSettings.InvoiceSyncSettings.ReferenceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ReferenceSourceId = defaultSyncSettings.InvoiceSyncSettings.ReferenceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.InvoiceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.InvoiceSourceId = defaultSyncSettings.InvoiceSyncSettings.InvoiceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ServiceOptionId = defaultSyncSettings.InvoiceSyncSettings.ServiceOptionId;
                }

                if (currentSettings.InvoiceSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.AccountSourceId = defaultSyncSettings.InvoiceSyncSettings.AccountSourceId;
                }

                // Guid.Empty counts as an unset MYOB account. It is the same value
                // PopulatePaymentValues uses to mean no account was mapped.
                if (currentSettings.InvoiceSyncSettings.MyobAccountId == Guid.Empty)
                {
                    currentSettings.InvoiceSyncSettings.MyobAccountId = defaultSyncSettings.InvoiceSyncSettings.MyobAccountId;
                }
                // An empty tracking category mapping takes the whole default mapping; a partial
                // mapping is left as it is.
                if (currentSettings.TrackingCategorySettings.TrackingCategoryMapping.Count == 0)
                {
                    currentSettings.TrackingCategorySettings.TrackingCategoryMapping = defaultSyncSettings.TrackingCategorySettings.TrackingCategoryMapping;
                }

                // Bill settings follow the same rules as invoice settings: ids of zero or below
                // and Guid.Empty accounts take the defaults.
                if (currentSettings.BillSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.BillSyncSettings.ServiceOptionId = defaultSyncSettings.BillSyncSettings.ServiceOptionId;
                }

                if (currentSettings.BillSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.BillSyncSettings.AccountSourceId = defaultSyncSettings.BillSyncSettings.AccountSourceId;
                }

                if (currentSettings.BillSyncSettings.MyobAccountId == Guid.Empty)
                {
                    currentSettings.BillSyncSettings.MyobAccountId = defaultSyncSettings.BillSyncSettings.MyobAccountId;
                }

                if (currentSettings.BillSyncSettings.LineDescriptionOptionId <= 0)
                {
                    currentSettings.BillSyncSettings.LineDescriptionOptionId = defaultSyncSettings.BillSyncSettings.LineDescriptionOptionId;
                }


                // Expense settings are patched with the same field-by-field rules as bill
                // settings.
                if (currentSettings.ExpenseSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.ServiceOptionId = defaultSyncSettings.ExpenseSyncSettings.ServiceOptionId;
                }

                if (currentSettings.ExpenseSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.AccountSourceId = defaultSyncSettings.ExpenseSyncSettings.AccountSourceId;
                }

                if (currentSettings.ExpenseSyncSettings.MyobAccountId == Guid.Empty)
                {
                    currentSettings.ExpenseSyncSettings.MyobAccountId = defaultSyncSettings.ExpenseSyncSettings.MyobAccountId;
                }

                if (currentSettings.ExpenseSyncSettings.LineDescriptionOptionId <= 0)
                {
                    currentSettings.ExpenseSyncSettings.LineDescriptionOptionId = defaultSyncSettings.ExpenseSyncSettings.LineDescriptionOptionId;
                }

            }
            
            // Fields filled in the else branch are returned but not saved; only the no-settings
            // case writes to the database.
            return currentSettings;

        }
    }
}
