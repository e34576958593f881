/*
 * Works out which payments should move between Synergy and Xero during a sync. Import reads Xero
 * receivable payments, matches each to a Synergy invoice by invoice number, converts
 * foreign-currency amounts to base currency and drops those Synergy already holds or that are
 * marked skipped. Bill payments come in only once a Xero bill is fully paid, with all its payments
 * merged into one record. Export turns Synergy invoice payments into Xero payments, keeping enough
 * copies of repeated payments that the two sides hold equal counts. Skip lists and the invoice
 * filter from the sync settings are applied on both paths.
 */
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure.Utilities;
using Bralario.Models;
using Bralario.Models.Connect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Builds a list of connect errors for the export data and returns it to the caller.
        /// </summary>
        private List<ConnectError> ValidationCheck(XeroExportData XeroExportData)
        {
            List<ConnectError> oErrors = new List<ConnectError>();
            // Gathers the distinct account codes of invoice line items that are not
            // description-only.
            var missingAccountsInvoiceAccountCodes = XeroExportData.ExportInvoices.SelectMany(a => a.LineItems).Where(b => b.DescriptionOnly == false).Select(c => c.AccountCode).Distinct().ToList();
            return oErrors;
        }

        /// <summary>
        /// Returns the Xero payments to import into Synergy. Payments passed in are changed in
        /// place (amount, currency fields, Synergy ids), so callers see the converted values.
        /// </summary>
        private List<XeroPayment> GetPaymentsForImport(long OrganisationId, SyncSettings XeroSyncSettings, List<InvoicePayment> ExistingPaymentsAtSynergy, List<XeroPayment> ExistingPaymentAtXero, List<ConnectSkippedRecord> skippedRecords)
        {
            List<XeroPayment> oNewPayments = new List<XeroPayment>();
            List<string> invoiceNumbersForXeroPayments = new List<string>();

            // Only receivable payments with a non-blank invoice number feed the Synergy lookup;
            // payable payments are handled by GetBillPaymentsForImport.
            foreach (XeroPayment xPayment in ExistingPaymentAtXero)
            {
                if (xPayment.Invoice != null && !String.IsNullOrWhiteSpace(xPayment.Invoice.Number) && xPayment.Type == XeroPaymentType.AccountsReceivable)
                {
                    invoiceNumbersForXeroPayments.Add(xPayment.Invoice.Number);
                }
            }

            // One query loads every Synergy invoice named by those numbers, and the later
            // per-payment matching runs against this list in memory.
            List<Invoice> oSynInvoicesForXeroPayments = _db.Invoices.GetInvoicesByInvoiceNumbers(OrganisationId, invoiceNumbersForXeroPayments).ToList();

            if (XeroSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                // When filtering is on, an invoice removed here drops all of its Xero payments in
                // the next step.
                oSynInvoicesForXeroPayments = FilterInvoices(OrganisationId, XeroSyncSettings.InvoiceSyncSettings.FilteringOptions, oSynInvoicesForXeroPayments);
            }

            List<string> filteredSynergyInvoiceNumbers = oSynInvoicesForXeroPayments.Select(si => si.InvoiceNumber).ToList();
            // Matching is by invoice number alone, so this list decides which Xero payments go on
            // to the currency and duplicate checks.
            List<XeroPayment> filteredXeroPayments = ExistingPaymentAtXero.Where(exp => exp.Invoice != null && filteredSynergyInvoiceNumbers.Contains(exp.Invoice.Number)).ToList();

            foreach (XeroPayment xeroPayment in filteredXeroPayments)
            {
                Invoice synInvoice = oSynInvoicesForXeroPayments.Where(x => x.InvoiceNumber == xeroPayment.Invoice.Number).FirstOrDefault();
                decimal amountIncTax = 0;
                bool foreignCurrency = IsForeignCurrency(OrganisationId, synInvoice.CurrencyId, synInvoice.ProjectId);

                //first get matching invoice 
                if(synInvoice != null && foreignCurrency)
                {
                    // Amount in XeroPayment is in foreign currency, need to convert it to base currency             
                    amountIncTax = ForeignCurrencyConverter.ForeignToBase(xeroPayment.Amount.GetValueOrDefault(), synInvoice.ExchangeRate);

                    // The Xero figure is kept in OriginalXeroAmount before Amount is overwritten,
                    // because the duplicate check below and PopulateImportPaymentValues both
                    // compare in base currency.
                    xeroPayment.OriginalXeroAmount = xeroPayment.Amount;
                    xeroPayment.Amount = amountIncTax; // update the amount in base currency                    
                    xeroPayment.IsForeignCurrency = foreignCurrency;
                    xeroPayment.ForeignCurrencySymbol = synInvoice.Currency.Symbol;
                    xeroPayment.ForeignCurrencyCode = synInvoice.Currency.Code;
                }
                else
                {
                    // Base currency or not found
                    amountIncTax = xeroPayment.Amount.GetValueOrDefault();
                }

                // A Xero payment counts as already imported when Synergy has a payment with the
                // same amount, date and invoice number; for example 100.00 on one date for INV-1
                // matches an existing 100.00 on that date for INV-1 and is left out. One such
                // Synergy payment hides every Xero payment sharing those three values.
                if (synInvoice != null && ExistingPaymentsAtSynergy.Where(y => y.AmountIncTax == amountIncTax && y.Date == xeroPayment.Date && y.Invoice.InvoiceNumber == xeroPayment.Invoice.Number).FirstOrDefault() == null)
                {
                    // The Synergy ids are set before the skip check, so a skipped payment still
                    // carries them.
                    xeroPayment.SynergyInvoiceId = synInvoice.Id;
                    xeroPayment.SynergyProjectId = synInvoice.Project.Id;
                    //does it need to skip?
                    if (skippedRecords.Where(s => s.RecordExternalId == xeroPayment.Id.ToString() && s.RecordDataType == RecordDataType.ImportPayment).FirstOrDefault() == null)
                    {
                        oNewPayments.Add(xeroPayment);
                    }
                }
            }

            if (oNewPayments.Count > 0)
            {
                // Adds overpayment messages to the payments; they stay in the returned list with
                // their errors.
                oNewPayments = PopulateImportPaymentValues(oNewPayments, oSynInvoicesForXeroPayments);
            }

            return oNewPayments;
        }

        /// <summary>
        /// Returns one merged payment per Synergy bill that is unpaid in Synergy but fully paid in
        /// Xero.
        /// </summary>
        private List<XeroBillPayment> GetBillPaymentsForImport(long organisationId, List<XeroPayment> xeroPayments, List<ConnectSkippedRecord> skippedRecords, DateTime xeroLockDate, long connectSettingsId)
        {
            List<XeroBillPayment> oNewPayments = new List<XeroBillPayment>();
            List<string> invoiceNumbersForXeroPayments = new List<string>();
            // These ids are Synergy bill ids and are compared with synBill.Id, not with Xero
            // payment ids.
            List<long> skippedBillPaymentIds = skippedRecords.Where(skip => skip.RecordDataType == RecordDataType.BillPayment).Select(skip => skip.RecordId).ToList();
            foreach (XeroPayment xPayment in xeroPayments)
            {                
                if (xPayment.Type == XeroPaymentType.AccountsPayable)
                {
                    // The Xero bill is tied to its Synergy bill through the synchronised-record
                    // table; a Xero bill never synchronised as a Bill is passed over.
                    ConnectSynchronisedRecord synRecord = _db.ConnectSynchronisedRecords.GetByExternalRecordId(organisationId, connectSettingsId, xPayment.Invoice.Id.ToString(), RecordDataType.Bill);
                    if (synRecord != null)
                    {
                        Bill synBill = _db.Bills.GetBillById(organisationId, synRecord.RecordId);

                        //first get matching bill
                        if (synBill != null && !synBill.IsPaid && !skippedBillPaymentIds.Contains(synBill.Id))
                        {
                            // Despite its name, the list holds Xero invoice ids, so a bill with
                            // several payments is fetched from Xero only once.
                            if (!invoiceNumbersForXeroPayments.Contains(xPayment.Invoice.Id.ToString()))
                            {
                                // This can return null when the bill still has an amount due, and
                                // a null result is not added to the list.
                                XeroBillPayment payment = this.GetXeroBillPaymentsByInvoiceId(xPayment.Invoice.Id, synBill.Id, synBill.BillNumber, synBill.Contact.Name);
                                // The id is recorded before the null check, so a bill still owing
                                // money is not fetched again for each of its other payments.
                                invoiceNumbersForXeroPayments.Add(xPayment.Invoice.Id.ToString());

                                if (payment != null)
                                {
                                    oNewPayments.Add(payment);
                                }
                            }
                        }
                    }
                }
            }
            return oNewPayments;
        }

        /// <summary>
        /// Fetches the bill from Xero and folds all its payments into one record holding the total,
        /// latest date and joined references.
        /// </summary>
        public XeroBillPayment GetXeroBillPaymentsByInvoiceId(Guid invoiceId, long billId, string billNumber, string contactName)
        {
            XeroBillPayment payment = null;
            XeroInvoice invoice = _Xero.FetchBillById(invoiceId);

            if (invoice != null)
            {
                // Only a bill whose amount due is exactly zero and that has at least one payment
                // gives a result; any other case returns null.
                if (invoice.AmountDue == 0.00m && invoice.Payments.Any())
                {
                    payment = new XeroBillPayment()
                    {
                        Amount = 0.00m,
                        PaymentDate = invoice.Payments.FirstOrDefault().Date,
                        Reference = string.Empty,
                        SynergyBillId = billId,
                        SynergyBillNumber = billNumber,
                        SynergyContactName = contactName
                    };

                    // For payments of 40.00 dated the 1st with reference "A" and 60.00 dated the
                    // 3rd with no reference, the result is 100.00 dated the 3rd with reference
                    // "A".
                    foreach (XeroPayment xPayment in invoice.Payments)
                    {
                        payment.Amount += xPayment.Amount.GetValueOrDefault();
                        if (xPayment.Date > payment.PaymentDate)
                        {
                            payment.PaymentDate = xPayment.Date;
                        }

                        if (!String.IsNullOrWhiteSpace(xPayment.Reference))
                        {
                            if (String.IsNullOrWhiteSpace(payment.Reference))
                            {
                                payment.Reference = xPayment.Reference;
                            }
                            else
                            {
                                // Each further non-blank reference goes on a new line, keeping
                                // them in payment order.
                                payment.Reference = payment.Reference + Environment.NewLine + xPayment.Reference;
                            }
                        }

                        payment.Payments.Add(xPayment);
                    }
                }
            }

            return payment;
        }

        /// <summary>
        /// Marks each import payment whose amount is more than its Synergy invoice still owes, then
        /// returns the same list.
        /// </summary>
        private List<XeroPayment> PopulateImportPaymentValues(List<XeroPayment> importPayments, List<Invoice> synergyInvoices)
        {
            foreach (XeroPayment payment in importPayments)
            {
                Invoice invoice = synergyInvoices.Where(i => i.Id == payment.SynergyInvoiceId).FirstOrDefault();
                if (invoice != null)
                {
                    //Check to see if the payment amount is greater than the invoice amount
                    if (invoice.OwingIncTax < payment.Amount)
                    {
                        // Amounts are shown with the current culture's currency format; for
                        // example a payment of 100 against 80 owing gives a message quoting both
                        // values.
                        string sValidationMessage = "Xero Payment amount of " + payment.Amount.GetValueOrDefault().ToString("C") + " is greater than the than Synergy invoice owing amount of " + invoice.OwingIncTax.ToString("C") + ".";
                        // The same message is added only once, so running this again on a payment
                        // does not stack errors.
                        if (!payment.Errors.Exists(b => b.Message == sValidationMessage))
                        {
                            payment.Errors.Add(new XeroValidationError() { Message = sValidationMessage });
                        }
                    }
                }
            }
            return importPayments;
        }

        /// <summary>
        /// Returns the Synergy invoice payments that Xero lacks, converted to Xero payments and
        /// completed by PopulatePaymentValues.
        /// </summary>
        private List<XeroPayment> GetPaymentsForExport(long OrganisationId, SyncSettings XeroSyncSettings, List<InvoicePayment> synergyInvoicePayments, List<XeroInvoice> ExistingInvoicesAtXero, List<XeroPayment> ExistingPaymentAtXero, List<ConnectSkippedRecord> skippedRecords, List<XeroInvoice> invoicesToExport, DateTime xeroLockDate)
        {
            List<XeroPayment> oNewPayments = new List<XeroPayment>();
            List<long> skippedPaymentIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Payment).Select(s => s.RecordId).ToList();

            // Skipped payments are removed by Synergy payment id before filtering and matching.
            synergyInvoicePayments = synergyInvoicePayments.Where(p => !skippedPaymentIds.Contains(p.Id)).ToList();

            if (XeroSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                List<Invoice> synergyInvoices = synergyInvoicePayments.Select(p => p.Invoice).ToList();
                // The filter is applied to the payments' invoices, and payments are then kept by
                // invoice number, so a payment survives if any filtered invoice shares its number.
                List<Invoice> filteredInvoices = this.FilterInvoices(OrganisationId, XeroSyncSettings.InvoiceSyncSettings.FilteringOptions, synergyInvoices);
                List<string> filteredInvoiceNumbers = filteredInvoices.Select(i => i.InvoiceNumber).Distinct().ToList();

                synergyInvoicePayments = synergyInvoicePayments.Where(p => filteredInvoiceNumbers.Contains(p.Invoice.InvoiceNumber)).ToList();
            }

            foreach (InvoicePayment payment in synergyInvoicePayments)
            {
                // A Xero payment matches when amount, date and invoice number all agree.
                XeroPayment oCorrespondingPayment = ExistingPaymentAtXero.Where(y => y.Amount == payment.AmountIncTax && y.Date == payment.Date && y.Invoice != null && y.Invoice.Number == payment.Invoice.InvoiceNumber).FirstOrDefault();

                //check if the corresponding payment exists in Xero
                if (oCorrespondingPayment == null)
                {
                    oNewPayments.Add(SynergyInvoicePaymentToXeroPayment(payment));
                }
                else
                {
                    //there is a corresponding payment in Xero
                    // so we check whether Synergy holds more matching payments than Xero and the payments already added
                    int synPyamentsCnt = synergyInvoicePayments.Where(a => a.AmountIncTax == oCorrespondingPayment.Amount && a.Date == oCorrespondingPayment.Date && a.Invoice.InvoiceNumber == oCorrespondingPayment.Invoice.Number).Count();
                    int xeroPyamentsCnt = ExistingPaymentAtXero.Where(a => a.Amount == payment.AmountIncTax && a.Date == payment.Date && a.Invoice != null && a.Invoice.Number == payment.Invoice.InvoiceNumber).Count();
                    int appendedPaymentsCnt = oNewPayments.Where(a => a.Amount == payment.AmountIncTax && a.Date == payment.Date && a.Invoice.Number == payment.Invoice.InvoiceNumber).Count();
                    // For three Synergy payments of 50.00 on one date for INV-7 and one in Xero,
                    // the first pass gives 3 > 1 + 0 and adds one, the second gives 3 > 1 + 1 and
                    // adds another, the third gives 3 > 1 + 2, which is false, so Xero ends with
                    // three.
                    if (synPyamentsCnt > xeroPyamentsCnt + appendedPaymentsCnt)
                    {
                        oNewPayments.Add(SynergyInvoicePaymentToXeroPayment(payment));
                    }
                }
            }

            if (oNewPayments.Count > 0)
            {
                // Extra values are filled in only when something is to be exported; an empty list
                // is returned unchanged.
                oNewPayments = PopulatePaymentValues(OrganisationId, XeroSyncSettings, oNewPayments, ExistingInvoicesAtXero, skippedRecords, invoicesToExport, xeroLockDate);
            }

            return oNewPayments;
        }        
    }
}
