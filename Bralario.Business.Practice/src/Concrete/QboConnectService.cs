/*
 * Runs and reports a QBO sync for one organisation and connect setting. ProcessDataAsync does no
 * syncing itself; it only posts the sync request to an API task endpoint. SyncData does the work:
 * it builds the export data once and sends each entity list through the QBO provider in turn. It
 * also imports payments into the local database through ImportPayments, then records synchronised
 * records and a history entry. Progress is kept as a growing multi-line status message, built by
 * UpdateStatusMessage and ReplaceLastOccurrence and pushed through SetProcessingStatus between a
 * BEGIN and an END status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Data.Zendesk.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Models.Notifications;
using System.Text.RegularExpressions;
using Bralario.Data.Intercom.Abstract;
using Bralario.Models.Api;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;


namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Collaborators stored by the constructor; _db is the shared unit of work whose
        /// SaveChanges and Reset calls in ImportPayments decide what each imported payment commits.
        /// </summary>
        private IQboProvider _Qbo;
        private IInvoicesRepository _Invoices;
        private IDisciplineRepository _Discipline;
        private ICostCentreRepository _CostCentre;
        private IPaymentTypeRepository _PaymentType;
        private IInvoicesService _InvoicesService;
        private IInvoicePaymentsRepository _invoicePayments;
        private IImportsRepository _importsRepository;
        private IConnectImportContactMappingsRepository _connectImportContactMappingsRepository;
        private IProjectsService _projects;
        private IInvoiceTermRepository _invoiceTerms;
        private IContactsService _contactsService;
        private IRoleService _roles;
        private IConnectSettingsRepository _ConnectSettings;
        private IDatabaseUnitOfWork _db;
        private ITableUnitOfWork _tables;
        private IBillRepository _bills;
        private ITransactionRepository _transactions;
        private IExpenseTypesRepository _expenseTypes;
        private IConnectSynchronisedRecordsRepository _synchronisedRecords;
        private IApiTaskConnectRepository _apiTaskRepositoryConnect;

		/// <summary>
		/// Per-user key names set in the constructor from the current user's name, so user "user1"
		/// gives "qbo_last_search_user1" and "qbo_contacts_user1"; the empty initial values are
		/// always overwritten.
		/// </summary>
		private string _cacheSearchKey = "";
        private string _cacheListKey = "";

        /// <summary>
        /// TaxRules, Numbering and currencyService go only to the base class, while db,
        /// InvoiceTerms, tables and projects are both passed to the base and kept here.
        /// </summary>
        public QboConnectService(IDatabaseUnitOfWork db, IQboProvider Qbo, IInvoicesRepository Invoices, IInvoiceTermRepository InvoiceTerms
			, ITaxRuleRepository TaxRules, INumberingRepository Numbering, IDisciplineRepository Discipline, ICostCentreRepository CostCentre
			, IPaymentTypeRepository PaymentType, IInvoicesService InvoicesService, IContactsService contactsService, ICurrentUser currentUser
			, IRoleService roles
            , IConnectSettingsRepository ConnectSettings
            , ITableUnitOfWork tables
            , IInvoicePaymentsRepository invoicePayments
			, IImportsRepository importsRepository
            , IConnectImportContactMappingsRepository connectImportContactMappingsRepository
			, IProjectsService projects
			, IBillRepository bills
			, ITransactionRepository transactions
			, IExpenseTypesRepository expenseTypes
			, IConnectSynchronisedRecordsRepository synchronisedRecords
			, ICurrencyService currencyService
            , IApiTaskConnectRepository apiTaskRepositoryConnect) : base(db, InvoiceTerms, TaxRules, Numbering, tables, currencyService, projects)
        {
            _db = db;
			_Qbo = Qbo;
			_Invoices = Invoices;
			_Discipline = Discipline;
			_CostCentre = CostCentre;
			_PaymentType = PaymentType;
			_InvoicesService = InvoicesService;
            _invoicePayments = invoicePayments;
			_importsRepository = importsRepository;
			_connectImportContactMappingsRepository = connectImportContactMappingsRepository;
			_projects = projects;

			_invoiceTerms = InvoiceTerms;
			_contactsService = contactsService;

			_roles = roles;

			_cacheSearchKey = string.Format("qbo_last_search_{0}", currentUser.UserName);
			_cacheListKey = string.Format("qbo_contacts_{0}", currentUser.UserName);
			_ConnectSettings = ConnectSettings;
            _tables = tables;
			_bills = bills;
			_transactions = transactions;
			_expenseTypes = expenseTypes;
			_synchronisedRecords = synchronisedRecords;
            _apiTaskRepositoryConnect = apiTaskRepositoryConnect;
		}

        /// <summary>
        /// Reads the history record's stored ConnectData JSON and turns it back into the
        /// QboExportData that AddConnectHistory was given at the end of SyncData.
        /// </summary>
        public QboExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId)
        {
            return JsonConvert.DeserializeObject<QboExportData>(_db.ConnectHistory.GetById(OrganisationId, connectHistoryId).ConnectData);
        }

        /// <summary>
        /// Pending unit-of-work changes are committed before the request is posted; the
        /// organisation is loaded only for its slug, which forms the endpoint path, while the
        /// settings id travels in the query string and syncData as the body.
        /// </summary>
        public void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId)
        {
            var organisation = _db.Organisations.GetById(organisationId);
            _db.SaveChanges();
            _apiTaskRepositoryConnect.Post(
              $"/Api/v2/Organisation/{organisation.Slug}/Qbo/Process?connectSettingsId={connectSettingsId}",
              syncData);
        }

        /// <summary>
        /// Runs one full sync in a fixed order: items, customers, invoices, credits, exported
        /// payments, imported payments, suppliers, bills, expenses. Items and customers go first,
        /// before the invoices and credits that come after them. The result is always true. An
        /// exception thrown outside a step skips the history record; the END status is still set.
        /// </summary>
        public bool SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId)
        {
            var isDone = true;

            QboExportData qboExport;

            // Start timer
            Stopwatch timer = new Stopwatch();
            timer.Start();

            // Set before the try, so the END status in the finally block only pairs with a BEGIN
            // that was actually written.
            SetProcessingStatus(OrganisationId, ConnectSettingId, true, "BEGIN");
            try
            {

            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> calling to GetQboExportData()");
            // Every list the steps below send or import comes from this one call; each list is
            // then replaced by what its provider call returns, so the later records carry the
            // per-item ValidationErrors.
            qboExport = GetQboExportData(OrganisationId, ConnectSettingId, organisationUser, syncData);
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> returned from GetQboExportData()");

            // Payments that already failed validation are dropped here, so they are neither sent,
            // imported nor kept in the synchronised records or history.
            qboExport.ExportPayments = qboExport.ExportPayments.Where(a => !a.ValidationErrors.Any()).ToList();
            qboExport.ImportPayments = qboExport.ImportPayments.Where(a => !a.ValidationErrors.Any()).ToList();

            // Assign the QBO resource to this specific user
            _Qbo.InitialiseUser(organisationUser);
            Trace.TraceInformation($"qbo-{organisationUser.Username} -> Exporting {qboExport.ExportItems?.Count()} items, {qboExport.ExportContacts?.Count()} cutomers, {qboExport.ExportInvoices?.Count()} invoices," +
                $" {qboExport.ExportCredits?.Count()} credits, {qboExport.ExportPayments?.Count()} payments,{qboExport.ExportSuppliers?.Count()} suppliers," +
                $"{qboExport.ExportBills?.Count()} bills and {qboExport.ExportExpenses?.Count()} expenses to QBO");

            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> Sync starting");

            // Each step appends an "Exporting N entity" line before its call and rewrites that
            // line afterwards. A status read mid-step therefore shows which step is still running.
            string message = "";
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Items", "Exporting", qboExport.ExportItems.Count(), message);
            qboExport.ExportItems = _Qbo.AddLineItems(qboExport.ExportItems);
            // Trace with 3 items and no errors: "Exporting 3 items" becomes "Finished exporting 3
            // items". If any item has errors, it becomes "(Error) Exporting 3 items" instead.
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Items", "Finished exporting", qboExport.ExportItems.Count(), message, true, qboExport.ExportItems.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Customers", "Exporting", qboExport.ExportContacts.Count(), message);
            qboExport.ExportContacts = _Qbo.AddCustomers(qboExport.ExportContacts);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Customers", "Finished exporting", qboExport.ExportContacts.Count(), message, true, qboExport.ExportContacts.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Exporting", qboExport.ExportInvoices.Count(), message);
            qboExport.ExportInvoices = _Qbo.AddInvoice(qboExport.ExportInvoices);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Finished exporting", qboExport.ExportInvoices.Count(), message, true, qboExport.ExportInvoices.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Exporting", qboExport.ExportCredits.Count(), message);
            qboExport.ExportCredits = _Qbo.AddCredits(qboExport.ExportCredits);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Finished exporting", qboExport.ExportCredits.Count(), message, true, qboExport.ExportCredits.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Exporting", qboExport.ExportPayments.Count(), message);
            qboExport.ExportPayments = _Qbo.AddPayments(qboExport.ExportPayments);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Finished exporting", qboExport.ExportPayments.Count(), message, true, qboExport.ExportPayments.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            // The import step uses "Importing", so its later rewrite searches for "Importing" and
            // leaves the payment export line alone.
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Importing", qboExport.ImportPayments.Count(), message);
            // Unlike the other steps, this one writes to the local database rather than calling
            // the QBO provider.
            qboExport.ImportPayments = ImportPayments(OrganisationId, qboExport.ImportPayments);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Finished importing", qboExport.ImportPayments.Count(), message, true, qboExport.ImportPayments.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Suppliers", "Exporting", qboExport.ExportSuppliers.Count(), message);
            qboExport.ExportSuppliers = _Qbo.AddSupplier(qboExport.ExportSuppliers);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Suppliers", "Finished exporting", qboExport.ExportSuppliers.Count(), message, true, qboExport.ExportSuppliers.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Exporting", qboExport.ExportBills.Count(), message);
            qboExport.ExportBills = _Qbo.AddBill(qboExport.ExportBills);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Finished exporting", qboExport.ExportBills.Count(), message, true, qboExport.ExportBills.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Exporting", qboExport.ExportExpenses.Count(), message);
            // Expenses go through the same AddBill call as bills.
            qboExport.ExportExpenses = _Qbo.AddBill(qboExport.ExportExpenses);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Finished exporting", qboExport.ExportExpenses.Count(), message, true, qboExport.ExportExpenses.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> StatusMessage -> " + message);

            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SyncData -> Sync ended");

            // End timer
            timer.Stop();


            // Both run only after every step finishes, with the lists as returned by the provider
            // and the elapsed time measured up to this point.
            UpdateSynchronisedRecords(OrganisationId, qboExport, ConnectSettingId);
            AddConnectHistory(OrganisationId, qboExport, ConnectSettingId, timer.ElapsedMilliseconds);
            }
            finally
            {
            // Runs even when a step throws, so the processing flag is cleared. The exception still
            // propagates and the lines after this block are skipped.
            SetProcessingStatus(OrganisationId, ConnectSettingId, false, "END");
            }
            TraceLogger.LogTrace($"qbo-{organisationUser.Username} -> SetProcessingStatus -> END");

            return isDone;

        }

        /// <summary>
        /// Returns the new cumulative status text and pushes it through SetProcessingStatus. With
        /// replace false it appends a line; with replace true it rewrites the most recent line of
        /// the same step.
        /// </summary>
        private string UpdateStatusMessage(long organisationId, long connectSettingId, string entityName, string processingState, int recordCount, string previousMessage = "", bool replace = false, List<QboValidationError> errors = null, List<string> warnings = null)
        {
            string message = previousMessage;

            // An empty list leaves the message untouched and sends no status update. So a step
            // that returns no records keeps its earlier "Exporting" line.
            if(recordCount > 0)
            {
                if(replace)
                {
                    // Requires a two-word processingState when replace is true. "Finished
                    // exporting" gives "exporting", then the regex capitalises it to "Exporting",
                    // the word the earlier append wrote.
                    var messageReplace = System.Text.RegularExpressions.Regex.Replace(processingState.Split(' ')[1], @"\b[a-z]", m => m.Value.ToUpper());
                    // Any error or warning marks the line "(Error) Exporting …" instead of
                    // "Finished exporting …".
                    if ((errors == null || errors.Count == 0) && (warnings == null || warnings.Count == 0))
                        message = ReplaceLastOccurrence(message, messageReplace, processingState);
                    else
                        message = ReplaceLastOccurrence(message, messageReplace, "(Error) " + messageReplace);
                }
                else
                    message += $"{processingState} {recordCount} {entityName.ToLower()}{Environment.NewLine}";
                // Sends the whole accumulated text, not just the newest line, with the processing
                // flag still true.
                SetProcessingStatus(organisationId, connectSettingId, true, message);
            }

            return message;
        }

        /// <summary>
        /// Replaces only the final match, so the step just appended is the one rewritten. Earlier
        /// "(Error) Exporting" lines still contain "Exporting" but come before it. Example: "ab
        /// ab", find "ab", replace "X" gives "ab X".
        /// </summary>
        private string ReplaceLastOccurrence(string source, string find, string replace)
        {
            var place = source.LastIndexOf(find);

            // A missing find string leaves the text unchanged rather than throwing.
            if (place == -1)
                return source;

            return source.Remove(place, find.Length).Insert(place, replace);
        }


        /// <summary>
        /// Loop thru the payments to import and add each as an InvoicePayment to the database.
        /// Returns every payment, with ValidationErrors filled for those that could not be added.
        /// Deals with exceptions so method does not throw.
        /// </summary>
        private List<QboPayment> ImportPayments(long OrganisationId, List<QboPayment> PaymentsToImport)
        {
            // Payments are added in input order, whether or not they succeed.
            var payments = new List<QboPayment>();
            foreach (QboPayment paymentItem in PaymentsToImport)
            {
                try
                {
                    // The payment types are reloaded for each payment, after any Reset from a
                    // previous failure.
                    var paymentTypes = _db.PaymentTypes.All(OrganisationId).ToList();
                    // The exact Description match falls back to "Other". If neither exists,
                    // pmtType.Id throws and the catch below records that on the payment.
                    var pmtType = paymentTypes.Find(a => a.Description == paymentItem.PaymentMethodName);
                    if (pmtType == null)
                        pmtType = paymentTypes.Find(a => a.Description == "Other");

                    // The invoice link comes from SynergyInvoiceId. When there is no
                    // SourceReference, the note gets a fixed imported-from-QBO text.
                    InvoicePayment payment = new InvoicePayment()
                    {
                        OrganisationId = OrganisationId,
                        InvoiceId = paymentItem.SynergyInvoiceId,
                        Date = paymentItem.TxnDate,
                        AmountIncTax = paymentItem.TotalAmt,
                        Note = (paymentItem.SourceReference == null) ? " - Imported From Qbo - " : paymentItem.SourceReference,
                        PaymentType = pmtType,
                        PaymentTypeId = pmtType.Id,
                        Source = "QBO",
                        SourceReference = paymentItem.SourceReference,
                        SourceAmountIncTax = paymentItem.SourceAmountIncTax,
                        SourceDate = paymentItem.TxnDate,
                        ForeignAmountIncTax = paymentItem.OriginalQboAmount
                    };
                    // The invoice status is recalculated before the single SaveChanges, so the
                    // payment and the status change are committed together or not at all.
                    _db.InvoicePayments.Create(OrganisationId, payment);
                    _InvoicesService.UpdateInvoiceStatus(OrganisationId, payment.InvoiceId);
                    _db.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Any failure is kept on the payment instead of rethrown, so one bad payment
                    // does not stop the others and the sync carries on. Its unsaved changes are
                    // discarded, so a later save neither retries nor stores the failed payment.
                    paymentItem.ValidationErrors.Add(ex.Message);
                    _db.Reset();
                }
                // Successful and failed payments alike are returned, so SyncData's status text and
                // history can show the errors.
                payments.Add(paymentItem);
            }
            return payments;
        }

	}
}
