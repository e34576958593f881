/*
 * Serves the organisation-scoped data that sync connections rely on: invoice terms, tax rules,
 * numbering lists, connect settings and history, skipped records and audit entries. It also
 * filters invoices, bills and expenses against saved options. Lookups pass the organisation id
 * straight through to a repository on the database unit of work, and each write is followed by
 * SaveChanges in the same method. Sync settings live as a JSON string on the connect settings
 * record; GetSyncSettings deserialises it and may rewrite it in place. The invoice and expense
 * filters narrow their lists step by step and resolve project custom-field filters to project ids
 * through one private helper. A timer held in an instance field ties StartConnectTimer,
 * StopConnectTimer and LogConnectTimerDuration together, and they must run in that order.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.L10n;
using Newtonsoft.Json;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public class BaseConnectService : IBaseConnectService
    {
        /// <summary>
        /// Main data store; each write in this class calls its SaveChanges right after the
        /// repository call, so the change is committed before the method returns.
        /// </summary>
        private readonly IDatabaseUnitOfWork _Db;
        /// <summary>
        /// Separate table-backed store, read here only for connect settings audit entries.
        /// </summary>
        private readonly ITableUnitOfWork _Tables;
        private IInvoiceTermRepository _InvoiceTerms;
        private ITaxRuleRepository _TaxRules;
        private INumberingRepository _Numbering;
        private ICurrencyService _currencyService;
        private IProjectsService _projectService;
        /// <summary>
        /// Set by StartConnectTimer and read by StopConnectTimer; one instance holds one timer, so
        /// a second start replaces the first.
        /// </summary>
        private MeasureDuration _connectTimer;

        public BaseConnectService(IDatabaseUnitOfWork db, IInvoiceTermRepository InvoiceTerms,
                                ITaxRuleRepository TaxRules, INumberingRepository Numbering, ITableUnitOfWork Tables, 
                                ICurrencyService currencyService, IProjectsService projectService)
        {
            _Db = db;
            _InvoiceTerms = InvoiceTerms;
            _TaxRules = TaxRules;
            _Numbering = Numbering;
            _Tables = Tables;
            _currencyService = currencyService;
            _projectService = projectService;
        }

        public List<InvoiceTerm> GetAllSynergyTerms(long organisationId)
        {
            return _InvoiceTerms.All(organisationId).ToList();
        }


        public List<TaxRule> GetAllSynergyTaxRules(long organisationId)
        {
            return _TaxRules.All(organisationId).ToList();
        }

        /// <summary>
        /// Returns only the "Invoice" kind of numbering scheme; GetInvoiceAndCreditNumbering adds
        /// the credit schemes.
        /// </summary>
        public List<ListItem> GetInvoiceNumbering(long organisationId)
        {
            return _Numbering.GetItems(organisationId,"Invoice").ToList();
        }

        /// <summary>
        /// Invoice schemes come first, then credit schemes, appended as returned with no sorting or
        /// de-duplication.
        /// </summary>
        public List<ListItem> GetInvoiceAndCreditNumbering(long organisationId)
        {
            List<ListItem> listItems= new List<ListItem>();
            listItems.AddRange(_Numbering.GetItems(organisationId, "Invoice").ToList());
            listItems.AddRange(_Numbering.GetItems(organisationId, "Credit").ToList());
            return listItems;
        }

        /// <summary>
        /// Runs the same two queries as GetInvoiceAndCreditNumbering, but returns the
        /// id/description form.
        /// </summary>
        public List<ListItemIdDescription> GetInvoiceAndCreditNumbering2(long organisationId)
        {
            List<ListItemIdDescription> listItems = new List<ListItemIdDescription>();
            listItems.AddRange(_Numbering.GetItemsAsIdDescription(organisationId, "Invoice").ToList());
            listItems.AddRange(_Numbering.GetItemsAsIdDescription(organisationId, "Credit").ToList());
            return listItems;
        }

        public List<ListItemIdDescription> GetProjectNumbering(long organisationId)
        {
            List<ListItemIdDescription> listItems = new List<ListItemIdDescription>();
            listItems.AddRange(_Numbering.GetItemsAsIdDescription(organisationId, "Project").ToList());
            return listItems;
        }

        public IList<ConnectSettings> AllForOrganisation(long organisationId)
        {
            return _Db.ConnectSettings.AllForOrganisation(organisationId);
        }

        public List<ConnectSettings> GetByRemoteProviderId(long organisationId, int remoteProviderId)
        {
            return _Db.ConnectSettings.GetByRemoteProviderId(organisationId, remoteProviderId);
        }

        /// <summary>
        /// Stores whether a sync is running for these settings and its status text, committed at
        /// once so a later GetProcessingStatus read sees it.
        /// </summary>
        public void SetProcessingStatus(long organisationId, long connectSettingsId, bool isProcessing, string statusMessage)
        {
            _Db.ConnectSettings.SetProcessingStatus(organisationId, connectSettingsId, isProcessing, statusMessage);
            _Db.SaveChanges();
        }
        /// <summary>
        /// Copies only the processing flag and status message from the settings record into a fresh
        /// ProcessingStatusData; the record for these ids must exist.
        /// </summary>
        public ProcessingStatusData GetProcessingStatus(long organisationId, long connectSettingsId)
        {
            var result = new ProcessingStatusData();

            var data =_Db.ConnectSettings.GetById(organisationId, connectSettingsId);
            result.IsProcessing = data.IsProcessing;
            result.StatusMessage = data.StatusMessage;

            return result;
        }

        public void SetContactReportRun(long organisationId, long connectSettingsId, bool contactReportRun)
        {
            _Db.ConnectSettings.SetContactReportRun(organisationId, connectSettingsId, contactReportRun);
            _Db.SaveChanges();
        }

        /// <summary>
        /// Reads the flag written by SetContactReportRun from the same settings record.
        /// </summary>
        public bool GetContactReportRunStatus(long organisationId, long connectSettingsId)
        {
            var connectSettings = _Db.ConnectSettings.GetById(organisationId, connectSettingsId);

            return connectSettings.ContactReportRun;
        }

        public int GetConnectHistoryCountByRemoteProviderId(long organisationId, int remoteProviderId)
        {
            return _Db.ConnectHistory.GetConnectHistoryCountByRemoteProviderId(organisationId, remoteProviderId);
        }

        public List<ConnectHistory> GetByRemoteCompanyIdentifier(long organisationId, int remoteProviderId, string remoteCompanyIdentifier)
        {
            return _Db.ConnectHistory.GetByRemoteCompanyIdentifier(organisationId, remoteProviderId, remoteCompanyIdentifier);
        }

        public ConnectSettings GetSettingsByRemoteCompanyIdentifier(long organisationId, int remoteProviderId, string remoteCompanyIdentifier)
        {
            return _Db.ConnectSettings.GetByRemoteCompanyIdentifier(organisationId, remoteProviderId, remoteCompanyIdentifier);
        }
         
        public ConnectSettings AddOrUpdate(ConnectSettings connectSettings)
        {
            var result = _Db.ConnectSettings.AddOrUpdate(connectSettings);
            _Db.SaveChanges();
            return result;
        }

        /// <summary>
        /// Overwrites the stored settings JSON wholesale with the given string and commits;
        /// virtual, so a derived service can change how settings are written.
        /// </summary>
        public virtual ConnectSettings UpdateSettings(long organisationId, long id, string settings)
        {
            var result = _Db.ConnectSettings.UpdateSettings(organisationId, id, settings);
            _Db.SaveChanges();
            return result;
        }

        public SyncSettings GetSyncSettings(long organisationId, long id)
        {

            // The defaults stand when id is zero or negative, or when no settings text is stored
            // yet.
            var result = SyncSettings.Initialise();
            var settingStr = "";
            if (id > 0)
            {
                settingStr = _Db.ConnectSettings.GetSettings(organisationId, id);
            }

            if (!string.IsNullOrEmpty(settingStr))
            {
                // Stored JSON replaces the defaults as a whole; fields missing from the JSON take
                // what the SyncSettings constructor gives, not the values from Initialise.
                result = (SyncSettings)JsonConvert.DeserializeObject(settingStr, typeof(SyncSettings));
            }

            // The three attach-only invoice sources become their plain source plus an
            // invoice-prefix filter. FilterInvoices and FilterByInvoicePrefix are switched on, the
            // prefix ids are copied from InvoicePrefixNumberingIds, and the source id is mapped to
            // its counterpart without attach-only.
            if (result.InvoiceSyncSettings.InvoiceSourceId == (long)InvoiceSource.BullhornAttachOnly ||
                result.InvoiceSyncSettings.InvoiceSourceId == (long)InvoiceSource.SaasAttachOnly ||
                result.InvoiceSyncSettings.InvoiceSourceId == (long)InvoiceSource.RcrmAttachOnly)
            {
                result.InvoiceSyncSettings.FilterInvoices = true;
                result.InvoiceSyncSettings.FilteringOptions.FilterByInvoicePrefix = true;
                result.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds = result.InvoiceSyncSettings.InvoicePrefixNumberingIds;
                result.InvoiceSyncSettings.InvoiceSourceId = result.InvoiceSyncSettings.InvoiceSourceId == (long)InvoiceSource.BullhornAttachOnly ? (int)InvoiceSource.Bullhorn :
                    result.InvoiceSyncSettings.InvoiceSourceId == (long)InvoiceSource.SaasAttachOnly ? (int)InvoiceSource.Saas :
                    (int)InvoiceSource.Rcrm;
                // The converted settings are written back and committed, so the conversion happens
                // on the first read; later reads find a plain source and skip this block.
                var newSettingsStr = JsonConvert.SerializeObject(result);
                _Db.ConnectSettings.UpdateSettings(organisationId, id, newSettingsStr);
                _Db.SaveChanges();
            }
            return result;
        }

        /// <summary>
        /// True only for a positive id whose stored settings text is non-empty; it never
        /// deserialises the text.
        /// </summary>
        public bool HasSyncSettings(long organisationId, long id)
        {
            if (id > 0)
            {
                var syncSettingsStr = _Db.ConnectSettings.GetSettings(organisationId, id);
                return !string.IsNullOrEmpty(syncSettingsStr);

            }

            return false;
        }

        public List<ConnectHistory> GetRecentHistoryByConnectSettingsId(long organisationId, long connectSettingsId)
        {
            return _Db.ConnectHistory.GetRecentByConnectSettingsId(organisationId, connectSettingsId);
        }

        /// <summary>
        /// The export date is handed to the repository unchanged; it decides how records match that
        /// date.
        /// </summary>
        public List<ConnectSkippedRecord> GetSkppedRecordsByDate(long organisationId, long connectSettingId, DateTime exportDate)
        {
            return _Db.ConnectSkippedRecords.GetByDate(organisationId, connectSettingId, exportDate);
        }

        /// <summary>
        /// Null or empty input makes no database call and is returned as given, so a caller passing
        /// null gets null back.
        /// </summary>
        public List<ConnectSkippedRecord> AddSkippedRecords(long organisationId, List<ConnectSkippedRecord> skippedRecords)
        {
            if (skippedRecords !=null && skippedRecords.Count > 0)
            {
                // Every record is created first, and one SaveChanges then commits them all
                // together.
                skippedRecords.ForEach(r => { _Db.ConnectSkippedRecords.Create(organisationId, r); });
                _Db.SaveChanges();
            }
            
            return skippedRecords;
        }

        /// <summary>
        /// Deletes the skipped-record entry for each id given; null or empty lists do nothing, and
        /// one SaveChanges commits all deletions.
        /// </summary>
        public void RemovedSkippedRecords(long organisationId, List<long> includedRecords)
        {
            if (includedRecords != null && includedRecords.Count > 0)
            {
                includedRecords.ForEach(r => { _Db.ConnectSkippedRecords.Delete(organisationId, r); });
                _Db.SaveChanges();
            }
        }

        /// <summary>
        /// Audits come from the table store, not the database unit of work, and are sorted newest
        /// first by AuditDateTime in memory.
        /// </summary>
        public List<ConnectSettingsAudit> GetAuditHistory(long organisationId, long connectSettingsId)
        {
            var result = _Tables.ConnectSettingsAudits.All(organisationId, connectSettingsId);
            return result.OrderByDescending(a => a.AuditDateTime).ToList();
        }

        /// <summary>
        /// Applies each enabled filter to the output of the one before, so enabled options combine
        /// as AND; with none enabled the input list comes back unchanged. Example: invoices with
        /// numbering ids 4, 4 and 7, FilterByInvoicePrefix with ids [4] and FilterByInvoiceOffice
        /// with office ids [2] keep only the numbering-4 invoices whose office is 2.
        /// </summary>
        public List<Invoice> FilterInvoices(
            long organisationId, 
            InvoiceFilteringOptions options, 
            List<Invoice> invoices)
        {

            if (options.FilterByInvoicePrefix)
            {
                // Matches on the invoice's own numbering scheme.
                invoices = invoices.Where(
                    inv => options.InvoicePrefixIds.Contains(
                            inv.NumberingId)).ToList();

            }

            if (options.FilterByProjectPrefix)
            {
                // Matches on the numbering scheme of the invoice's project, so each invoice needs
                // its Project loaded.
                invoices = invoices.Where(
                    inv => options.ProjectPrefixIds.Contains(
                            inv.Project.NumberingId)).ToList();
            }

            if (options.FilterByInvoiceOffice)
            {
                invoices = invoices.Where(
                    inv => options.InvoiceOfficeIds.Contains(
                                inv.OfficeId.Value)).ToList();
            }

            if (options.FilterByProjectCustomField)
            {

                // Only the distinct project ids still present after the earlier filters are
                // checked, which limits the custom-field queries to projects that can still be
                // returned.
                var projectIds = GetProjectIdsBasedUponCustomFields(
                    organisationId,
                    options.ProjectCustomFields, 
                    invoices.Select(inv => inv.Project.Id).Distinct().ToList());

                invoices = invoices.Where(
                    inv => projectIds.Contains(inv.Project.Id)).ToList();
            }

            return invoices;
        }

        /// <summary>
        /// Like FilterInvoices, the enabled cost centre and discipline filters combine as AND,
        /// comparing each bill's CostCentreId and DisciplineId values with the selected ids.
        /// </summary>
        public List<Bill> FilterBills(
            long organisationId,
            BillFilteringOptions options,
            List<Bill> bills)
        {

            if (options.FilterByCostCentre)
            {
                bills = bills.Where(
                    bill => options.CostCentreIds.Contains(
                            bill.CostCentreId.Value)).ToList();

            }

            if (options.FilterByDiscipline)
            {
                bills = bills.Where(
                    bill => options.DisciplineIds.Contains(
                            bill.DisciplineId.Value)).ToList();
            }
            return bills;
        }

        /// <summary>
        /// Uses the same project-prefix and project custom-field steps as FilterInvoices, applied
        /// to expense transactions through their Project.
        /// </summary>
        public List<Transaction> FilterExpenses(
            long organisationId,
            ExpenseFilteringOptions options,
            List<Transaction> expenses)
        {

            if (options.FilterByProjectPrefix)
            {
                expenses = expenses.Where(
                    inv => options.ProjectPrefixIds.Contains(
                            inv.Project.NumberingId)).ToList();
            }

            if (options.FilterByProjectCustomField)
            {

                var projectIds = GetProjectIdsBasedUponCustomFields(
                    organisationId,
                    options.ProjectCustomFields,
                    expenses.Select(inv => inv.Project.Id).Distinct().ToList());

                expenses = expenses.Where(
                    inv => projectIds.Contains(inv.Project.Id)).ToList();
            }

            return expenses;
        }

        /// <summary>
        /// Each filter keeps only the project ids that satisfy it and passes the narrowed list on,
        /// so filters combine as AND and later filters query fewer projects. Example: from projects
        /// [1,2,3], a text filter matching 2 and 3 leaves [2,3]; a number filter matching 3 and 9
        /// then leaves [3], since 9 was never in the list. A type or operation not handled below
        /// leaves matchingIds empty and removes every project.
        /// </summary>
        private List<long> GetProjectIdsBasedUponCustomFields(
            long organisationId,
            IList<ProjectCustomFieldFilter> projectCustomFieldFilters,
            List<long> filteredProjectIds)
        {
            // The lambda reassigns the captured filteredProjectIds, which is how each filter sees
            // the result of the one before it.
            projectCustomFieldFilters.ForEach((filter) => {

                var customFieldValues = new List<CustomFieldValue>();
                var matchingIds = new List<long>();


                // Type and operation names are compared upper-cased, so their case in the saved
                // filter does not matter.
                switch (filter.FilterType.ToUpper())
                {
                    case "TEXT":

                        // Values are fetched only for this custom field and the projects still
                        // remaining; the trailing 1L is passed the same way for every field type.
                        customFieldValues = _Db.CustomFieldValues.GetByCustomFieldIdAndParentIds(
                            organisationId, filter.Id, filteredProjectIds, 1L).ToList();

                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                // Text equality ignores case by upper-casing both sides.
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.Value.ToUpper() == filter.Value1.ToUpper()).Select(cfv=>cfv.ParentId).ToList());
                                break;
                            case "DOES NOT EQUAL":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.Value.ToUpper() != filter.Value1.ToUpper() ).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "CONTAINS":
                                // CONTAINS, unlike EQUALS, compares with case as stored.
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.Value.Contains(filter.Value1)).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS EMPTY":
                                // A project counts as empty when it has no stored value for the
                                // field at all, or when its stored value is blank or whitespace.
                                // Both sets are added, and an id added twice does no harm because
                                // the final step only tests membership.
                                matchingIds.AddRange(
                                    filteredProjectIds.Where(
                                    id => !customFieldValues.Select(cfv => cfv.ParentId).Contains(id)));

                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => string.IsNullOrWhiteSpace(cfv.Value)).Select(cfv => cfv.ParentId).ToList());
                                break;
                        }

                        break;

                    case "NUMBER":

                        // Number filters compare NumericValue with Number1; IS BETWEEN includes
                        // both ends, so with Number1 5 and Number2 10 the values 5 and 10 both
                        // match.
                        customFieldValues = _Db.CustomFieldValues.GetByCustomFieldIdAndParentIds(
                            organisationId, filter.Id, filteredProjectIds, 1L).ToList();

                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue == filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS LESS THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue < filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS EQUAL OR LESS THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue <= filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS GREATER THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue > filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS EQUAL OR GREATER THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue >= filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS BETWEEN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue >= filter.Number1 && 
                                            cfv.NumericValue <= filter.Number2)
                                            .Select(cfv => cfv.ParentId).ToList());
                                break;
                        }

                        break;

                    case "CURRENCY":

                        // Currency filters use exactly the same numeric comparisons as NUMBER.
                        customFieldValues = _Db.CustomFieldValues.GetByCustomFieldIdAndParentIds(
                            organisationId, filter.Id, filteredProjectIds, 1L).ToList();

                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue == filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS LESS THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue < filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS EQUAL OR LESS THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue <= filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS GREATER THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue > filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS EQUAL OR GREATER THAN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue >= filter.Number1).Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS BETWEEN":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.NumericValue >= filter.Number1 &&
                                            cfv.NumericValue <= filter.Number2)
                                            .Select(cfv => cfv.ParentId).ToList());
                                break;
                        }

                        break;

                    case "DATE":

                        // Dates are compared as the integers DateToInt gives for the stored
                        // DateValue, against DateAsInt1 and DateAsInt2; IS BETWEEN includes both
                        // ends.
                        customFieldValues = _Db.CustomFieldValues.GetByCustomFieldIdAndParentIds(
                            organisationId, filter.Id, filteredProjectIds, 1L).ToList();

                        switch (filter.Operation.ToUpper())
                        {
                            case "EQUALS":
                                matchingIds.AddRange(customFieldValues.Where(
                                     cfv => cfv.DateValue.DateToInt() == filter.DateAsInt1).
                                     Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS BEFORE":
                                matchingIds.AddRange(customFieldValues.Where(
                                    cfv => cfv.DateValue.DateToInt() < filter.DateAsInt1).
                                    Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS AFTER":
                                matchingIds.AddRange(customFieldValues.Where(
                                    cfv => cfv.DateValue.DateToInt() > filter.DateAsInt1).
                                    Select(cfv => cfv.ParentId).ToList());
                                break;
                            case "IS BETWEEN":
                                matchingIds.AddRange(customFieldValues.Where(
                                    cfv => cfv.DateValue.DateToInt() >= filter.DateAsInt1 &&
                                           cfv.DateValue.DateToInt() <= filter.DateAsInt2).
                                           Select(cfv => cfv.ParentId).ToList());
                                break;
                        }

                        break;

                    case "DROP DOWN LIST":
                    case "MULTI SELECT LIST":

                        // List filters work from the chosen option ids rather than from values
                        // fetched per project.
                        var ids = filter.Ids.Select(item => (long)item.Id).ToList();
                        // Selections are looked up by option id alone, so they can belong to
                        // projects outside the current list; the intersection at the end drops
                        // those.
                        var records = _Db.CustomFieldValueSelections.GetByCustomFieldOptionIds(
                                        organisationId,ids).ToList();

                        switch (filter.Operation.ToUpper())
                        {
                            case "INCLUDES":
                                // INCLUDES matches a project that holds any of the chosen options.
                                matchingIds.AddRange(records.Select(record => record.CustomFieldValue.ParentId).ToList());
                                break;
                            case "DOES NOT INCLUDE":
                                // DOES NOT INCLUDE keeps the remaining projects that hold none of
                                // the chosen options.
                                matchingIds.AddRange(
                                    filteredProjectIds.Where(
                                    id => !records.Select(record => record.CustomFieldValue.ParentId).Contains(id)));

                                break;
                        }

                        break;
                }

                // The intersection keeps the order of filteredProjectIds and drops every id this
                // filter did not add.
                filteredProjectIds = filteredProjectIds.Where(id => matchingIds.Contains(id)).Distinct().ToList();
            });

            // With no filters, the incoming ids come back only de-duplicated.
            return filteredProjectIds.Distinct().ToList();
        }

        /// <summary>
        /// Legacy projects never count as foreign. Otherwise the currency is foreign when the
        /// organisation has a default currency and currencyId differs from it; with no default it
        /// counts as not foreign. Example: default id 1 and currencyId 3 give true, while
        /// currencyId 1 gives false.
        /// </summary>
        public bool IsForeignCurrency(long organisationId, long currencyId, long projectId)
        {
            var result = false;

            var project = _Db.Projects.GetByIdFast(organisationId, projectId);
            if (project.IsLegacy) return false;

            var orgCurrency = _currencyService.GetDefault(organisationId);
            if (orgCurrency != null && currencyId != orgCurrency.Id) result = true;

            return result;
        }

        /// <summary>
        /// Builds a readable summary of one custom-field filter from its Operation as written plus
        /// its operands. For example, a NUMBER filter with Operation "IS BETWEEN", Number1 5 and
        /// Number2 10 gives "IS BETWEEN 5 AND 10". An unknown filter type or operation gives an
        /// empty string.
        /// </summary>
        public string BuildCustomFieldString(ProjectCustomFieldFilter customField)
        {
            var result = string.Empty;

            switch (customField.FilterType.ToUpper())
            {
                case "TEXT":
                    // Text filters show Value1 as stored, with no quoting.
                    result = customField.Operation + " " + customField.Value1;
                    break;
                case "NUMBER":
                case "CURRENCY":

                    switch (customField.Operation.ToUpper())
                    {
                        case "EQUALS":
                        case "IS LESS THAN":
                        case "IS EQUAL OR LESS THAN":
                        case "IS GREATER THAN":
                        case "IS EQUAL OR GREATER THAN":
                            result = string.Format("{0} {1}", customField.Operation, customField.Number1);
                            break;
                        case "IS BETWEEN":
                            result = string.Format("{0} {1} AND {2}",
                                customField.Operation, customField.Number1, customField.Number2);
                            break;
                    }

                    break;

                case "DROP DOWN LIST":
                case "MULTI SELECT LIST":

                    // Operands are the option descriptions, each in single quotes and joined by
                    // commas, giving for example INCLUDES 'Red','Blue'.
                    result = customField.Operation + " " +
                    string.Join(",", customField.Ids.Select(id => "'" + id.Description + "'"));
                    break;

                case "DATE":

                    switch (customField.Operation.ToUpper())
                    {
                        case "EQUALS":
                        case "IS BEFORE":
                        case "IS AFTER":
                            // Dates print with ToShortDateString, so their format follows the
                            // current culture.
                            result = customField.Operation + " " +
                                     customField.DateAsInt1.IntToDate().ToShortDateString();
                            break;
                        case "IS BETWEEN":
                            result = customField.Operation + " " +
                                     customField.DateAsInt1.IntToDate().ToShortDateString() + " AND " +
                                     customField.DateAsInt2.IntToDate().ToShortDateString();
                            break;
                    }

                    break;
            }

            return result;
        }

        public void StartConnectTimer(string description)
        {
            // Replaces any timer already held, without stopping it.
            _connectTimer = new MeasureDuration(description);
        }

        /// <summary>
        /// Requires StartConnectTimer to have run on this instance first, since _connectTimer is
        /// set only there.
        /// </summary>
        public decimal StopConnectTimer()
        {
            return _connectTimer.StopMs();
        }

        /// <summary>
        /// Reads sync settings through GetSyncSettings, which can also convert and save attach-only
        /// settings as a side effect. Every call writes a trace line; an extra error entry is
        /// written only when the export-from date is over 90 days back and the run took more than
        /// 120000 ms.
        /// </summary>
        public void LogConnectTimerDuration(long organisationId, long connectSettingsId, decimal timerDuration, string traceInfo)
        {
            var syncSettings = GetSyncSettings(organisationId, connectSettingsId);

            // Example: an export-from date 100 days back with 150000 ms logs both lines, while 100
            // days back with 90000 ms, or 30 days back with 150000 ms, logs only the trace.
            if (IsOlderThan3Months(syncSettings.ExportFromDate) && timerDuration > 120000) // 2 minutes
            {
                LogYodaExportDateAndTimeValidation(organisationId, traceInfo, timerDuration, syncSettings.ExportFromDate);
            }
            TraceLogger.LogTrace($"Connect OrgId: {organisationId} - {traceInfo} - Total Duration: {timerDuration} ms");
        }

        /// <summary>
        /// Three months is approximated as 90 days from the local clock, and only the dates are
        /// compared, so a date exactly 90 days back does not count as older.
        /// </summary>
        private bool IsOlderThan3Months(DateTime date)
        {
            var threeMonthsAgo = DateTime.Now.AddDays(-90);
            return date.Date < threeMonthsAgo.Date;
        }

        /// <summary>
        /// Writes an error-level entry carrying the organisation id, trace info, duration and
        /// export-from date.
        /// </summary>
        private void LogYodaExportDateAndTimeValidation(long organisationId, string traceInfo, decimal timeDurationMs, DateTime exportDate)
        {
            TraceLogger.LogError($"YODA VALIDATION - Connect OrgId: {organisationId} - {traceInfo} - took {timeDurationMs} Ms to complete, Export From Date: {exportDate.Date}");
        }
    }
}
