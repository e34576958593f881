/*
 * Runs one MYOB synchronisation for an organisation and keeps a running progress message current
 * while it works. SyncData records the skipped items, gets export data from the cache or builds
 * it, and drops records that failed validation along with anything that depends on them. It then
 * pushes each entity kind through _myob in a fixed order, starting with jobs so their IDs can be
 * stamped on invoices, credits, bills and expenses. After each step UpdateStatusMessage appends or
 * rewrites a line in the running message and publishes it through SetProcessingStatus, using
 * ReplaceLastOccurrence for the rewrite. The processing flag is raised before the work and lowered
 * in a finally block.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Concrete;
using Bralario.Data.MyobArl.Entities;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        /// <summary>
        /// Exceptions are not caught here; they reach the caller after the finally block clears the
        /// processing status, and then no synchronised records or history are written.
        /// RefreshTokensIfExpired and the BEGIN status run before the try, so a failure in either
        /// raises no END status.
        /// </summary>
        public bool SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId)
        {
            var isSuccess = true;
            var myobConnectHistory = new ConnectHistory();
            MyobExportData data;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            RefreshTokensIfExpired(organisationUser);
            SetProcessingStatus(OrganisationId, ConnectSettingId, true, $"BEGIN");
            try
            {

            // The four optional skipped lists are merged into one list; null and empty lists are
            // passed over.
            List<ConnectSkippedRecord> skippedRecords = new List<ConnectSkippedRecord>();
            if (syncData.SkippedInvoices != null && syncData.SkippedInvoices.Count > 0)
            {
                skippedRecords.AddRange(syncData.SkippedInvoices);
            }
            if (syncData.SkippedCreditNotes != null && syncData.SkippedCreditNotes.Count > 0)
            {
                skippedRecords.AddRange(syncData.SkippedCreditNotes);
            }
            if (syncData.SkippedExportPayments != null && syncData.SkippedExportPayments.Count > 0)
            {
                skippedRecords.AddRange(syncData.SkippedExportPayments);
            }
            if (syncData.SkippedImportPayments != null && syncData.SkippedImportPayments.Count > 0)
            {
                skippedRecords.AddRange(syncData.SkippedImportPayments);
            }
            // The merged list goes to AddSkippedRecords with the organisation before anything is
            // exported, and its result is assigned back.
            skippedRecords = AddSkippedRecords(OrganisationId, skippedRecords);

            // Initialise the Myob Export or get from cache
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> calling to {nameof(GetMyobExportData)}()");
            // The lambda defers GetMyobExportData so the cache can supply data under a key built
            // from the user and organisation instead of building it again.
            data = ApplicationDataCache.GetOrAddMinutes(GetCacheKeyForExportData(organisationUser, OrganisationId), 1200
                                                            , () => GetMyobExportData(organisationUser.Id, ConnectSettingId, organisationUser, syncData));
            // Whatever data came back, cached or fresh, has this call's syncData applied on top
            // before filtering.
            data = ApplySyncDataToMyobExportData(syncData, data);
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> returned from {nameof(GetMyobExportData)}()");

            // Drop items which are invalid
            var lInvalidContactIds = data.ExportContacts.Where(a => a.ValidationErrors.Any()).Select(b => b.ContactID).ToList();
            var lInvalidInvoiceIds = data.ExportInvoices.Where(a => a.ValidationErrors.Any()).Select(b => b.InvoiceID).ToList();
            var lInvalidCreditIds = data.ExportCredits.Where(a => a.ValidationErrors.Any()).Select(b => b.InvoiceID).ToList();
            // Only contacts in this list survive, together with the credit contacts added below,
            // so a contact with no errors that no error-free invoice or credit uses is not
            // exported.
            var lValidInvoiceContactIds = data.ExportInvoices.Where(a => !lInvalidInvoiceIds.Contains(a.InvoiceID)).Select(b => b.Contact.ContactID).ToList();
            var lInvalidBillIds = data.ExportBills.Where(a => a.ValidationErrors.Any()).Select(b => b.BillID).ToList();
            var lInvalidExpenseIds = data.ExportExpenses.Where(a => a.ValidationErrors.Any()).Select(b => b.BillID).ToList();

            lValidInvoiceContactIds.AddRange(data.ExportCredits.Where(a => !lInvalidCreditIds.Contains(a.InvoiceID)).Select(b => b.Contact.ContactID).ToList());

            var lInvalidSuppliers = data.ExportSuppliers.Where(a => a.ValidationErrors.Any()).Select(b => b.SupplierID).ToList();

            // This is captured before the invoice list is filtered. An invoice whose contact is
            // invalid may have no errors of its own, so its SynergyInvoiceId is what lets its
            // payments be dropped; e.g. invoice I1 is clean but contact C1 has errors, so I1 and
            // I1's export payments both go.
            var lDroppedSynergyInvoiceIds = data.ExportInvoices.Where(a => lInvalidContactIds.Contains(a.Contact.ContactID)).Select(b => b.SynergyInvoiceId).ToList();
            data.ExportInvoices = data.ExportInvoices.Where(a => !a.ValidationErrors.Any() && !lInvalidContactIds.Contains(a.Contact.ContactID)).ToList();
            data.ExportCredits = data.ExportCredits.Where(a => !a.ValidationErrors.Any() && !lInvalidContactIds.Contains(a.Contact.ContactID)).ToList();
            // A contact must have no errors and be referenced by a surviving invoice or credit.
            data.ExportContacts = data.ExportContacts.Where(a => !a.ValidationErrors.Any() && lValidInvoiceContactIds.Contains(a.ContactID)).ToList();
            // Payments are dropped when their own record is invalid or their invoice was dropped
            // above.
            data.ExportPayments = data.ExportPayments.Where(a => !a.ValidationErrors.Any() && !lInvalidInvoiceIds.Contains(a.InvoiceID) && !lDroppedSynergyInvoiceIds.Contains(a.SynergyInvoiceId)).ToList();
            // Import payments are checked only against invoices with their own errors, not against
            // invoices dropped for an invalid contact.
            data.ImportPayments = data.ImportPayments.Where(a => !a.ValidationErrors.Any() && !lInvalidInvoiceIds.Contains(a.InvoiceID)).ToList();

            // This runs before the first _myob call, so every export below uses this user.
            _myob.InitialiseUser(organisationUser);

            //Create Job
            string message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Jobs", "Exporting", data.ExportJobs.Count());
            // Jobs go first, and the returned list replaces the input because the stamping below
            // reads from it.
            data.ExportJobs = _myob.AddJob(data.ExportJobs);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Jobs", "Finished exporting"
                , data.ExportJobs.Count(), message, true, data.ExportJobs.SelectMany(d => d.ValidationErrors).ToList());
            // Stamping must come after AddJob and before invoices, credits, bills and expenses are
            // exported, or those records leave without their job link.
            UpdateInvoicesWithJobId(data.ExportJobs, data.ExportInvoices);
            UpdateInvoicesWithJobId(data.ExportJobs, data.ExportCredits);
            UpdateMyobBillsWithJobId(data.ExportJobs, data.ExportBills);
            UpdateMyobBillsWithJobId(data.ExportJobs, data.ExportExpenses);

            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> Sync starting");

            // Each step follows the same pattern: an "Exporting N" line is appended with the count
            // before the step, then rewritten as finished or as an error using the returned list's
            // count and its ValidationErrors. If the returned count is zero, the line keeps saying
            // Exporting.
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Contacts", "Exporting", data.ExportContacts.Count(), message);
            data.ExportContacts = _myob.AddCustomer(data.ExportContacts);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Contacts", "Finished exporting"
                , data.ExportContacts.Count(), message, true, data.ExportContacts.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Exporting", data.ExportInvoices.Count(), message);
            data.ExportInvoices = _myob.AddInvoice(data.ExportInvoices);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Invoices", "Finished exporting"
                , data.ExportInvoices.Count(), message, true, data.ExportInvoices.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Exporting", data.ExportCredits.Count(), message);
            data.ExportCredits = _myob.AddInvoice(data.ExportCredits);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Credits", "Finished exporting"
                , data.ExportCredits.Count(), message, true, data.ExportCredits.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Exporting", data.ExportPayments.Count(), message);
            data.ExportPayments = _myob.AddPayment(data.ExportPayments);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Finished exporting"
                , data.ExportPayments.Count(), message, true, data.ExportPayments.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Importing", data.ImportPayments.Count(), message);
            // Imported payments go through this class's ImportPayments with the organisation, not
            // through _myob.
            data.ImportPayments = ImportPayments(OrganisationId, data.ImportPayments);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Payments", "Finished importing"
                , data.ImportPayments.Count(), message, true, data.ImportPayments.SelectMany(d => d.ValidationErrors).ToList());

            //Suppliers
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Suppliers", "Exporting", data.ExportSuppliers.Count(), message);
            data.ExportSuppliers = _myob.AddSupplier(data.ExportSuppliers);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Suppliers", "Finished exporting"
                , data.ExportSuppliers.Count(), message, true, data.ExportSuppliers.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Exporting", data.ExportBills.Count(), message);
            data.ExportBills = _myob.AddBill(data.ExportBills);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Bills", "Finished exporting"
                , data.ExportBills.Count(), message, true, data.ExportBills.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Exporting", data.ExportExpenses.Count(), message);
            data.ExportExpenses = _myob.AddBill(data.ExportExpenses);
            message = UpdateStatusMessage(OrganisationId, ConnectSettingId, "Expenses", "Finished exporting"
                , data.ExportExpenses.Count(), message, true, data.ExportExpenses.SelectMany(d => d.ValidationErrors).ToList());
            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> StatusMessage -> {message}");

            TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SyncData -> Sync ended");

            // The stopwatch stops before the record updates and history write, so the elapsed time
            // recorded covers token refresh through expenses only.
            stopWatch.Stop();
            UpdateSynchronisedRecords(OrganisationId, data, ConnectSettingId);
            AddConnectHistory(OrganisationId, data, ConnectSettingId, stopWatch.ElapsedMilliseconds);
            }
            finally
            {
                // The flag is cleared even when an export throws, so a failed run does not stay
                // marked as processing.
                SetProcessingStatus(OrganisationId, ConnectSettingId, false, $"END");
                TraceLogger.LogTrace($"myob-{organisationUser.Username} -> SetProcessingStatus -> END");
            }
            return isSuccess;
        }
        /// <summary>
        /// Returns the updated running message, and callers must pass it back in on the next call.
        /// When replace is false it appends a line; when true it rewrites that entity's last line
        /// in place, keeping the original count.
        /// </summary>
        private string UpdateStatusMessage(long organisationId, long connectSettingId, string entityName, string processingState, int recordCount, string previousMessage = "", bool replace = false,
            List<string> errors = null, List<string> warnings = null)
        {
            string message = previousMessage;

            // With a zero count the message is returned unchanged and no status is published.
            if (recordCount > 0)
            {
                if (replace)
                {
                    // The second word of the state is capitalised to find the line written at the
                    // start of the step, e.g. "Finished exporting" gives "Exporting". With
                    // replace, processingState needs at least two words or the index throws.
                    string entity = Regex.Replace(processingState.Split(' ')[1], @"\b[a-z]", m => m.Value.ToUpper());
                    // Since && binds tighter than ||, this is true when either list is non-null
                    // and non-empty; warnings are never passed by SyncData.
                    if (errors != null && errors.Count > 0 || warnings != null && warnings.Count > 0)
                    {
                        // e.g. "Exporting 3 contacts" becomes "(Error) Exporting 3 contacts".
                        message = ReplaceLastOccurrence(message, entity, $"(Error) {entity}");
                    }
                    else
                    {
                        // e.g. "Exporting 3 contacts" becomes "Finished exporting 3 contacts".
                        message = ReplaceLastOccurrence(message, entity, processingState);
                    }

                }
                else
                {
                    // e.g. state "Exporting", count 5 and entity "Jobs" append "Exporting 5 jobs"
                    // plus a newline.
                    message += $"{processingState} {recordCount} {entityName.ToLower()}{Environment.NewLine}";
                }
                // The whole running message is published each time, not just the newest line.
                SetProcessingStatus(organisationId, connectSettingId, true, message);
            }

            return message;
        }
        private string ReplaceLastOccurrence(string source, string find, string replace)
        {
            // The search is case-sensitive, so earlier "Finished exporting" lines do not match
            // "Exporting". The last match is the newest line, because an "(Error) Exporting" line
            // always sits above the one just appended.
            int place = source.LastIndexOf(find);

            if (place == -1)
                return source;

            // e.g. source "A Exporting 2 jobs", find "Exporting", replace "Finished exporting"
            // gives "A Finished exporting 2 jobs".
            return source.Remove(place, find.Length).Insert(place, replace);
        }
    }
}
