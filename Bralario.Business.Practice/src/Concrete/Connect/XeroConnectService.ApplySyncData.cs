/*
 * Narrows prepared Xero export data to the user's selection and builds the contact and payment
 * parts of an export against Xero's current records. ApplySyncDataToXeroExportData filters each
 * document list, then rebuilds contacts and new items from the documents that remain.
 * GetContactsForExport gathers one contact per exportable invoice, expense and bill, each passed
 * through MatchXeroContact to set Add or Update. PopulatePaymentValues checks payments against the
 * lock date, the export and Xero's invoices, and sets each payment's Xero account. It records
 * problems through AddError instead of throwing.
 */
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Xero_Net.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Applies the user's selection to export data. A real sync keeps only the records listed
        /// as included, a preview drops only those listed as skipped. The result is a new object,
        /// so the cached export data the caller passes in stays as it was built.
        /// </summary>
        public XeroExportData ApplySyncDataToXeroExportData(ConnectSyncData syncData, XeroExportData oRetVal, OrganisationUser organisationUser)
        {
            // Errors, staff, import contacts and bill payments pass through unfiltered. ToList
            // gives the result its own lists, so adding to or removing from them leaves oRetVal's
            // lists unchanged.
            var result = new XeroExportData
            {
                ExportDate = oRetVal.ExportDate,
                ConnectErrors = oRetVal.ConnectErrors.ToList(),
                ImportStaff = oRetVal.ImportStaff.ToList(),
                ImportContacts = oRetVal.ImportContacts.ToList(),
                ImportBillPayments = oRetVal.ImportBillPayments.ToList()
            };

            // With invoices 1, 2 and 3, a sync with IncludedInvoiceIds [1] keeps only 1. A preview
            // with one skipped invoice whose RecordId is 2 keeps 1 and 3.
            if (!syncData.IsPreview)
            {
                result.ExportInvoices = oRetVal.ExportInvoices.Where(a => syncData.IncludedInvoiceIds.Contains(a.SynergyInvoiceId)).ToList();
                result.ExportCredits = oRetVal.ExportCredits.Where(a => syncData.IncludedCreditNoteIds.Contains(a.SynergyInvoiceId)).ToList();
                result.ExportPayments = oRetVal.ExportPayments.Where(a => syncData.IncludedExportPaymentIds.Contains(a.SynergyPaymentId)).ToList();
                // Import payments are matched by their Id turned into a string, because the
                // included ids for them are strings.
                result.ImportPayments = oRetVal.ImportPayments.Where(a => syncData.IncludedImportPaymentIds.Contains(a.Id.ToString())).ToList();
                result.ExportBills = oRetVal.ExportBills.Where(a => syncData.IncludedBillIds.Contains(a.SynergyBillId)).ToList();
                result.ExportExpenses = oRetVal.ExportExpenses.Where(a => syncData.IncludedExpenseIds.Contains(a.SynergyExpenseId)).ToList();
            }
            else
            {
                result.ExportInvoices = oRetVal.ExportInvoices.Where(a => !syncData.SkippedInvoices.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                result.ExportCredits = oRetVal.ExportCredits.Where(a => !syncData.SkippedCreditNotes.Select(x => x.RecordId).Contains(a.SynergyInvoiceId)).ToList();
                result.ExportPayments = oRetVal.ExportPayments.Where(a => !syncData.SkippedExportPayments.Select(x => x.RecordId).Contains(a.SynergyPaymentId)).ToList();
                // Skipped import payments are matched on RecordExternalId, not RecordId.
                result.ImportPayments = oRetVal.ImportPayments.Where(a => !syncData.SkippedImportPayments.Select(x => x.RecordExternalId).Contains(a.Id.ToString())).ToList();
                result.ExportBills = oRetVal.ExportBills.Where(a => !syncData.SkippedBills.Select(x => x.RecordId).Contains(a.SynergyBillId)).ToList();
                result.ExportExpenses = oRetVal.ExportExpenses.Where(a => !syncData.SkippedExpenses.Select(x => x.RecordId).Contains(a.SynergyExpenseId)).ToList();
            }

            // A contact stays when a document it was gathered for stays, and each contact is sent
            // once.
            var invoiceIds = result.ExportInvoices.Select(i => i.SynergyInvoiceId).Concat(result.ExportCredits.Select(c => c.SynergyInvoiceId)).ToList();
            var billIds = result.ExportBills.Select(b => b.SynergyBillId).ToList();
            var expenseIds = result.ExportExpenses.Select(e => e.SynergyExpenseId).ToList();
            // A row stays if any of its three ids matches a remaining document. GroupBy with First
            // then keeps the first row per SynergyContactId in source order. For example, rows for
            // contact 5 from invoice 7 and bill 9 yield just the bill row when only bill 9
            // remains.
            result.ExportContacts = oRetVal.ExportContacts
                .Where(a => invoiceIds.Contains(a.SynergyInvoiceId) || billIds.Contains(a.SynergyBillId) || expenseIds.Contains(a.SynergyExpenseId))
                .GroupBy(a => a.SynergyContactId)
                .Select(grp => grp.First()).ToList();

            // Items that Xero does not hold yet, one per code, from every line that stays.
            var lines = result.ExportInvoices.SelectMany(i => i.LineItems)
                .Concat(result.ExportCredits.SelectMany(c => c.LineItems))
                .Concat(result.ExportBills.SelectMany(b => b.LineItems))
                .Concat(result.ExportExpenses.SelectMany(e => e.LineItems));
            // Only lines with NewItem set add an item. When several items share a Code, the first
            // one met wins, in the order invoices, credits, bills, expenses.
            result.ExportItems = lines.Where(l => l.NewItem != null).Select(l => l.NewItem)
                .GroupBy(item => item.Code)
                .Select(grp => grp.First()).ToList();

            return result;
        }

        /// <summary>
        /// One contact for each invoice and credit note to export, each staff member with an
        /// expense and each bill's supplier, skipped records left out. A contact already in Xero
        /// (same contact number, else same name) becomes "Update" under its Xero id and name,
        /// any other "Add".
        /// </summary>
        private List<XeroContact> GetContactsForExport(long OrganisationId, SyncSettings XeroSyncSettings, List<Invoice> SynergyInvoices, List<ConnectSkippedRecord> skippedRecords, List<Transaction> synergyExpenses, List<Bill> synergyBills)
        {
            var xeroContacts = new List<XeroContact>();
            // Xero's contact list is fetched once and reused for every match below.
            var existingContacts = _Xero.FetchAllContacts();

            // Skips of both Invoice and CreditNote type are tested against invoice ids here.
            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Invoice || s.RecordDataType == RecordDataType.CreditNote).Select(s => s.RecordId).ToList();
            // Invoices with no stages are left out as well as skipped ones.
            foreach (var invoice in SynergyInvoices.Where(i => !skippedIds.Contains(i.Id) && i.InvoiceStages.Count > 0))
            {
                xeroContacts.Add(MatchXeroContact(SynergyContactToXeroContact(invoice.Contact, invoice.Id), existingContacts));
            }

            // skippedIds is rebuilt for each record type, so expense ids are never tested against
            // invoice skips. Expenses with no staff are dropped.
            skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Expense).Select(s => s.RecordId).ToList();
            foreach (var expense in synergyExpenses.Where(e => !skippedIds.Contains(e.Id) && e.Staff != null))
            {
                xeroContacts.Add(MatchXeroContact(SynergyStaffToXeroContact(expense.Staff, expense.Id), existingContacts));
            }

            skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Bill).Select(s => s.RecordId).ToList();
            // A bill whose Contact is null yields no contact.
            foreach (var bill in synergyBills.Where(b => !skippedIds.Contains(b.Id) && b.Contact != null))
            {
                xeroContacts.Add(MatchXeroContact(SynergyBillContactToXeroContact(bill.Contact, bill.Id), existingContacts));
            }

            // The list is not de-duplicated, so a contact appears once for each document it was
            // gathered for.
            return xeroContacts;
        }

        /// <summary>
        /// Looks for a Xero contact by contact number and, only when that finds nothing, by name. A
        /// blank contact number never matches, so such contacts are matched by name alone. The
        /// object passed in is changed and returned.
        /// </summary>
        private XeroContact MatchXeroContact(XeroContact exportContact, List<XeroContact> existingContacts)
        {
            // Both comparisons use string ==, which is exact and case-sensitive, so "North Ltd"
            // does not match "north ltd".
            var found = existingContacts.FirstOrDefault(c => !string.IsNullOrWhiteSpace(exportContact.ContactNumber) && c.ContactNumber == exportContact.ContactNumber)
                ?? existingContacts.FirstOrDefault(c => c.Name == exportContact.Name);

            exportContact.Action = "Add";
            if (found != null)
            {
                // On a match, the Xero id and name replace the local ones, so the update carries
                // Xero's name.
                exportContact.Id = found.Id;
                exportContact.Name = found.Name;
                exportContact.Action = "Update";
            }
            return exportContact;
        }

        /// <summary>
        /// Checks each payment to export and fills in its Xero account. Problems go onto the
        /// payment's errors (each text once) instead of stopping the run: a date on or before the
        /// lock date, an invoice that is skipped or in neither this export nor Xero, an amount
        /// above what Xero still has owing, and a payment type with no account mapped.
        /// </summary>
        private List<XeroPayment> PopulatePaymentValues(long OrganisationId, SyncSettings XeroSyncSettings, List<XeroPayment> payments, List<XeroInvoice> ExistingInvoicesAtXero, List<ConnectSkippedRecord> skippedRecords, List<XeroInvoice> invoicesToExport, DateTime xeroLockDate)
        {
            // Payment accounts are fetched from Xero once for the whole run.
            var accounts = _Xero.FetchPaymentAccounts();
            // Only skips of Invoice type are gathered here.
            var skippedInvoiceIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Invoice).Select(s => s.RecordId).ToList();

            foreach (var payment in payments)
            {
                // Only calendar days are compared, so a payment at any time on the lock day itself
                // gets the error.
                if (payment.Date.Date <= xeroLockDate.Date)
                {
                    AddError(payment.Errors, "Payment date " + payment.Date.ToShortDateString() + " cannot be earlier than the Xero lock date of " + xeroLockDate.ToShortDateString() + ".");
                }

                // Only a payment whose invoice is not in this export is checked further. An
                // invoice exported in the same run gets no amount check.
                if (invoicesToExport.Where(i => i.SynergyInvoiceId == payment.SynergyInvoiceId).FirstOrDefault() == null)
                {
                    if (skippedInvoiceIds.Contains(payment.SynergyInvoiceId))
                    {
                        AddError(payment.Errors, "Payment cannot be processed because Synergy invoice #" + payment.Invoice.Number + " is skipped.");
                    }
                    else
                    {
                        // Xero invoices are matched by invoice number, and the first match is
                        // used.
                        XeroInvoice invoiceFound = ExistingInvoicesAtXero.Where(x => x.Number == payment.Invoice.Number).FirstOrDefault();
                        if (invoiceFound == null)
                        {
                            AddError(payment.Errors, "Payment cannot be processed because invoice #" + payment.Invoice.Number + " not found in Xero.");
                        }
                        else if (invoiceFound.AmountDue < payment.Amount)
                        {
                            // A payment of 100 against 80 owing adds this error, while 100 against
                            // 100 passes. If either amount is null, the lifted comparison is
                            // false, so no error is added. The "C" format uses the current
                            // culture's currency.
                            AddError(payment.Errors, "Synergy Payment amount of " + payment.Amount.GetValueOrDefault().ToString("C") + " is greater than the Xero invoice owing amount of " + invoiceFound.AmountDue.GetValueOrDefault().ToString("C") + ".");
                        }
                    }
                }

                // With one-account mapping, every payment uses the configured account. Otherwise
                // the payment type id, as a string, is looked up in AccountMapping, and its
                // account id is compared as a string with Xero's account ids.
                XeroAccount account = null;
                if (XeroSyncSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount)
                {
                    account = accounts.Where(a => a.Id == XeroSyncSettings.PaymentSyncSettings.XeroPaymentAccountId).FirstOrDefault();
                }
                else if (XeroSyncSettings.PaymentSyncSettings.AccountMapping.ContainsKey(payment.SynergyPaymentTypeId.ToString()))
                {
                    string accountId = XeroSyncSettings.PaymentSyncSettings.AccountMapping[payment.SynergyPaymentTypeId.ToString()];
                    account = accounts.Where(a => a.Id.ToString() == accountId).FirstOrDefault();
                }

                // The account is set even when null. A null account, whether unmapped or mapped to
                // an id Xero no longer lists, adds the mapping error.
                payment.Account = account;
                if (account == null)
                {
                    AddError(payment.Errors, "Account code not mapped for payment type '" + payment.SynergyPaymentTypeName + "'.");
                }
            }

            // The same list instance comes back, with its payments changed in place.
            return payments;
        }

        /// <summary>
        /// Keeps error texts unique by exact, case-sensitive message, so repeated checks on one
        /// payment add nothing new.
        /// </summary>
        private static void AddError(List<XeroValidationError> errors, string message)
        {
            if (!errors.Exists(e => e.Message == message))
            {
                errors.Add(new XeroValidationError { Message = message });
            }
        }
    }
}
