/*
 * Narrows a MYOB export bundle to the records a sync should carry, and builds the list of MYOB
 * payments to bring into Synergy. ApplySyncDataToMyobExportData filters invoices, credits,
 * payments and imported payments by the user's choices, then rebuilds contacts, suppliers and jobs
 * from what survives. GetPaymentsForImport matches MYOB payments to Synergy invoices and existing
 * Synergy payments, then edits the unmatched ones in place before they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.MyobArl;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Models;
using Bralario.Models.Connect;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService 
    {
        /// <summary>
        /// Changes the lists on oRetVal and returns the same object. A real sync keeps only ids the
        /// user included; a preview keeps everything except the skipped records, so a preview shows
        /// what a sync would send.
        /// </summary>
        public MyobExportData ApplySyncDataToMyobExportData(ConnectSyncData syncData, MyobExportData oRetVal)
        {
            if (!syncData.IsPreview)
            {
                //For each what records are marked to be synced and remove others
                oRetVal.ExportInvoices = oRetVal.ExportInvoices.Where(a => syncData.IncludedInvoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                // Credit ids here come from ExportCredits as it stands before credits are filtered
                // further down.
                var invoiceIds = oRetVal.ExportInvoices.Select(i => i.SynergyInvoiceId).ToList();
                invoiceIds.AddRange(oRetVal.ExportCredits.Select(i => i.SynergyInvoiceId).ToList());
                // A contact stays only while an invoice or credit with its SynergyInvoiceId is
                // still in the bundle.
                oRetVal.ExportContacts = oRetVal.ExportContacts.Where(a => invoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                oRetVal.ExportPayments = oRetVal.ExportPayments.Where(a => syncData.IncludedExportPaymentIds.Contains(a.SynergyPaymentID)).ToList();
                // UniqueID is compared as a string because the included and skipped id lists store
                // text.
                oRetVal.ImportPayments = oRetVal.ImportPayments.Where(a => syncData.IncludedImportPaymentIds.Contains(a.UniqueID.ToString())).ToList();
                oRetVal.ExportCredits = oRetVal.ExportCredits.Where(a => syncData.IncludedCreditNoteIds.Contains(a.SynergyInvoiceId)).ToList();
                // Bills and expenses are not filtered. A supplier stays if it is linked to any
                // bill id or any expense id.
                var billIds = oRetVal.ExportBills.Select(b => b.SynergyBillId).ToList();
                var expenseIds = oRetVal.ExportExpenses.Select(b => b.SynergyExpenseId).ToList();
                oRetVal.ExportSuppliers = oRetVal.ExportSuppliers.Where(a => billIds.Contains(a.SynergyBillId) || expenseIds.Contains(a.SynergyExpenseId)).ToList();
            }
            else
            {
                //For each what records should be skipped from sync and remove only them
                oRetVal.ExportInvoices = oRetVal.ExportInvoices.Where(a => !syncData.SkippedInvoices.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                var invoiceIds = oRetVal.ExportInvoices.Select(i => i.SynergyInvoiceId).ToList();
                invoiceIds.AddRange(oRetVal.ExportCredits.Select(i => i.SynergyInvoiceId).ToList());
                oRetVal.ExportContacts = oRetVal.ExportContacts.Where(a => invoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                oRetVal.ExportPayments = oRetVal.ExportPayments.Where(a => !syncData.SkippedExportPayments.Select(x => x.RecordId).Contains(a.SynergyPaymentID)).ToList();
                oRetVal.ImportPayments = oRetVal.ImportPayments.Where(a => !syncData.SkippedImportPayments.Select(x => x.RecordExternalId).Contains(a.UniqueID.ToString())).ToList();
                oRetVal.ExportCredits = oRetVal.ExportCredits.Where(a => !syncData.SkippedCreditNotes.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                var billIds = oRetVal.ExportBills.Select(b => b.SynergyBillId).ToList();
                var expenseIds = oRetVal.ExportExpenses.Select(b => b.SynergyExpenseId).ToList();
                oRetVal.ExportSuppliers = oRetVal.ExportSuppliers.Where(a => billIds.Contains(a.SynergyBillId) || expenseIds.Contains(a.SynergyExpenseId)).ToList();
            }
            
            // Collects each Job attached to a line whose JobID is Guid.Empty, from all four
            // document types. The lists are appended in order, so the grouping below keeps the
            // invoice's copy when the same number also appears on a bill.
            oRetVal.ExportJobs = oRetVal.ExportInvoices.SelectMany(a => a.Lines.Where(b => b.Job != null && b.JobID == Guid.Empty).Select(b => b.Job)).Distinct().ToList();
            oRetVal.ExportJobs.AddRange(oRetVal.ExportCredits.SelectMany(a => a.Lines.Where(b => b.Job != null && b.JobID == Guid.Empty).Select(b => b.Job)).Distinct().ToList());
            //Add jobs for bill and expense lines
            oRetVal.ExportJobs.AddRange(oRetVal.ExportBills.SelectMany(a => a.Lines.Where(b => b.Job != null && b.JobID == Guid.Empty).Select(b => b.Job)).Distinct().ToList());
            oRetVal.ExportJobs.AddRange(oRetVal.ExportExpenses.SelectMany(a => a.Lines.Where(b => b.Job != null && b.JobID == Guid.Empty).Select(b => b.Job)).Distinct().ToList());

            // Distinct above works only within one source, so this keeps the first job for each
            // Number across all sources.
            oRetVal.ExportJobs = oRetVal.ExportJobs.GroupBy(test => test.Number).Select(grp => grp.First()).ToList();
            // Two invoices for the same contact give two contact entries; grouping by
            // SynergyContactId keeps only the first.
            oRetVal.ExportContacts = oRetVal.ExportContacts.GroupBy(test => test.SynergyContactId).Select(grp => grp.First()).ToList();
            oRetVal.ExportSuppliers = oRetVal.ExportSuppliers.GroupBy(test => test.SynergyContactId).Select(grp => grp.First()).ToList();

            return oRetVal;
        }

        /// <summary>
        /// Passes fromDate straight to the MYOB client and returns its list unchanged.
        /// </summary>
        public List<MyobPayment> GetPaymentsFromDate(DateTime fromDate)
        {
            return _myob.FetchPaymentsFromDate(fromDate);
        }

        /// <summary>
        /// Returns MYOB payments that need to be created in Synergy. The MyobPayment objects are
        /// changed in place, so the caller's ExistingPaymentAtMyob entries change as well.
        /// </summary>
        private List<MyobPayment> GetPaymentsForImport(long OrganisationId, SyncSettings MyobSyncSettings, List<InvoicePayment> ExistingPaymentsAtSynergy, List<MyobPayment> ExistingPaymentAtMyob, List<ConnectSkippedRecord> skippedRecords)
        {
            var oRetVal = new List<MyobPayment>();
            
            var paymentTypes = _PaymentType.All(OrganisationId).ToList();
            var invoiceNumbers = new List<string>();
            // Blank invoice numbers are left out, so a payment without one can never match an
            // invoice below.
            foreach (var pmt in ExistingPaymentAtMyob)
            {
                if (!string.IsNullOrWhiteSpace(pmt.InvoiceNumber))
                    invoiceNumbers.Add(pmt.InvoiceNumber);
            }

            var invoices = _db.Invoices.GetInvoicesByInvoiceNumbers(OrganisationId, invoiceNumbers).ToList();
            // With filtering on, payments for invoices removed by FilterInvoices are dropped at
            // the next step.
            if (MyobSyncSettings.InvoiceSyncSettings.FilterInvoices)
                invoices = FilterInvoices(OrganisationId, MyobSyncSettings.InvoiceSyncSettings.FilteringOptions, invoices);

            var filteredSynergyInvoiceNumbers = invoices.Select(si => si.InvoiceNumber).ToList();
            var filteredExistingPaymentAtMyob = ExistingPaymentAtMyob.Where(exp => filteredSynergyInvoiceNumbers.Contains(exp.InvoiceNumber)).ToList();

            foreach (var pmt in filteredExistingPaymentAtMyob)
            {
                var invoice = invoices.Where(x => x.InvoiceNumber == pmt.InvoiceNumber).FirstOrDefault();
                if (invoice == null)
                    continue;

                // A payment counts as already in Synergy only when amount, date and invoice number
                // all match exactly. If only one of these differs, the MYOB payment is treated as
                // new.
                var paymentForInvoice = ExistingPaymentsAtSynergy.Where(y => y.AmountIncTax == pmt.Amount && y.Date == pmt.Date && y.Invoice.InvoiceNumber == pmt.InvoiceNumber).FirstOrDefault();
                if (paymentForInvoice == null)
                {
                    // Check Myob payment type == Payment type in synergy
                    PaymentType payType = paymentTypes.Find(a => a.Description == pmt.PaymentMethod);

                    // else use the default payment type
                    if (payType == null)
                    {
                        payType = paymentTypes.Find(payType1 => payType1.IsDefault);
                        // The payment method is rewritten to the default type's description, so
                        // later steps see a type that exists in Synergy.
                        pmt.PaymentMethod = payType.Description;
                    }

                    // For example, receipt "R12" with memo "Deposit" gives "R12; Deposit".
                    pmt.Memo = pmt.RecieptNumber + "; " + pmt.Memo; // Prepend receipt number to the memo
                    pmt.SynergyInvoiceId = invoice.Id;
                    pmt.InvoiceNumber = invoice.InvoiceNumber;
                    // Builds the contact from the Synergy invoice's contact, not from MYOB data. A
                    // contact that is not a company is marked as an individual.
                    pmt.Contact = new MyobContact
                    {
                        IsIndividual = !invoice.Contact.IsCompany,
                        FirstName = invoice.Contact.FirstName,
                        LastName = invoice.Contact.LastName,
                        Name = invoice.Contact.Name
                    };

                    // A payment is dropped if a skipped record holds its UniqueID with the
                    // ImportPayment data type. Only the in-place edits above remain on it.
                    if (skippedRecords.Where(s => s.RecordExternalId == pmt.UniqueID.ToString() && s.RecordDataType == (int)RecordDataType.ImportPayment).FirstOrDefault() == null)
                        oRetVal.Add(pmt);
                }
            }

            // PopulateImportPaymentValues is called only when at least one payment remains. It
            // receives the same invoice list used for matching.
            if (oRetVal.Count > 0)
                oRetVal = PopulateImportPaymentValues(oRetVal, invoices);

            return oRetVal;
        }
    }
}
