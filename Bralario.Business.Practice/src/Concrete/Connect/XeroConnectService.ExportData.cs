/*
 * Builds one snapshot of what a Xero sync should push and pull for an organisation, starting from
 * the export date stored in its sync settings. It reads remote records through the _Xero client
 * and local records through _db, all bounded by ExportFromDate, then passes them to the
 * Get…ForExport and Get…ForImport helpers. Settings flags decide which fetches and helpers run,
 * and disabled features get empty lists. Contacts are built first because the invoice, credit,
 * bill and expense helpers take them. Invoices come before credits and payments because those
 * helpers also take the planned invoices.
 */
namespace Bralario.Business.Practice.Concrete.Connect
{
    using Abstract.Connect;
    using Data;
    using Data.Abstract;
    using Data.Xero_Net;
    using Data.Xero_Net.Abstract;
    using Data.Xero_Net.Models;
    using Infrastructure;
    using Bralario.Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using L10n;
    using Resources;

    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Retrieve the export data
        /// </summary>
        public XeroExportData GetXeroExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData)
        {
            // Filled step by step; any property whose feature flag is off is never assigned here.
            var xeroData = new XeroExportData();

            // ExportFromDate from these settings is the lower bound for every Xero and database
            // fetch below.
            var syncSet = GetSyncSettings(OrganisationId, ConnectSettingId);

            //To avoid updating user's first name and last name if they contact is already synced
            syncSet.ContactSyncSettings.SynergyIsMaster = true;

            // Set early because the skipped-record lookup further down reads xeroData.ExportDate
            // rather than the settings.
            xeroData.ExportDate = syncSet.ExportFromDate;
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> ExportDate:{xeroData.ExportDate}");

            // Runs before every other _Xero call in this method, so each fetch below happens after
            // the user is initialised.
            _Xero.InitialiseUser(organisationUser);

            // Fetch Invoices
            var xeroInvoices = _Xero.FetchInvoicesFromDate(syncSet.ExportFromDate);
            // The null-conditional Count lets the trace line print even if the fetch returns null.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> _Xero.FetchInvoicesFromDate() -> Count:{xeroInvoices?.Count()}");

            // Fetch Credit Notess
            var xeroCreditNotes = _Xero.FetchCreditNotesFromDate(syncSet.ExportFromDate);
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> _Xero.FetchCreditNotesFromDate() -> Count:{xeroCreditNotes?.Count()}");

            // Fetch Payments
            var xeroPayments = new List<XeroPayment>();
            // Payments are needed for three consumers, so any one of them triggers the fetch.
            // Example: ExportBills and ImportPaidStatus true with both payment flags false still
            // fetches them for the bill paid-status import. Otherwise the helpers get an empty
            // list.
            if (syncSet.PaymentSyncSettings.ImportPayments || syncSet.PaymentSyncSettings.ExportPayments || (syncSet.BillSyncSettings.ExportBills && syncSet.BillSyncSettings.ImportPaidStatus))
            {
                xeroPayments = _Xero.FetchPaymentsFromDate(syncSet.ExportFromDate);
                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> _Xero.FetchPaymentsFromDate() -> Count:{xeroPayments?.Count()}");
            }

            // Fetch Bills/Expenses
            List<XeroInvoice> xeroBills = new List<XeroInvoice>();
            if (syncSet.BillSyncSettings.ExportBills || syncSet.ExpenseSyncSettings.ExportExpenses)
            {
                // One Xero list serves both bills and expenses, because GetBillsForExport and
                // GetExpensesForExport both match against it.
                xeroBills = _Xero.FetchExpenesFromDate(syncSet.ExportFromDate);
                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> _Xero.FetchExpenesFromDate() -> Count:{xeroBills?.Count()}");
            }


            // Fetch Sync Invoices
            List<Bralario.Models.Invoice> invoices = _db.Invoices.GetAllFromDate(OrganisationId, syncSet.ExportFromDate).ToList();
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Invoices.GetAllFromDate() -> Count:{invoices?.Count()}");

            // Order the Invoice Stages as per its sort order
            foreach (var invoice in invoices)
            {
                // Stages are reordered in place by Sort, so every helper that later reads these
                // invoices sees them in order. Empty stage lists are skipped.
                if (invoice.InvoiceStages.Count() > 0)
                {
                    invoice.InvoiceStages = invoice.InvoiceStages.OrderBy(p => p.Sort).ToList();
                }
            }
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Completed ordering each invoice stages by the sort order");

            // Fetch currencies
            var xeroCurrencies = _Xero.FetchAllCurrencies();
            // The currencies are used only by the invoice and credit export helpers.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> _Xero.FetchAllCurrencies() -> Count:{xeroCurrencies?.Count()}");

            // Fetch Sync Bills
            List<Bralario.Models.Bill> bills = new List<Bralario.Models.Bill>();
            // Local bills load only for bill export; GetContactsForExport still receives the empty
            // list when it is off.
            if (syncSet.BillSyncSettings.ExportBills)
            {
                bills = _db.Bills.GetAllFromDate(OrganisationId, syncSet.ExportFromDate).ToList();
                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Bills.GetAllFromDate() -> Count:{bills?.Count()}");
            }

            // Fetch Sync Transactions/Expenses
            List<Bralario.Models.Transaction> transactions = new List<Bralario.Models.Transaction>();
            // Local expense transactions load only when expense export is on; otherwise contacts
            // and expenses see an empty list.
            if (syncSet.ExpenseSyncSettings.ExportExpenses)
            {
                transactions = _db.Transactions.GetExpensesForConnectExport(OrganisationId, syncSet.ExportFromDate).ToList();
                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetExpensesForConnectExport() -> Count:{transactions?.Count()}");
            }

            //Get Org Geo
            var countryCode = _Xero.GetRestProfile(organisationUser).Country;
            // The country from the Xero profile is passed only to the invoice and credit export
            // helpers.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetRestProfile() -> Country:" + countryCode);

            // Fetch Invoice Payments
            var invoicePayments = _db.InvoicePayments.GetAllFromDate(OrganisationId, syncSet.ExportFromDate).ToList();
            // Local invoice payments are loaded unconditionally, but only the payment import and
            // export helpers use them.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> InvoicePayments.GetAllFromDate() -> Count:{invoicePayments?.Count()}");

            // Get StatusLockDate
            DateTime statusLockDate = _Xero.GetLockDate(organisationUser);
            // This lock date is handed to every export helper and to the bill-payment import.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetLockDate():{statusLockDate}");

            // Fetch Skipped Records
            var skippedRecords = GetSkppedRecordsByDate(OrganisationId, ConnectSettingId, xeroData.ExportDate);
            // Skipped records for this connect setting and export date are passed to every helper
            // so that each can leave them out.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetSkppedRecordsByDate():{skippedRecords?.Count()}");


            // Get Payments for Import
            if (syncSet.PaymentSyncSettings.ImportPayments)
            {
                // Matches local invoice payments against the Xero payments fetched earlier.
                xeroData.ImportPayments = GetPaymentsForImport(
                    OrganisationId, syncSet, invoicePayments, xeroPayments, skippedRecords);

                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetPaymentsForImport() -> Count:{xeroData.ImportPayments?.Count()}");


                // Removes duplicate Ids and keeps the first occurrence. Example: two import
                // entries with Id 42 collapse into one.
                xeroData.ImportPayments = xeroData.ImportPayments
                    .GroupBy(x => x.Id)
                    .Select(grp => grp.First()).ToList();

                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Completed grouping payments");
            }

            // Invoice list
            List<Bralario.Models.Invoice> filteredSynergyInvoiceList = new List<Bralario.Models.Invoice>();

            // Credit list
            List<Bralario.Models.Invoice> filteredSynergyCreditList = new List<Bralario.Models.Invoice>();

            foreach (var invoice in invoices)
            {
                // Type "I" is always an invoice, while "R" and "W" are invoices only when
                // TotalExTax is above zero. Every other case becomes a credit. Example: an "R"
                // with TotalExTax -50 or 0 goes to the credit list, and with 120 to the invoice
                // list.
                if (invoice.InvoiceType == "I" ||
                    (invoice.InvoiceType == "R" && invoice.TotalExTax > decimal.Zero) ||
                    (invoice.InvoiceType == "W" && invoice.TotalExTax > decimal.Zero))
                {
                    filteredSynergyInvoiceList.Add(invoice);
                }
                else
                {
                    filteredSynergyCreditList.Add(invoice);
                }
            }

            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Completed creating synergy invoice list -> Count:{filteredSynergyInvoiceList?.Count()}");
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> Completed creating synergy credit list -> Count:{filteredSynergyCreditList?.Count()}");

            // Create the xero contacts


            xeroData.ExportContacts = GetContactsForExport(
                OrganisationId, syncSet, invoices, skippedRecords, transactions, bills);
            // Contacts come from the full invoice list, not the split lists, plus bills and
            // transactions. The result feeds the invoice, credit, bill and expense helpers, so
            // this call must come before them.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetContactsForExport() -> Count:{xeroData.ExportContacts?.Count()}");


            // Create the xero invoices
            xeroData.ExportInvoices = GetInvoicesForExport(
                OrganisationId, syncSet, countryCode, filteredSynergyInvoiceList, xeroInvoices, skippedRecords, statusLockDate, xeroData.ExportContacts, xeroCurrencies);
            // ExportInvoices is now reused by the credit and payment export helpers, so they must
            // run after this point.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetInvoicesForExport() -> Count:{xeroData.ExportInvoices?.Count()}");

            // Create the xero credits
            xeroData.ExportCredits = GetCreditsForExport(
                OrganisationId, syncSet, countryCode, filteredSynergyCreditList, xeroCreditNotes, skippedRecords, xeroInvoices, xeroData.ExportInvoices, statusLockDate, xeroData.ExportContacts, xeroCurrencies);
            // Credits receive both the existing Xero invoices and the invoices about to be
            // exported, so they can match either set.
            TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetCreditsForExport() -> Count:{xeroData.ExportCredits?.Count()}");

            // Get Payments for Export
            if (syncSet.PaymentSyncSettings.ExportPayments)
            {
                // Uses ExportInvoices as well as the Xero invoices, so payments can be matched to
                // invoices created by this same export.
                xeroData.ExportPayments = GetPaymentsForExport(
                    OrganisationId, syncSet, invoicePayments, xeroInvoices, xeroPayments, skippedRecords, xeroData.ExportInvoices, statusLockDate);

                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetPaymentsForExport() -> Count:{xeroData.ExportPayments?.Count()}");
            }


            // Create the xero bills
            if (syncSet.BillSyncSettings.ExportBills)
            {
                // Bills are checked against the shared Xero bill list and the contacts built
                // above.
                xeroData.ExportBills = GetBillsForExport(
                    OrganisationId, bills, xeroBills, syncSet, skippedRecords, ConnectSettingId, statusLockDate, xeroData.ExportContacts);

                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetBillsForExport() -> Count:{xeroData.ExportBills?.Count()}");


                // Get Bill Payments for Import
                if (syncSet.BillSyncSettings.ImportPaidStatus)
                {
                    // Nested inside ExportBills, so ImportPaidStatus has no effect when bill
                    // export is off.
                    xeroData.ImportBillPayments = GetBillPaymentsForImport(OrganisationId, xeroPayments, skippedRecords, statusLockDate, ConnectSettingId);
                    TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetBillPaymentsForImport() -> Count:{xeroData.ImportBillPayments?.Count()}");
                }
            }

            // Create the xero expenses
            if (syncSet.ExpenseSyncSettings.ExportExpenses)
            {
                // Expenses are matched against the same Xero list that bills use.
                xeroData.ExportExpenses = GetExpensesForExport(OrganisationId, transactions, xeroBills, syncSet, skippedRecords, statusLockDate, xeroData.ExportContacts, ConnectSettingId);

                TraceLogger.LogTrace($"xero-{organisationUser.Username} -> GetExpensesForExport() -> Count:{xeroData.ExportExpenses?.Count()}");
            }

            // Properties for disabled features keep whatever default XeroExportData gives them.
            return xeroData;
        }


    }
}
