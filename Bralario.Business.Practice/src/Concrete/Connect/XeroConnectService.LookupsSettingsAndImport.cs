/*
 * Reads Xero reference lists (items, tracking categories, tax rates, and payment, revenue and
 * expense accounts) through `_Xero`. Each list is cached under a key that starts with the session
 * id, so one prefix clear in `Disconnect` or `RefreshXeroData` drops them all. The settings code
 * builds a default `SyncSettings` from live Xero data and Synergy tax rules and payment types,
 * fills gaps in stored settings, and audits changes when an existing record is updated. The import
 * methods remember the last search and the candidate list in the application cache. They then
 * create contacts or staff, mark each candidate as no longer new, and write one connect-history
 * entry per call, timed by a stopwatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure;
using Bralario.Models;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.L10n;
using Bralario.Models.Lists;


namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Returns every Xero item for the session. The key is the session id plus a fixed method
        /// suffix, so `ClearXeroDataInCache` removes this entry with the rest of the session's
        /// data.
        /// </summary>
        public List<XeroItem> GetAllXeroItems(string SessionId)
        {
            var items = new List<XeroItem>();
            {

                // The delegate is the only place `_Xero` is called. When the key already holds a
                // list, the cache helper can return it without running the fetch.
                items =
                    ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllXeroItems", 3600, () =>
                    {
                        return _Xero.FetchAllItems();
                    }

                   );
            }

            return items;
        }

        /// <summary>
        /// Same cache pattern as the items lookup: session-prefixed key, 3600 passed as the
        /// lifetime, and a fetch of all tracking categories.
        /// </summary>
        public List<XeroTrackingCategory> GetAllXeroTrackingCategories(string sessionId)
        {

                   var  TrackingCategories = new List<XeroTrackingCategory>();
                    {

                        TrackingCategories =
                    ApplicationDataCache.GetOrAddSeconds(sessionId + "ConnectService.GetAllXeroTrackingCategories", 3600, () =>
                    {
                        return _Xero.FetchAllTrackingCategories();
                    }

                   );
            }

            return TrackingCategories;
        }

        /// <summary>
        /// Tax-rate list for drop-downs; the cached list carries a placeholder entry at the front.
        /// </summary>
        public List<XeroTaxRate> GetAllXeroTaxRates(string SessionId)
        {
            var xeroTaxRates = new List<XeroTaxRate>();

            xeroTaxRates =
                    ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllXeroTaxRates", 3600, () =>
                    {
                        var allXeroTaxRates = _Xero.FetchAllTaxRates();
                        // The placeholder is added inside the factory, so it becomes part of the
                        // list the cache stores. It sits at index 0 with `TaxType` "-1", so a form
                        // can tell "nothing chosen" apart from a real tax type.
                        allXeroTaxRates.Insert(0, new XeroTaxRate { TaxType = "-1", Name = "-- Please Select --" });

                        return allXeroTaxRates;
                    }

                   );

            return xeroTaxRates;
        }

        /// <summary>
        /// Payment-account lookup, cached per session like the other lists.
        /// </summary>
        public List<XeroAccount> GetAllXeroPaymentAccounts(string SessionId)
        {
            var accounts = new List<XeroAccount>();
            {

                accounts =
                    ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllXeroPaymentAccounts", 3600, () =>
                    {
                        var paymentAccounts = _Xero.FetchPaymentAccounts();
                        // Placeholder row at index 0, marked by `TaxType` "-1" and the "Please
                        // Select" name. Like the tax-rate placeholder, it is stored with the
                        // cached list.
                        paymentAccounts.Insert(0, new XeroAccount { TaxType = "-1", Name = "-- Please Select --" });

                        return paymentAccounts;
                    }

                   );
            }

            return accounts;
        }

        /// <summary>
        /// Revenue accounts, cached per session with no placeholder row. `GetDefaultSyncSettings`
        /// calls `_Xero.FetchRevenueAccounts` directly rather than going through this cache.
        /// </summary>
        public List<XeroAccount> GetAllXeroRevenueAccounts(string SessionId)
        {
            var accounts = new List<XeroAccount>();
            {

                accounts =
                    ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllXeroRevenueAccounts", 3600, () =>
                    {

                        return _Xero.FetchRevenueAccounts();
                    }

                   );
            }

            return accounts;
        }

        /// <summary>
        /// Expense accounts, cached per session with no placeholder row.
        /// </summary>
        public List<XeroAccount> GetAllXeroExpenseAccounts(string SessionId)
        {
            var accounts = new List<XeroAccount>();
            {

                accounts =
                    ApplicationDataCache.GetOrAddSeconds(SessionId + "ConnectService.GetAllXeroExpenseAccounts", 3600, () =>
                    {

                        return _Xero.FetchExpenseAccounts();
                    }

                   );
            }

            return accounts;
        }

        /// <summary>
        /// Reads the organisation's payment types straight from the database and materialises them
        /// into a list; nothing is cached here.
        /// </summary>
        public List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId)
        {
            return _db.
                            PaymentTypes.
                            All(OrganisationId).
                            ToList();
        }

        public bool GetXeroConnectionStatus(OrganisationUser organisationUser)
        {
            return _Xero.GetXeroConnectionStatus(organisationUser);
        }

        public string GetXeroCompanyName(OrganisationUser organisationUser)
        {
            return _Xero.GetCompanyName(organisationUser);
        }

        /// <summary>
        /// Reads the identifier from the REST profile for the given user. Compare the import
        /// methods, which use `GetXeroConnectionProfile` instead.
        /// </summary>
        public string GetXeroRemoteIdentifier(OrganisationUser organisationUser)
        {
            return _Xero.GetRestProfile(organisationUser).RemoteCompanyIdentifier;
        }

        public void Disconnect(string sessionId)
        {
            // The session's cached lists are dropped before the connection is closed, so later
            // lookups cannot return data from the disconnected organisation.
            ClearXeroDataInCache(sessionId);
            _Xero.Disconnect();
        }

        /// <summary>
        /// Clears all the data in Cache based on the given Cache key/SessionId and 
        /// reloads it in cache
        /// </summary>
        /// <param name="SessionId"> Unique Session Id </param>
        public void RefreshXeroData(string SessionId)
        {
            //clear outdated data
            ClearXeroDataInCache(SessionId);

            //load new data 
            GetAllXeroItems(SessionId);
            // Only items, tax rates and tracking categories are reloaded here. The payment,
            // revenue and expense account lists were cleared too, and are fetched again on their
            // next request.
            GetAllXeroTaxRates(SessionId);
            GetAllXeroTrackingCategories(SessionId);
        }

        /// <summary>
        /// Clears all the data in Cache based on the given Cache key/SessionId
        /// </summary>
        /// <param name="SessionId"> Unique Session Id </param>
        private void ClearXeroDataInCache(string SessionId)
        {
            // Removes every cache entry whose key begins with the session id. All the lookups
            // above build their keys that way.
            ApplicationDataCache.ClearStartsWith(SessionId);
        }

        /// <summary>
        /// Saves new settings through the base class. When an existing record is being replaced, it
        /// also audits the differences between the old and new `SyncSettings`.
        /// </summary>
        public override ConnectSettings UpdateSettings(long organisationId, long id, string settings)
        {

            SyncSettings existingSettings = null;
            // Ids of zero or less mean a new record, which has nothing to compare against, so no
            // audit is done.
            if (id > 0)
            {
                // The old settings must be read before `base.UpdateSettings` runs; afterwards only
                // the new values would be left.
                existingSettings = GetSyncSettings(organisationId, id);
            }

            ConnectSettings conn = base.UpdateSettings(organisationId, id, settings);

            if (existingSettings != null)
            {
                SyncSettings syncSettings = new SyncSettings();

                // An empty `Settings` string leaves `syncSettings` as a fresh default object, and
                // the audit then compares the old settings against those defaults.
                if (!string.IsNullOrEmpty(conn.Settings))
                {
                    syncSettings = (SyncSettings)JsonConvert.DeserializeObject(conn.Settings, typeof(SyncSettings));
                }

                // Runs only when prior settings were found. A new record, or an id whose settings
                // lookup returns null, is saved without an audit entry.
                AuditSettingsChanges(organisationId, id, existingSettings, syncSettings);
            }

            return conn;
        }

        /// <summary>
        /// Loads every Xero contact for the user and hands them to the imports repository as a
        /// background job of type `XERO_CONTACT_IMPORT`. The method returns the repository's string
        /// result.
        /// </summary>
        public string GetXeroContactsForImport(OrganisationUser organisationUser, string existingjobId, long connectSettingsId)
        {
            // `InitialiseUser` is called before the fetch, so the contacts come from this user's
            // Xero connection.
            _Xero.InitialiseUser(organisationUser);
            var items = _Xero.FetchAllContacts();
            // Sorting by name gives the job a stable alphabetical order, for example "Alpha",
            // "Beta", "Zed".
            items = items.OrderBy(p => p.Name).ToList();          

            // The settings id travels with the contact list in one tuple, so the job knows which
            // connection the contacts belong to.
            var xeroItems = Tuple.Create(connectSettingsId, items);

            return _importsRepository.CreateImportAccountingContactsJob<XeroContact>(existingjobId, JobType, organisationUser.Id, organisationUser.ContactId, xeroItems, "XERO_CONTACT_IMPORT");
        }

        /// <summary>
        /// Remembers the last search string in the cache. It clears the cached candidate list
        /// whenever the search changes, so results from an earlier search are not reused.
        /// </summary>
        public List<ContactForImport> FindContactsToImport(long organisationId, string search)
        {
            var lastsearch = ApplicationDataCache.GetOrDefault(_cacheSearchKey, () => "?");
            if (lastsearch != search || lastsearch == "?")
            {
                ApplicationDataCache.Clear(_cacheListKey);
            }

            // The search is stored after the check, so the next call compares against this one.
            ApplicationDataCache.Set(_cacheSearchKey, search);

            return FindContacts(organisationId, search);

        }

        /// <summary>
        /// Imports a single candidate, matched by exact name among those still flagged as new. If
        /// no candidate matches, the method does nothing.
        /// </summary>
        public void Import(long organisationId, string name, string search)
        {
            var imports = FindContacts(organisationId, search);

            // The Client and Supplier roles are looked up by their localised names and passed
            // through to conversion and role assignment.
            var clientRole = _roles.FindByName(organisationId, Strings.Client);
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier);

            // `FirstOrDefault` picks only the first new contact with that name. A second candidate
            // with the same name stays new and needs another call.
            var details = imports.FirstOrDefault(c => c.Name == name && c.IsNew);
            if (details != null)
            {


                // The stopwatch covers only the conversion and creation of the contact. The
                // settings lookup and history write come after it is stopped.
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var contact = ConvertContactToImport(organisationId, clientRole, supplierRole, details);

                _contactsService.Create(organisationId, contact, roles(clientRole, supplierRole, details), "Xero");

                stopwatch.Stop();

                XeroExportData xeroContacts;
                // The connect settings are found by organisation, provider type and the remote
                // company id of the current Xero connection. Their `Id` keys the history entry.
                string tenantRemoteIdentifier = _Xero.GetXeroConnectionProfile().RemoteCompanyIdentifier;
                var organisationAccessibleConnectSettings = _db.ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, (long)RemoteProviderType.Xero, tenantRemoteIdentifier);


                xeroContacts = new XeroExportData();
                // The history entry lists just this one contact, converted back into Xero form
                // with 0 as the second argument.
                xeroContacts.ImportContacts.Add(SynergyContactToXeroContact(contact, 0));
                AddConnectHistory(organisationId, xeroContacts, organisationAccessibleConnectSettings.Id, stopwatch.ElapsedMilliseconds);

                // remove contact from list
                details.IsNew = false;
                // `details` is an element of `imports`, so flipping `IsNew` and writing `imports`
                // back under `_cacheListKey` stores the list with this contact marked as no longer
                // new.
                ApplicationDataCache.Set(_cacheListKey, imports);
            }
        }

        /// <summary>
        /// Imports every candidate still flagged as new and returns how many were created. For
        /// example, with 5 candidates of which 3 are new, 3 contacts are created, one history entry
        /// lists all 3, and 3 is returned.
        /// </summary>
        public long ImportAll(long organisationId, string search)
        {
            var imports = FindContacts(organisationId, search);

            var clientRole = _roles.FindByName(organisationId, Strings.Client);
            var supplierRole = _roles.FindByName(organisationId, Strings.Supplier);            

            // `ToList` takes a snapshot of the new candidates before the loop changes their
            // `IsNew` flags.
            var filtered = imports.Where(c => c.IsNew).ToList();

            long count = 0;

            XeroExportData xeroContacts;
            // This stopwatch times the whole loop, so the elapsed time in history covers all
            // contacts together.
            var stopwatch = new Stopwatch();

            xeroContacts = new XeroExportData();

            stopwatch.Start();

            foreach (var details in filtered)
            {

                var contact = ConvertContactToImport(organisationId, clientRole, supplierRole, details);
                // Each contact is added to the shared export data before it is created, so the
                // single history entry ends up listing every contact in the batch.
                xeroContacts.ImportContacts.Add(SynergyContactToXeroContact(contact, 0));

                _contactsService.Create(organisationId, contact, roles(clientRole, supplierRole, details), "Xero");

                // remove contact from list
                details.IsNew = false;

                count++;
            }

            stopwatch.Stop();

            // Any exception while finding the connect settings or writing history is swallowed.
            // Contacts created above stay created, and the count is still returned.
            try
            {
                string tenantRemoteIdentifier = _Xero.GetXeroConnectionProfile().RemoteCompanyIdentifier;
                var organisationAccessibleConnectSettings = _db.ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, (long)RemoteProviderType.Xero, tenantRemoteIdentifier);
                AddConnectHistory(organisationId, xeroContacts, organisationAccessibleConnectSettings.Id, stopwatch.ElapsedMilliseconds);
            }
            catch (Exception)
            {

            }

            // The whole candidate list is cleared rather than written back, so the next search
            // starts from fresh results.
            ApplicationDataCache.Clear(_cacheListKey);

            return count;
        }

        /// <summary>
        /// Staff version of `FindContactsToImport`, using its own search and list keys.
        /// </summary>
        public List<StaffForImport> FindStaffToImport(long organisationId, string search)
        {
            // Null is turned into "" first, so a null search and an empty search count as the same
            // search and do not clear the list between them.
            search = search ?? "";
            var lastsearch = ApplicationDataCache.GetOrDefault(_cacheStaffSearchKey, () => "?");
            if (lastsearch != search || lastsearch == "?")
            {
                ApplicationDataCache.Clear(_cacheStaffListKey);
            }

            ApplicationDataCache.Set(_cacheStaffSearchKey, search);

            return FindStaff(organisationId, search);

        }

        /// <summary>
        /// Imports one staff candidate, matched on exact first and last name among those still new.
        /// The user calling the method becomes the new staff member's manager when that user has a
        /// staff record.
        /// </summary>
        public void ImportStaff(long organisationId, string firstname, string lastname, string search)
        {
            var imports = FindStaff(organisationId, search);

            XeroExportData xeroContacts;
            string tenantRemoteIdentifier;
            ConnectSettings organisationAccessibleConnectSettings; ;
            var stopwatch = new Stopwatch();

            // The current user's staff record is looked up once, before the match. If it is null,
            // `ReportsToId` is left as the conversion set it.
            var staff = _db.Staff.FindByUserName(organisationId, _db.CurrentUser.UserName);
            var details = imports.FirstOrDefault(c => c.FirstName == firstname && c.LastName == lastname && c.IsNew);
            if (details != null)
            {
                // The timing covers salutation creation, conversion and the call to
                // `_staffService.Create`.
                stopwatch.Start();

                Salutation salutation = null;
                // A salutation is created (or reused, through `CreateIfNew`) only when the
                // candidate has one, and its id is copied onto the converted staff record.
                if (!string.IsNullOrEmpty(details.Salutation))
                {
                    salutation = _salutationService.CreateIfNew(organisationId, details.Salutation);
                }

                var contact = ConvertStaffToImport(organisationId, details);
                if (salutation != null)
                {
                    contact.SalutationId = salutation.Id;
                }
                if (staff != null)
                {
                    contact.ReportsToId = staff.Id;
                }

                // The call passes false and three nulls as extra options, plus the source label
                // "Xero".
                _staffService.Create(organisationId, contact, false, null, null, null, "Xero");

                stopwatch.Stop();

                tenantRemoteIdentifier = _Xero.GetXeroConnectionProfile().RemoteCompanyIdentifier;
                organisationAccessibleConnectSettings = _db.ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, (long)RemoteProviderType.Xero, tenantRemoteIdentifier);


                xeroContacts = new XeroExportData();
                // Staff go into `ImportStaff` rather than `ImportContacts`, which keeps the
                // history entry separate from contact imports.
                xeroContacts.ImportStaff.Add(SynergyContactToXeroContact(contact, 0));
                AddConnectHistory(organisationId, xeroContacts, organisationAccessibleConnectSettings.Id, stopwatch.ElapsedMilliseconds);

                // remove contact from view
                details.IsNew = false;
                // This stores the staff list under the staff list key.
                ApplicationDataCache.Set(_cacheStaffListKey, imports);
            }
        }

        /// <summary>
        /// Bulk staff import: every candidate still new is created, and the number created is
        /// returned. As in `ImportAll`, a single history entry covers the whole batch.
        /// </summary>
        public long ImportAllStaff(long organisationId, string search)
        {
            var imports = FindStaff(organisationId, search);

            var filtered = imports.Where(c => c.IsNew).ToList();

            long count = 0;

            XeroExportData xeroContacts;
            var stopwatch = new Stopwatch();
            
            xeroContacts = new XeroExportData();

            // The stopwatch starts before the current user's staff lookup, so that lookup is part
            // of the recorded time.
            stopwatch.Start();
            var staff = _db.Staff.FindByUserName(organisationId, _db.CurrentUser.UserName);

            foreach (var details in filtered)
            {
                Salutation salutation = null;
                if (!string.IsNullOrEmpty(details.Salutation))
                {
                    salutation = _salutationService.CreateIfNew(organisationId, details.Salutation);
                }

                var contact = ConvertStaffToImport(organisationId, details);
                // The export entry is built at this point, before the salutation id and the
                // manager are assigned to `contact`.
                xeroContacts.ImportStaff.Add(SynergyContactToXeroContact(contact, 0));

                if (salutation != null)
                {
                    contact.SalutationId = salutation.Id;
                }
                if (staff != null)
                {
                    contact.ReportsToId = staff.Id;
                }

                _staffService.Create(organisationId, contact, false, null, null, null, "Xero");

                // remove contact from view
                details.IsNew = false;

                count++;
            }

            stopwatch.Stop();

            // Unlike `ImportAll`, this history lookup is not wrapped in `try`, so a failure here
            // propagates after the staff have already been created.
            string tenantRemoteIdentifier = _Xero.GetXeroConnectionProfile().RemoteCompanyIdentifier;
            var organisationAccessibleConnectSettings = _db.ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, (long)RemoteProviderType.Xero, tenantRemoteIdentifier);
           
            AddConnectHistory(organisationId, xeroContacts, organisationAccessibleConnectSettings.Id, stopwatch.ElapsedMilliseconds);

            ApplicationDataCache.Clear(_cacheListKey);
            return count;
        }

        /// <summary>
        /// Checks the synced settings for previously linked user/profiles are
        /// not missing values/returns relevant settings based on if the user has existing settings
        /// </summary>
        /// <param name="currentSettings"> The current/previously used settings </param>
        /// <returns> A valid populated <see cref="SyncSettings"/> class object </returns>
        public SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings)
        {
            // Defaults are always built first. Doing so queries Xero for revenue accounts, tax
            // rates, payment accounts and tracking categories, even when the stored settings turn
            // out to be complete.
            var defaultSettings = new SyncSettings();
            defaultSettings = this.GetDefaultSyncSettings(organisationId, defaultSettings);

            // When no settings are stored for this connection, the defaults replace
            // `currentSettings` entirely and are saved through this class's `UpdateSettings`.
            if (!HasSyncSettings(organisationId, connectSettingsId))
            {
                currentSettings = defaultSettings;
                var settingsStr = JsonConvert.SerializeObject(currentSettings);
                UpdateSettings(organisationId, connectSettingsId, settingsStr);
            }
            else
            {
                // Otherwise each numeric option of zero or less, and each blank account code, is
                // filled from the defaults. For example, an `InvoiceSourceId` of 0 becomes the
                // default 15. The caller's `InvoiceSyncSettings`, `ExpenseSyncSettings` and
                // `BillSyncSettings` must be non-null for this to work.
                if (currentSettings.InvoiceSyncSettings.InvoiceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.InvoiceSourceId = defaultSettings.InvoiceSyncSettings.InvoiceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.ReferenceSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ReferenceSourceId = defaultSettings.InvoiceSyncSettings.ReferenceSourceId;
                }

                if (currentSettings.InvoiceSyncSettings.AccountSourceId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.AccountSourceId = defaultSettings.InvoiceSyncSettings.AccountSourceId;
                }

                if (string.IsNullOrWhiteSpace(currentSettings.InvoiceSyncSettings.AccountCode))
                {
                    currentSettings.InvoiceSyncSettings.AccountCode = defaultSettings.InvoiceSyncSettings.AccountCode;
                }

                if (currentSettings.InvoiceSyncSettings.ServiceOptionId <= 0)
                {
                    currentSettings.InvoiceSyncSettings.ServiceOptionId = defaultSettings.InvoiceSyncSettings.ServiceOptionId;
                }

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
                    // The bill account code falls back to the literal "300", the same value
                    // `GetDefaultSyncSettings` assigns.
                    currentSettings.BillSyncSettings.AccountCode = "300";
                }

                if (currentSettings.BillSyncSettings.LineDescriptionOptionId <= 0)
                {
                    currentSettings.BillSyncSettings.LineDescriptionOptionId = defaultSettings.BillSyncSettings.LineDescriptionOptionId;
                }

            }

            // In the backfill branch the filled-in values are returned to the caller without being
            // saved here. Mappings, flags and dates are not backfilled.
            return currentSettings;
        }

        /// <summary>
        /// Grabs the default selected values for the settings for XERO 
        /// </summary>
        /// <param name="currentSettings"> The current/previously used settings </param>
        /// <returns> A valid populated <see cref="SyncSettings"/> class object </returns>
        public SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings)
        {
            // Defaults are written onto the object passed in, which is also the object returned.
            // The export start date is the first day of the current month.
            currentSettings.ExportFromDate = DateTimeExtensions.FirstDayOfMonth(DateTime.Now);
            //invoice default settings
            currentSettings.InvoiceSyncSettings.InvoiceSourceId = 15;
            currentSettings.InvoiceSyncSettings.ReferenceSourceId = (int)SynergyStrings.ReferenceSourceProjectNumber;
            currentSettings.InvoiceSyncSettings.AccountSourceId = (int)SynergyStrings.AccountSourceFixedId;
            // The first revenue account by code string order is chosen. String order compares
            // character by character, so codes "200", "1000", "260" give "1000". If there are no
            // revenue accounts, the code is null.
            currentSettings.InvoiceSyncSettings.AccountCode =  _Xero.FetchRevenueAccounts().OrderBy(a => a.Code).FirstOrDefault()?.Code;
            currentSettings.InvoiceSyncSettings.ServiceOptionId = (int)SynergyStrings.InventoryItemSelectedProject;
            currentSettings.InvoiceSyncSettings.InvoiceTextAsLineItem = true;

            //tax mapping
            var taxRules = GetAllSynergyTaxRules(organisationId);
            var xeroTaxRates = _Xero.FetchAllTaxRates();

            if (taxRules != null)
                foreach (var taxRule in taxRules)
                {
                    // Only tax rules with exactly one tax line get a default mapping. Rules with
                    // none or several lines are left unmapped.
                    if (taxRule.TaxLines.Count == 1)
                    {
                        // A zero-rate rule is paired with the first Xero rate whose effective rate
                        // is 0. A nonzero rule is paired with the first whose effective rate is
                        // above 0.
                        if (taxRule.TaxLines.FirstOrDefault().Rate == 0)
                        {
                            // The name test is a case-sensitive substring match. "Income" rates go
                            // into the invoice mapping and "Expense" rates into the expense
                            // mapping, both keyed by the Synergy rule id as a string.
                            var zeroTaxRate = xeroTaxRates.Where(t => t.EffectiveRate == 0 && t.Name.Contains("Income")).FirstOrDefault();
                            if (zeroTaxRate != null)
                                    currentSettings.InvoiceSyncSettings.TaxMapping.Add(taxRule.Id.ToString(), zeroTaxRate.TaxType);

                            var zeroExpenseTaxRate = xeroTaxRates.Where(t => t.EffectiveRate == 0 && t.Name.Contains("Expense")).FirstOrDefault();
                            if (zeroExpenseTaxRate != null)
                                currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(taxRule.Id.ToString(), zeroExpenseTaxRate.TaxType);
                        }
                        else
                        {
                            var gstTaxRate = xeroTaxRates.Where(t => t.EffectiveRate > 0 && t.Name.Contains("Income")).FirstOrDefault();
                            if (gstTaxRate != null)
                                currentSettings.InvoiceSyncSettings.TaxMapping.Add(taxRule.Id.ToString(), gstTaxRate.TaxType);

                            var gstExpenseTaxRate = xeroTaxRates.Where(t => t.EffectiveRate > 0 && t.Name.Contains("Expense")).FirstOrDefault();
                            if (gstExpenseTaxRate != null)
                                currentSettings.ExpenseTaxMappingSettings.TaxMapping.Add(taxRule.Id.ToString(), gstExpenseTaxRate.TaxType);

                        }

                    }
                }

            var paymentTypes = GetAllSynergyPaymentTypes(organisationId);

            // The lowest-coded payment account is used for every payment type. When Xero returns
            // none, the id is null and the `XeroPaymentAccountId` below becomes `Guid.Empty`.
            var paymentAccount = _Xero.FetchPaymentAccounts().OrderBy(a => a.Code).FirstOrDefault();
            
            Guid? XeroPaymentAccountId = paymentAccount?.Id;
            if (paymentTypes != null)
            {                
                foreach (var paymentType in paymentTypes)
                {
                    // Each Synergy payment type id maps to the same Xero account id, which matches
                    // `MapAllPaymentsToOneAccount` being set to true below.
                    currentSettings.PaymentSyncSettings.AccountMapping.Add(paymentType.Id.ToString(), XeroPaymentAccountId.ToString());

                }
            }            
            currentSettings.PaymentSyncSettings.ImportPayments = true;
            currentSettings.PaymentSyncSettings.ExportPayments = false;
            currentSettings.PaymentSyncSettings.XeroPaymentAccountId = XeroPaymentAccountId == null ? Guid.Empty : (Guid)XeroPaymentAccountId;
            currentSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount = true;

            //Contact sync settings
            currentSettings.ContactSyncSettings.SynergyIsMaster = false;
            currentSettings.ContactSyncSettings.ContactNameTruncated = true;

            //tracking category
            var trackingCategories = _Xero.FetchAllTrackingCategories();
            if (trackingCategories != null)
                foreach (var trackingCategory in trackingCategories)
                {
                    // Every Xero tracking category starts mapped to the "none" Synergy tracking
                    // option, so the user has to choose a mapping explicitly.
                    currentSettings.TrackingCategorySettings.TrackingCategoryMapping.Add(trackingCategory.Id.ToString(), new Bralario.Models.TrackingCategoryRow()
                    {
                        SynergyTrackingOptionId = (int)SynergyStrings.TrackingCategoryNone
                    });

                }
            
            currentSettings.BillSyncSettings.ExportBills = true;
            currentSettings.BillSyncSettings.BillNoteAsZeroLineItem = true;
            currentSettings.BillSyncSettings.ImportPaidStatus = true;            
            currentSettings.BillSyncSettings.ServiceOptionId = (int)SynergyStrings.BillInventoryItemSelectedExpenseType;
            currentSettings.BillSyncSettings.AccountSourceId = (int)SynergyStrings.BillAccountSourceFixedId;
            // Bill and expense account codes are fixed literals ("300" and "429"), not looked up
            // from Xero.
            currentSettings.BillSyncSettings.AccountCode = "300";
            currentSettings.BillSyncSettings.LineDescriptionOptionId = (int)SynergyStrings.BillLineDesc_BillNote;

            currentSettings.ExpenseSyncSettings.ExportExpenses = true;
            currentSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem = true;
            currentSettings.ExpenseSyncSettings.ServiceOptionId = (int)SynergyStrings.ExpenseInventoryItemSelectedProject;
            currentSettings.ExpenseSyncSettings.AccountSourceId = (int)SynergyStrings.ExpenseAccountSourceFixedId;
            currentSettings.ExpenseSyncSettings.AccountCode = "429";
            currentSettings.ExpenseSyncSettings.LineDescriptionOptionId = (int)SynergyStrings.ExpenseLineDesc_ProjectStageRateExpenseType;


            return currentSettings;
        }

        /// <summary>
        /// Looks up one synchronised-record link by organisation, connection, record id and record
        /// type, and returns whatever the repository finds.
        /// </summary>
        public ConnectSynchronisedRecord GetSynchronisedRecordByRecordId(long organisationId, long connectSettingsId, long id, int recordType)
        {
            return _db.ConnectSynchronisedRecords.GetByRecordId(organisationId, connectSettingsId, id, recordType);
        }
    }
}
