/*
 * Runs a user's Xero connect session for one organisation: it builds export data, sends it to Xero
 * and imports payments back, caches that data per session, and can hand processing to an API
 * endpoint instead. The constructor stores the services and builds per-user cache keys from the
 * current user's name. SyncData is the main path: it loads or reuses cached export data, applies
 * the caller's selections, and runs a fixed sequence of Xero exports and local imports. Each step
 * feeds a running status message, and the organisation's connect setting is flagged as processing
 * for the whole run. After the last step, synchronised records and a timed history entry are
 * saved.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Concrete;
using Bralario.Data.Xero_Net.Models;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        private const string JobType = "IMPORT_CONTACTS";
        private IXeroProvider _Xero;
        private IInvoicesService _InvoicesService;
        private ISalutationsService _salutationService;
        private IImportsRepository _importsRepository;
        private IProjectsService _projects;
        private IContactsService _contactsService;
        private IRoleService _roles;
        private IStaffService _staffService;
        private IDatabaseUnitOfWork _db;
        private ITableUnitOfWork _table;
        private IApiTaskConnectRepository _apiTaskRepositoryConnect;

        /// <summary>
        /// These start empty and are filled in the constructor, so each user gets separate search
        /// and list entries; a user named "u1" gets "xero_contacts_u1" and "xero_staff_u1".
        /// </summary>
        private string _cacheSearchKey = "";
        private string _cacheStaffSearchKey = "";
        private string _cacheListKey = "";
        private string _cacheStaffListKey = "";
        /// <summary>
        /// Shared dependencies go to the base class and the rest are kept in fields. The current
        /// user is read only here, so the cache keys stay tied to whoever was current when the
        /// service was built.
        /// </summary>
        public XeroConnectService(
            IDatabaseUnitOfWork db,
            IXeroProvider xero,
            IInvoiceTermRepository InvoiceTerms,
            ITaxRuleRepository TaxRules,
            INumberingRepository Numbering,
            IContactsService contactsService,
            IStaffService staffService,
            IInvoicesService InvoicesService,
            ISalutationsService salutationService,
            ICurrentUser currentUser,
            IRoleService roles,
            IImportsRepository importsRepository,
            IProjectsService projects,
            ITableUnitOfWork table,
            ICurrencyService currencyService,
            IApiTaskConnectRepository apiTaskRepositoryConnect)
            : base(db, InvoiceTerms, TaxRules, Numbering, table, currencyService, projects)
        {
            this._db = db;
            this._table = table;
            this._Xero = xero;
            this._InvoicesService = InvoicesService;
            this._staffService = staffService;
            this._salutationService = salutationService;
            this._contactsService = contactsService;
            this._roles = roles;
            this._cacheSearchKey = string.Format("xero_last_search_{0}", currentUser.UserName);
            this._cacheListKey = string.Format("xero_contacts_{0}", currentUser.UserName);
            this._cacheStaffSearchKey = string.Format("xero_staff_last_search_{0}", currentUser.UserName);
            this._cacheStaffListKey = string.Format("xero_staff_{0}", currentUser.UserName);
            this._importsRepository = importsRepository;
            this._projects = projects;
            this._apiTaskRepositoryConnect = apiTaskRepositoryConnect;
        }
        /// <summary>
        /// Loads the stored history row for the organisation and turns its saved JSON ConnectData
        /// back into a XeroExportData. If the lookup yields null, reading ConnectData throws.
        /// </summary>
        public XeroExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId)
        {
            var model = _db.ConnectHistory.GetById(OrganisationId, connectHistoryId);
            return (XeroExportData)Newtonsoft.Json.JsonConvert.DeserializeObject(model.ConnectData, typeof(XeroExportData));
        }
        /// <summary>
        /// Despite the name, this does no awaiting itself; it only posts the sync selections to the
        /// organisation's Xero process endpoint.
        /// </summary>
        public void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId)
        {
            //call API service
            Organisation organisation = _db.Organisations.GetById(organisationId);

            // Commits any changes pending in the unit of work before the request is posted.
            _db.SaveChanges();
            // The organisation's slug goes into the path and the setting id into the query; slug
            // "org-a" and setting 7 give
            // "/Api/v2/Organisation/org-a/Xero/Process?connectSettingsId=7".
            _apiTaskRepositoryConnect.Post(string.Format("/Api/v2/Organisation/{0}/Xero/Process?connectSettingsId={1}", organisation.Slug, connectSettingsId), syncData);
        }
        /// <summary>
        /// Drops the cached export data for the user's current session so the next SyncData
        /// rebuilds it. The key is returned whether or not an entry existed.
        /// </summary>
        public string RemoveCacheForExportData(OrganisationUser organisationUser, long OrganisationId)
        {
            var key = GetCacheKeyForExportData(organisationUser, OrganisationId);
            if (ApplicationDataCache.Exists(key))
            {
                ApplicationDataCache.Clear(key);
            }
            return key;
        }
        /// <summary>
        /// The key joins the organisation id with the session detail id of the user's rest profile,
        /// not the user id. Organisation 12 with session 34 gives
        /// "GetXeroExportData_Organisation_12_sessionProfileId_34", so a new session detail id
        /// means a fresh cache entry.
        /// </summary>
        public string GetCacheKeyForExportData(OrganisationUser organisationUser, long OrganisationId)
        {
            RestProfile profile = GetRestProfile(organisationUser);
            return string.Format("GetXeroExportData_Organisation_{0}_sessionProfileId_{1}", OrganisationId,
                profile.ConnectSessionDetailId);
        }
        public List<ConnectError> SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId)
        {

            var ErrorDictionary = new List<ConnectError>();
            ConnectHistory connectHistory = new ConnectHistory();
            // Times the whole run, from loading the export data to the last import; the elapsed
            // milliseconds are stored with the history entry.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Marks the setting as processing before any work starts; it is cleared with "END"
            // after the last step, or when any step throws part-way.
            SetProcessingStatus(OrganisationId, ConnectSettingId, true, "BEGIN");
            // The finally block clears the processing flag even when a step throws; the exception
            // still reaches the caller, and the closing trace below is then skipped.
            try
            {
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> calling to GetXeroExportData()");
            // The factory builds the export data only when the key has no entry, and it sees the
            // syncData of that first call. Later calls in the same session reuse the cached result
            // with a lifetime value of 1200 until RemoveCacheForExportData clears it.
            var exportxeroData = ApplicationDataCache.GetOrAddMinutes(GetCacheKeyForExportData(organisationUser, OrganisationId)
               , 1200, () =>
               {
                   return GetXeroExportData(organisationUser.Id, ConnectSettingId, organisationUser, syncData);
               });
            // The current call's selections are applied on every run, because on a cache hit this
            // is the only place where this syncData reaches the data.
            var ExportData = ApplySyncDataToXeroExportData(syncData, exportxeroData, organisationUser);
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> returned from GetXeroExportData()");
            // Only the two payment lists are filtered. Payments that already carry errors are
            // dropped before any call, so they are neither sent nor imported, and they are left
            // out of the later counts, records and history. Other lists go out as built.
            ExportData.ExportPayments = ExportData.ExportPayments.Where(a => !a.Errors.Any()).ToList();
            ExportData.ImportPayments = ExportData.ImportPayments.Where(a => !a.Errors.Any()).ToList();
            // Must run before the first Add call so the provider acts for this organisation user.
            _Xero.InitialiseUser(organisationUser);
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> Sync starting");
            var statusMessage = "";

            // Each stage makes a pair of UpdateStatusMessage calls, passing the previous message
            // in and keeping the returned one. The first call reports the count about to be
            // processed. The second, with the true flag, reports the count returned plus every
            // error and warning gathered from the returned records.
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Items", "Exporting", ExportData.ExportItems.Count(), statusMessage);
            // Each Add call's result replaces the list it was given, so later status updates,
            // record updates and the history all use the records the provider returned.
            ExportData.ExportItems = _Xero.AddItems(ExportData.ExportItems);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Items", "Finished exporting", ExportData.ExportItems.Count(), statusMessage, true, ExportData.ExportItems.SelectMany(d => d.Errors).ToList(), ExportData.ExportItems.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);

            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Contacts", "Exporting", ExportData.ExportContacts.Count(), statusMessage); ;
            ExportData.ExportContacts = _Xero.AddContact(ExportData.ExportContacts);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Contacts", "Finished exporting", ExportData.ExportContacts.Count(), statusMessage, true, ExportData.ExportContacts.SelectMany(d => d.Errors).ToList(), ExportData.ExportContacts.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Exporting", ExportData.ExportInvoices.Count(), statusMessage); ;
            ExportData.ExportInvoices = _Xero.AddInvoices(ExportData.ExportInvoices);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Finished exporting", ExportData.ExportInvoices.Count(), statusMessage, true, ExportData.ExportInvoices.SelectMany(d => d.Errors).ToList(), ExportData.ExportInvoices.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Exporting", ExportData.ExportCredits.Count(), statusMessage); ;
            ExportData.ExportCredits = _Xero.AddCredits(ExportData.ExportCredits);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Finished exporting", ExportData.ExportCredits.Count(), statusMessage, true, ExportData.ExportCredits.SelectMany(d => d.Errors).ToList(), ExportData.ExportCredits.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoice payments", "Exporting", ExportData.ExportPayments.Count(), statusMessage); ;
            ExportData.ExportPayments = _Xero.AddPayments(ExportData.ExportPayments);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoice payments", "Finished exporting", ExportData.ExportPayments.Count(), statusMessage, true, ExportData.ExportPayments.SelectMany(d => d.Errors).ToList(), ExportData.ExportPayments.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Exporting", ExportData.ExportExpenses.Count(), statusMessage); ;
            ExportData.ExportExpenses = _Xero.AddExpenses(ExportData.ExportExpenses);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Finished exporting", ExportData.ExportExpenses.Count(), statusMessage, true, ExportData.ExportExpenses.SelectMany(d => d.Errors).ToList(), ExportData.ExportExpenses.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Exporting", ExportData.ExportBills.Count(), statusMessage); ;
            ExportData.ExportBills = _Xero.AddBills(ExportData.ExportBills);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Finished exporting", ExportData.ExportBills.Count(), statusMessage, true, ExportData.ExportBills.SelectMany(d => d.Errors).ToList(), ExportData.ExportBills.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Importing", ExportData.ImportPayments.Count(), statusMessage); ;
            // Payments are imported into the organisation through this class's own ImportPayments
            // rather than through the Xero provider, and bill payments follow the same way below.
            ExportData.ImportPayments = ImportPayments(OrganisationId, ExportData.ImportPayments);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Finished importing", ExportData.ImportPayments.Count(), statusMessage, true, ExportData.ImportPayments.SelectMany(d => d.Errors).ToList(), ExportData.ImportPayments.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bill payments", "Importing", ExportData.ImportBillPayments.Count(), statusMessage); ;
            ExportData.ImportBillPayments = ImportBillPayments(OrganisationId, ExportData.ImportBillPayments);
            statusMessage = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bill payments", "Finished importing", ExportData.ImportBillPayments.Count(), statusMessage, true, ExportData.ImportBillPayments.SelectMany(d => d.Errors).ToList(), ExportData.ImportBillPayments.SelectMany(d => d.Warnings).ToList());
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> StatusMessage -> " + statusMessage);
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SyncData -> Sync ended");
            // The stopwatch stops before the records and history are saved, so the stored duration
            // covers only loading, exporting and importing.
            stopwatch.Stop();
            // Marks the processed records as synchronised for this setting before the history
            // entry is written from the same export data.
            UpdateSynchronisedRecords(OrganisationId, ExportData, ConnectSettingId);
            AddConnectHistory(OrganisationId, ExportData, ConnectSettingId, stopwatch.ElapsedMilliseconds);
            }
            finally
            {
            // "END" pairs with the "BEGIN" call above and runs whether the sync finished or
            // failed.
            SetProcessingStatus(OrganisationId, ConnectSettingId, false, "END");
            }
            // Reached only when every step finished without throwing.
            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> SetProcessingStatus -> END");
            return ErrorDictionary;
        }

    }
}
