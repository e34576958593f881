/*
 * Builds the data for one QuickBooks Online sync of an organisation. It loads local invoices,
 * invoice payments, bills and expenses since the configured export date, and fetches the matching
 * remote records through _Qbo. Both sides go to per-type selector methods. Contacts are built
 * before invoices and credits, and suppliers before bills and expenses, because those selectors
 * take them as input. The result is then narrowed, by the user's inclusion lists on a real run or
 * by removing skipped records on a preview. Items, contacts and suppliers are finally reduced to
 * those still referenced and de-duplicated.
 */
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QboBill = Bralario.Data.QBO.Entities.StdConnectBill;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Returns a QboExportData holding records to export and payments to import.
        /// ConnectSettingId selects the sync settings and skipped records, and syncData.IsPreview
        /// decides whether the final filtering keeps included ids or drops skipped ones.
        /// </summary>
        public QboExportData GetQboExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData)
        {
            QboExportData data = new QboExportData();
            SyncSettings syncSettings = GetSyncSettings(OrganisationId, ConnectSettingId);

            // ExportFromDate is the single cutoff used by every local and remote fetch below, and
            // also keys the skipped-record lookup.
            data.ExportDate = syncSettings.ExportFromDate;

            // Set up for this user before any remote fetch in this method.
            _Qbo.InitialiseUser(organisationUser);
            
            var invs = _Qbo.FetchInvoicesFromDate(syncSettings.ExportFromDate);
            TraceLogger.LogTrace(string.Format("qbo-{0} -> _Qbo.FetchInvoicesFromDate() -> Count:{1}", organisationUser.Username, invs?.Count()));

            var cred = _Qbo.FetchCreditsFromDate(syncSettings.ExportFromDate);
            TraceLogger.LogTrace(string.Format("qbo-{0} -> _Qbo.FetchCreditsFromDate() -> Count:{1}", organisationUser.Username, cred?.Count()));

            // The payment fetch takes the credits just fetched, so credits must be loaded first.
            var payments = _Qbo.FetchPaymentsFromDate(syncSettings.ExportFromDate, cred);
            TraceLogger.LogTrace(string.Format("qbo-{0} -> _Qbo.FetchPaymentsFromDate() -> Count:{1}", organisationUser.Username, payments?.Count()));

            List<Invoice> sourceInvoices = _Invoices.GetAllFromDate(OrganisationId, syncSettings.ExportFromDate).ToList();
            // Sorts each invoice's stages by Sort so the selectors below see them in that order;
            // invoices with no stages are left as loaded.
            foreach (var invoice in sourceInvoices)
            {
                if (invoice.InvoiceStages.Count() > 0)
                    invoice.InvoiceStages = invoice.InvoiceStages.OrderBy(p => p.Sort).ToList();
            }

            // The profile country gates supplier, bill and expense export further down: when it is
            // "US" none of them are built.
            var country = _Qbo.GetQboConnectionProfile(organisationUser).Country;
            List<InvoicePayment> sourceInvoicePayments = _invoicePayments.GetAllFromDate(OrganisationId, syncSettings.ExportFromDate).ToList();
            List<Bill> sourceBills = new List<Bill>();
            List<Transaction> sourceExpenses = new List<Transaction>();
            List<QboBill> bills = new List<QboBill>();
            // Remote bills are fetched when either bills or expenses are exported, because both
            // GetBillsForExport and GetExpensesForExport receive this same list.
            if (syncSettings.BillSyncSettings.ExportBills || syncSettings.ExpenseSyncSettings.ExportExpenses)
            {
                bills = _Qbo.FetchBillsFromDate(syncSettings.ExportFromDate);
                TraceLogger.LogTrace(string.Format("qbo-{0} -> _Qbo.FetchBillsFromDate() -> Count:{1}", organisationUser.Username, bills?.Count()));
            }
            if (syncSettings.BillSyncSettings.ExportBills)
            {
                sourceBills = _bills.GetAllFromDate(OrganisationId, syncSettings.ExportFromDate).ToList();
            }
            if (syncSettings.ExpenseSyncSettings.ExportExpenses)
            {
                sourceExpenses = _transactions.GetExpensesForConnectExport(OrganisationId, syncSettings.ExportFromDate).ToList();
            }

            // Passed unchanged to the invoice, credit, payment, bill and expense selectors.
            DateTime minDate = new DateTime(2000, 01, 01);

            // One list of skipped records for this setting and export date, shared by every
            // selector below.
            List<ConnectSkippedRecord> skippedRecords = GetSkppedRecordsByDate(OrganisationId, ConnectSettingId, data.ExportDate);

            // Import payments are only computed when importing is enabled; otherwise
            // ImportPayments keeps whatever QboExportData starts with.
            if (syncSettings.PaymentSyncSettings.ImportPayments)
            {
                data.ImportPayments = GetPaymentsForImport(OrganisationId, syncSettings, sourceInvoicePayments, payments, skippedRecords);
            }

            List<Invoice> sourceInvoicesOnly = new List<Invoice>();
            List<Invoice> sourceCreditsOnly = new List<Invoice>();

            foreach (var invoice in sourceInvoices)
            {
                // Splits local documents into invoices and credits. Type "I" is always an invoice.
                // "R" or "W" counts as an invoice only when TotalExTax is positive: a "W" of 100
                // goes to invoices, and one of 0 or -50 goes to credits. Every other type goes to
                // credits.
                if (invoice.InvoiceType == "I" || (invoice.InvoiceType == "R" && invoice.TotalExTax > 0) || (invoice.InvoiceType == "W" && invoice.TotalExTax > 0))
                {
                    sourceInvoicesOnly.Add(invoice);
                }
                else
                {
                    sourceCreditsOnly.Add(invoice);
                }
            }

            // Contacts are built from all source documents, both invoices and credits, together
            // with the local payments.
            data.ExportContacts = GetContactsForExport(
                OrganisationId, 
                ConnectSettingId, 
                syncSettings, 
                sourceInvoices, 
                skippedRecords, 
                sourceInvoicePayments);
            Trace.TraceInformation(string.Format("Fetched {0} contacts for export.", data.ExportContacts?.Count()));

            // Matches local invoices against the remote invoices, using the contacts just built.
            data.ExportInvoices = GetInvoicesForExport(
                OrganisationId, 
                syncSettings, 
                country, 
                sourceInvoicesOnly, 
                invs, 
                skippedRecords, 
                minDate, 
                data.ExportContacts);
            Trace.TraceInformation(string.Format("Fetched {0} invoices for export.", data.ExportInvoices?.Count()));

            // Credits take both the remote invoices and the invoices selected for export, so this
            // must follow GetInvoicesForExport.
            data.ExportCredits = GetCreditsForExport(
                OrganisationId, 
                syncSettings, 
                country, 
                sourceCreditsOnly, 
                cred, 
                skippedRecords, 
                invs, 
                data.ExportInvoices, 
                minDate, 
                data.ExportContacts);
            Trace.TraceInformation(string.Format("Fetched {0} credits for export.", data.ExportCredits?.Count()));

            if (syncSettings.PaymentSyncSettings.ExportPayments)
            {
                // Also depends on the exported invoices and contacts, so it runs after both.
                data.ExportPayments = GetPaymentsForExport(
                    OrganisationId, 
                    syncSettings, 
                    sourceInvoicePayments, 
                    invs, 
                    payments,
                    skippedRecords, 
                    data.ExportInvoices, 
                    minDate,
                    data.ExportContacts);
                Trace.TraceInformation(string.Format("Fetched {0} payments for export.", data.ExportPayments?.Count()));
            }

            if (syncSettings.BillSyncSettings.ExportBills || syncSettings.ExpenseSyncSettings.ExportExpenses)
            {
                // Suppliers are built only outside the US, from both expenses and bills, and
                // before the bill and expense selectors that consume them.
                if (country != "US")
                {
                    data.ExportSuppliers = GetSuppliersForExport(OrganisationId, ConnectSettingId, syncSettings, sourceExpenses, sourceBills, skippedRecords);
                    Trace.TraceInformation(string.Format("Fetched {0} suppliers for export.", data.ExportSuppliers?.Count()));
                }
            }

            // Bills are exported only when enabled and the country is not "US"; otherwise
            // ExportBills keeps its initial value.
            if (syncSettings.BillSyncSettings.ExportBills && country != "US")
            {
                data.ExportBills = GetBillsForExport(OrganisationId, sourceBills, bills, syncSettings, skippedRecords, ConnectSettingId, minDate, data.ExportSuppliers);
                Trace.TraceInformation(string.Format("Fetched {0} bills for export.", data.ExportBills?.Count()));
            }

            // Expenses follow the same rule as bills, sharing the remote bills list and the
            // suppliers.
            if (syncSettings.ExpenseSyncSettings.ExportExpenses && country != "US")
            {
                data.ExportExpenses = GetExpensesForExport(OrganisationId, sourceExpenses, bills, syncSettings, skippedRecords, ConnectSettingId, minDate, data.ExportSuppliers);
                Trace.TraceInformation(string.Format("Fetched {0} expenses for export.", data.ExportExpenses?.Count()));
            }

            // On a real run, each list keeps only the ids the user included in syncData. Contact
            // filtering uses the ids of the kept invoices plus the credits as they stand before
            // the credit filter further down.
            if (!syncData.IsPreview)
            {
                data.ExportInvoices = data.ExportInvoices.Where(a => syncData.IncludedInvoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                List<long> invoiceIds = data.ExportInvoices.Select(i => i.SynergyInvoiceId).ToList();
                invoiceIds.AddRange(data.ExportCredits.Select(i => i.SynergyInvoiceId).ToList());
                data.ExportContacts = data.ExportContacts.Where(a => invoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                data.ExportPayments = data.ExportPayments.Where(a => syncData.IncludedExportPaymentIds.Contains(a.InvoicePaymentId)).ToList();
                // Remote payment ids are compared as strings, because the inclusion list holds
                // QboId text.
                data.ImportPayments = data.ImportPayments.Where(a => syncData.IncludedImportPaymentIds.Contains(a.QboId.ToString())).ToList();
                data.ExportCredits = data.ExportCredits.Where(a => syncData.IncludedCreditNoteIds.Contains(a.SynergyInvoiceId)).ToList();
                data.ExportBills = data.ExportBills.Where(a => syncData.IncludedBillIds.Contains(a.SynergyBillId)).ToList();
                data.ExportExpenses = data.ExportExpenses.Where(a => syncData.IncludedExpenseIds.Contains(a.SynergyExpenseId)).ToList();
                List<long> billIds = data.ExportBills.Select(b => b.SynergyBillId).ToList();
                List<long> expenseIds = data.ExportExpenses.Select(b => b.SynergyExpenseId).ToList();
                List<QboSupplier> suppliers = new List<QboSupplier>();
                // A supplier stays if it is linked to a kept bill or a kept expense. When there
                // are none, an empty list is assigned, so ExportSuppliers is non-null after this
                // branch.
                if (data.ExportSuppliers != null && data.ExportSuppliers.Count > 0)
                {
                    suppliers = data.ExportSuppliers.Where(a => billIds.Contains(a.SynergyBillId) || expenseIds.Contains(a.SynergyExpenseId)).ToList();
                }
                data.ExportSuppliers = suppliers;
            }
            else
            {
                // On a preview, nothing is required to be included; records are dropped only if
                // their id appears in the matching skipped list. The skipped ids are re-projected
                // for each element tested.
                data.ExportInvoices = data.ExportInvoices.Where(a => !syncData.SkippedInvoices.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                List<long> invoiceIds = data.ExportInvoices.Select(i => i.SynergyInvoiceId).ToList();
                invoiceIds.AddRange(data.ExportCredits.Select(i => i.SynergyInvoiceId).ToList());
                data.ExportContacts = data.ExportContacts.Where(a => invoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                data.ExportPayments = data.ExportPayments.Where(a => !syncData.SkippedExportPayments.Select(x => x.RecordId).Contains(a.InvoicePaymentId)).ToList();
                // Import payments are matched on RecordExternalId against the QboId text, unlike
                // the other lists, which use RecordId.
                data.ImportPayments = data.ImportPayments.Where(a => !syncData.SkippedImportPayments.Select(x => x.RecordExternalId).Contains(a.QboId.ToString())).ToList();
                data.ExportCredits = data.ExportCredits.Where(a => !syncData.SkippedCreditNotes.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                data.ExportBills = data.ExportBills.Where(a => !syncData.SkippedBills.Select(x => x.RecordId).Contains(a.SynergyBillId)).ToList();
                data.ExportExpenses = data.ExportExpenses.Where(a => !syncData.SkippedExpenses.Select(x => x.RecordId).Contains(a.SynergyExpenseId)).ToList();
                List<long> billIds = data.ExportBills.Select(b => b.SynergyBillId).ToList();
                List<long> expenseIds = data.ExportExpenses.Select(b => b.SynergyExpenseId).ToList();
                List<QboSupplier> suppliers = new List<QboSupplier>();
                if (data.ExportSuppliers != null && data.ExportSuppliers.Count > 0)
                {
                    suppliers = data.ExportSuppliers.Where(a => billIds.Contains(a.SynergyBillId) || expenseIds.Contains(a.SynergyExpenseId)).ToList();
                }
                data.ExportSuppliers = suppliers;
            }
            // Collects line items from invoice, credit, bill and expense lines that have one.
            // Distinct removes duplicates only within each source, and MergeItems then combines
            // the four lists.
            data.ExportItems = data.ExportInvoices.SelectMany(a => a.InvoiceLines.Where(b => b.LineItem != null).Select(b => b.LineItem)).Distinct().ToList();
            data.ExportItems.AddRange(data.ExportCredits.SelectMany(a => a.InvoiceLines.Where(b => b.LineItem != null).Select(b => b.LineItem)).Distinct().ToList());
            data.ExportItems.AddRange(data.ExportBills.SelectMany(a => a.BillLines.Where(b => b.LineItem != null).Select(b => b.LineItem)).Distinct().ToList());
            data.ExportItems.AddRange(data.ExportExpenses.SelectMany(a => a.BillLines.Where(b => b.LineItem != null).Select(b => b.LineItem)).Distinct().ToList());
            data.ExportItems = MergeItems(data.ExportItems);
            // Keeps the first contact per SynergyContactId, so three invoices for the same contact
            // yield one contact entry.
            data.ExportContacts = data.ExportContacts.GroupBy(test => test.SynergyContactId)
                    .Select(grp => grp.First()).ToList();
            // Same de-duplication for suppliers; ExportSuppliers is never null here, because both
            // branches above assign a list.
            data.ExportSuppliers = data.ExportSuppliers.GroupBy(test => test.SynergyContactId)
                    .Select(grp => grp.First()).ToList();
            return data;
        }
    }
}
