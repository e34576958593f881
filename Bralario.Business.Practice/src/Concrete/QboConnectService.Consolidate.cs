/*
 * Prepares records for a two-way sync between Synergy and QuickBooks Online (Qbo). It collapses
 * items that share a name into one record, flags invoices whose contact names are too long, and
 * chooses which Qbo payments to import and which Synergy payments to export. Both payment paths
 * narrow invoices with FilterInvoices when the invoice sync settings turn filtering on. Both drop
 * skipped records by data type code (4 for imports, 3 for exports) and then pass their result to a
 * populate step that adds values or validation errors. Payments are matched across the two systems
 * by amount, date and invoice, and the payment objects passed in are changed in place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure.Utilities;
using Bralario.Business.Practice.Concrete.Connect;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, Abstract.IQboConnectService
    {
        #region "Qbo Specific Consolidate Methods"
        /// <summary>
        /// Returns one item per distinct Name, keeping the same instances. For a duplicated name it
        /// picks a base record, preferring one with a SynergyInvoiceId, then one with a
        /// SynergyBillId, else the first, and fills it from a partner of the other kind. Example:
        /// item A has SynergyInvoiceId 5 and item B has SynergyBillId 9. A becomes the base, and B
        /// supplies SynergyBillId 9 plus any non-blank account ids, so one item carries both links.
        /// </summary>
        private List<QboItem> MergeItems(List<QboItem> qboItems)
        {
            List<QboItem> FilteredItems = new List<QboItem>();
            // Names are compared with ordinary string equality, so names that differ only in case
            // stay separate.
            foreach (var itemName in qboItems.Select(x => x.Name).Distinct().ToList())
            {
                //Found a single match i.e. only one occurance of this item, we'll add it to the export.
                if (qboItems.Where(x => x.Name == itemName).Count() == 1)
                {
                    FilteredItems.Add(qboItems.Where(x => x.Name == itemName).FirstOrDefault());
                }
                //Found duplicates in QBO as well as Synergy. We consolidate the records and choose the first record
                else
                {
                    QboItem qboItem = new QboItem();
                    QboItem itemToMerge = new QboItem();
                    // Sets the preference order for the base: a record linked to a Synergy invoice
                    // first, then one linked to a bill, then the first record with the name.
                    if ((qboItem = qboItems.Where(x => x.Name == itemName && x.SynergyInvoiceId != 0).FirstOrDefault()) == null)
                    {
                        qboItem = qboItems.Where(x => x.Name == itemName && x.SynergyBillId != 0).FirstOrDefault() ?? qboItems.Where(x => x.Name == itemName).FirstOrDefault();
                    };
                    // The partner comes from the opposite kind. When the base has no invoice id,
                    // no item of this name has one, so the lookup below finds nothing and the base
                    // is kept unmerged. If the base holds both ids, it may pick itself, which
                    // leaves its values unchanged.
                    if (qboItem.SynergyInvoiceId != 0)
                        itemToMerge = qboItems.Where(x => x.Name == itemName && x.SynergyBillId != 0).FirstOrDefault();
                    else
                        itemToMerge = qboItems.Where(x => x.Name == itemName && x.SynergyInvoiceId != 0).FirstOrDefault();
                    if (itemToMerge != null)
                    {
                        // A non-blank value from the partner overrides the base, and a blank one
                        // leaves the base value in place.
                        qboItem.ExpenseAccountId = !string.IsNullOrWhiteSpace(itemToMerge.ExpenseAccountId) ? itemToMerge.ExpenseAccountId : qboItem.ExpenseAccountId;
                        qboItem.IncomeAccountId = !string.IsNullOrWhiteSpace(itemToMerge.IncomeAccountId) ? itemToMerge.IncomeAccountId : qboItem.IncomeAccountId;

                        // Nonzero Synergy ids from the partner win, so the merged item ends up
                        // linked to both the bill and the invoice when each exists.
                        qboItem.SynergyBillId = itemToMerge.SynergyBillId != 0 ? itemToMerge.SynergyBillId : qboItem.SynergyBillId;
                        qboItem.SynergyInvoiceId = itemToMerge.SynergyInvoiceId != 0 ? itemToMerge.SynergyInvoiceId : qboItem.SynergyInvoiceId;
                    }

                    // Only the base is returned for this name; the other duplicates are dropped
                    // from the result.
                    FilteredItems.Add(qboItem);
                }
            }
            return FilteredItems;
        }

        /// <summary>
        /// Adds an error to each invoice and to its contact when the contact DisplayName is longer
        /// than 100 characters. Companies and persons use the same limit, and only the invoice
        /// message differs. Contact and DisplayName must be non-null. A contact object shared by
        /// several invoices collects the message once per invoice.
        /// </summary>
        private List<QboInvoice> CheckContactNameLengths(List<QboInvoice> InvoicesForExport)
        {
            InvoicesForExport.ForEach(item => {

                if (item.Contact.IsCompany)
                {
                    if (item.Contact.DisplayName.Length > 100)
                    {
                        item.ValidationErrors.Add($"Contact name exceeds max allowed for Company : 100 chars");
                        item.Contact.ValidationErrors.Add($"Contact name exceeds max allowed for Company : 100 chars");
                    }
                }
                else
                {
                    if (item.Contact.DisplayName.Length > 100)
                    {
                        item.ValidationErrors.Add($"Contact name exceeds max allowed for person : First Name 25 chars, Last Name 25 chars");
                        item.Contact.ValidationErrors.Add($"Contact name exceeds max allowed for Company : 100 chars");
                    }
                }
            });
            return InvoicesForExport;
        }

        /// <summary>
        /// Picks the Qbo payments to bring into Synergy. It loads the Synergy invoices named by
        /// those payments and filters them if configured. Each payment is converted to base
        /// currency when needed, and any payment that already matches a Synergy payment is skipped.
        /// Each remaining payment gets its invoice link, customer and any payment-type error.
        /// Payments with validation errors are still returned so they can be shown.
        /// </summary>
        private List<QboPayment> GetPaymentsForImport(
            long OrganisationId,
            SyncSettings QboSyncSettings,
            List<InvoicePayment> ExistingPaymentsAtSynergy,
            List<QboPayment> ExistingPaymentAtQbo,
            List<ConnectSkippedRecord> skippedRecords )
        {
            List<QboPayment> paymentsForImport = new List<QboPayment>();
            // Loads the organisation's payment types, used later to check that the mapped type
            // exists.
            List<PaymentType> types = _PaymentType.All(OrganisationId).ToList();

            // Payments without an invoice number cannot be matched to a Synergy invoice, so their
            // numbers are left out of the lookup.
            var qboInvoiceNumbers = new List<string>();
            foreach (var payment in ExistingPaymentAtQbo)
            {
                if (!string.IsNullOrWhiteSpace(payment.InvoiceNumber))
                    qboInvoiceNumbers.Add(payment.InvoiceNumber);
            }
            var synergyInvoices = _db.Invoices.GetInvoicesByInvoiceNumbers(OrganisationId, qboInvoiceNumbers).ToList();
            if (QboSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                synergyInvoices = FilterInvoices(OrganisationId, QboSyncSettings.InvoiceSyncSettings.FilteringOptions, synergyInvoices);
            }
            var listOfFilteredSynergyInvoiceNumbers = synergyInvoices.Select(si => si.InvoiceNumber).ToList();

            // Only payments whose invoice survived loading and filtering go on.
            foreach (var payment in ExistingPaymentAtQbo.Where(exp => listOfFilteredSynergyInvoiceNumbers.Contains(exp.InvoiceNumber)
                                                                    ).ToList()) {
                // If several Synergy invoices share a number, the first one is used.
                var correspondingInvoice = synergyInvoices.Where(x => x.InvoiceNumber == payment.InvoiceNumber).FirstOrDefault();
                if (correspondingInvoice != null)
                {
                    decimal amountIncTax = decimal.Zero;
                    bool isForeignCurrency = IsForeignCurrency(OrganisationId, correspondingInvoice.CurrencyId, correspondingInvoice.ProjectId);
                    if (correspondingInvoice != null && isForeignCurrency)
                    {
                        // TotalAmt is replaced by the base-currency amount, and the Qbo figure is
                        // kept in OriginalQboAmount. The duplicate check, the skip check and the
                        // owing-amount check all therefore compare base amounts.
                        amountIncTax = ForeignCurrencyConverter.ForeignToBase(payment.TotalAmt, correspondingInvoice.ExchangeRate);
                        payment.OriginalQboAmount = payment.TotalAmt;
                        payment.TotalAmt = amountIncTax;
                        payment.IsForeignCurrency = isForeignCurrency;
                        payment.ForeignCurrencySymbol = correspondingInvoice.Currency.Symbol;
                        payment.ForeignCurrencyCode = correspondingInvoice.Currency.Code;
                    }
                    else
                    {
                        amountIncTax = payment.TotalAmt;
                    }
                    // A Synergy payment with the same amount, the same date and the same invoice
                    // number means this payment is already imported. The DateTime comparison is
                    // exact, so a differing time component counts as no match.
                    if (ExistingPaymentsAtSynergy.Where(y => y.AmountIncTax == amountIncTax && y.Date == payment.TxnDate && y.Invoice.InvoiceNumber == payment.InvoiceNumber).FirstOrDefault() == null)
                    {
                        var synergyPaymentType = string.Empty;
                        if (payment.PaymentMethod.QboId == null)
                        {
                            // This replaces any existing ValidationErrors list rather than
                            // appending to it.
                            payment.ValidationErrors = new List<QboValidationError>() {
                                "Unable to import payment until a payment type has been selected in QuickBooks."
                            };
                        }
                        else
                        {
                            // The mapping's values are Qbo method ids and its keys are Synergy
                            // type ids, so this is a reverse lookup. When nothing matches, the
                            // default pair has a null key and synergyPaymentType stays empty. The
                            // check below then fails and reports the method as unmapped.
                            var splitType = QboSyncSettings.PaymentSyncSettings.PaymentTypeMapping.Where(map => map.Value == payment.PaymentMethod.QboId)
                                                                                            .FirstOrDefault();
                            if (splitType.Key != null)
                            {
                                synergyPaymentType = splitType.Key;
                            }

                            // Type ids are compared as strings against the mapping key.
                            var isValidPaymentType = types.Find(a => a.Id.ToString() == synergyPaymentType);
                            if (isValidPaymentType == null)
                            {
                                payment.ValidationErrors = new List<QboValidationError>() {
                                    "QuickBooks payment method '" + payment.PaymentMethod.Name + "' is not mapped to a Synergy payment type."
                                };
                            }

                        }
                        payment.SynergyInvoiceId = correspondingInvoice.Id;
                        payment.InvoiceNumber = correspondingInvoice.InvoiceNumber;
                        // The customer is rebuilt from the Synergy contact, and CompanyName stays
                        // empty for a person.
                        payment.QboCustomer = new QboContact {
                            IsCompany = correspondingInvoice.Contact.IsCompany,
                            FirstName = correspondingInvoice.Contact.FirstName,
                            LastName = correspondingInvoice.Contact.LastName,
                            CompanyName = correspondingInvoice.Contact.IsCompany ? correspondingInvoice.Contact.Name : ""
                        };
                        // A payment is left out if it was skipped on import (data type 4, matched
                        // on its Qbo id as a string) or if its amount is zero.
                        if (skippedRecords.Where(s => s.RecordExternalId == payment.QboId.ToString() && s.RecordDataType == 4).FirstOrDefault() == null
                            && payment.TotalAmt != decimal.Zero) {
                            paymentsForImport.Add(payment);
                        }
                    }
                }
            }
            if (paymentsForImport.Count > 0)
            {
                paymentsForImport = PopulateImportPaymentValues(paymentsForImport, synergyInvoices);
            }
            return paymentsForImport;
        }

        /// <summary>
        /// Adds an error to each payment that exceeds its invoice's OwingIncTax. For example, 100
        /// against 80 owing is flagged, and the amounts are formatted as currency in the current
        /// culture. ValidationErrors must be non-null here. The Exists check stops a repeat run
        /// from adding the same message twice.
        /// </summary>
        private List<QboPayment> PopulateImportPaymentValues(List<QboPayment> importPayments, List<Invoice> synergyInvoices)
        {
            foreach (var payment in importPayments)
            {
                var linkedInvoice = synergyInvoices.Where(i => i.Id == payment.SynergyInvoiceId).FirstOrDefault();
                if (linkedInvoice != null && linkedInvoice.OwingIncTax < payment.TotalAmt)
                {
                    var sValidationMessage = $"QuickBooks Online payment amount of {payment.TotalAmt.ToString("C")} is greater than the than Synergy invoice owing amount of {linkedInvoice.OwingIncTax.ToString("C")}." ;
                    if (! payment.ValidationErrors.Exists(b => b == sValidationMessage))
                    {
                        payment.ValidationErrors.Add(sValidationMessage);
                    }
                }
            }
            return importPayments;
        }

        /// <summary>
        /// Picks the Synergy payments to send to Qbo. It drops skipped and filtered-out payments
        /// and finds each payment's Qbo invoice by number and date. A payment is exported unless
        /// enough matching Qbo payments already exist. The list is then finished by
        /// PopulatePaymentValues.
        /// </summary>
        private List<QboPayment> GetPaymentsForExport(
            long OrganisationId,
            SyncSettings QboSyncSettings,
            List<InvoicePayment> synergyInvoicePayments,
            List<QboInvoice> ExistingInvoicesAtQbo,
            List<QboPayment> ExistingPaymentAtQbo,
            List<ConnectSkippedRecord> skippedRecords,
            List<QboInvoice> invoicesToExport,
            DateTime qboLockDate,
            List<QboContact> contactsToExport)
        {
            List<QboPayment> paymentsToExport = new List<QboPayment>();

            // Data type 3 marks skipped export payments, matched on the Synergy payment Id.
            var skippedPaymentIds = skippedRecords.Where(s => s.RecordDataType == 3).Select(s => s.RecordId).ToList();
            synergyInvoicePayments = synergyInvoicePayments.Where(p => !skippedPaymentIds.Contains(p.Id)).ToList();

            if (QboSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                // Invoices are taken from the payments themselves, and a payment is kept when its
                // invoice number survives the filter.
                var synergyInvoices = synergyInvoicePayments.Select(p => p.Invoice).ToList();
                var filteredSynergyInvoices = FilterInvoices(OrganisationId, QboSyncSettings.InvoiceSyncSettings.FilteringOptions, synergyInvoices);
                var filteredInvoiceNumbers = filteredSynergyInvoices.Select(i => i.InvoiceNumber).Distinct().ToList();
                synergyInvoicePayments = synergyInvoicePayments.Where(p => filteredInvoiceNumbers.Contains(p.Invoice.InvoiceNumber)).ToList();
            }

            // Fetch the QBO invoices of payments whose invoices are dated earlier than the Sync From Date,
            // as those invoices will not be exported with this batch

            var minSynInvDate = synergyInvoicePayments.Count > 0 ? (DateTime?)synergyInvoicePayments.Min(p => p.Invoice.Date) : null;
            var maxSynInvDate = synergyInvoicePayments.Count > 0 ? (DateTime?)synergyInvoicePayments.Max(p => p.Invoice.Date) : null;
            var syncedQboInvoices = ExistingInvoicesAtQbo;
            // When the earliest invoice predates ExportFromDate, the Qbo invoices for the whole
            // span from the earliest to the latest invoice date are fetched. That fetched list
            // replaces ExistingInvoicesAtQbo for the matching below and for PopulatePaymentValues.
            if (minSynInvDate.HasValue && minSynInvDate.Value.Date < QboSyncSettings.ExportFromDate.Date)
            {
                syncedQboInvoices = _Qbo.FetchInvoicesFromDateRange(minSynInvDate.Value, maxSynInvDate.Value);
            }


            foreach (var payment in synergyInvoicePayments)
            {
                // Both the number and the exact invoice date must match the Qbo DocNumber and
                // TxnDate.
                var correspondingInvoice = syncedQboInvoices.Where(x => (x.DocNumber == payment.Invoice.InvoiceNumber && x.TxnDate == payment.Invoice.Date)).FirstOrDefault();
                if (correspondingInvoice != null)
                {
                    #region "Payment Export Filter logic"

                    //We are unable to distinguish between multiple payments with same amount, on same day towards the same invoice
                    //To solve this problem, if a payment already exists in Qbo Online, we check whether there are more
                    //such payments at Synergy than at Qbo plus those already queued for export.
                    //If so, it means that there are multiple payments that we are trying to export, but have not exported.
                    //We need to export them.

                    var correspondingPayment = ExistingPaymentAtQbo.Where(y => y.TotalAmt == payment.AmountIncTax &&
                                                                                y.TxnDate == payment.Date &&
                                                                                y.LineItems.Exists(z => z.LinkedInvoiceIds.Contains(correspondingInvoice.QboId))
                                                                    ).FirstOrDefault();



                    if (correspondingPayment == null) // We havent found a corresponding payment
                    {
                        paymentsToExport.Add(SynergyInvoicePaymentToQboPayment(payment, correspondingInvoice.QboId));
                      
                    }
                    else
                    {
                        // Example: Synergy has three payments of 50 on the same day for the same
                        // invoice, and Qbo has one. For the first payment, synCount 3 is greater
                        // than 1 + 0, so it is added. For the second, 3 is greater than 1 + 1, so
                        // it is added. For the third, 3 is not greater than 1 + 2, so it is not.
                        // Two payments are exported and both sides end with three.
                        var synCount = synergyInvoicePayments.Where(a => a.AmountIncTax == correspondingPayment.TotalAmt &&
                                                                                                a.Date == correspondingPayment.TxnDate &&
                                                                                                a.Invoice.InvoiceNumber == correspondingPayment.InvoiceNumber
                                                                                               ).Count();
                        var qboCount = ExistingPaymentAtQbo.Where(a => a.TotalAmt == payment.AmountIncTax &&
                                                                                      a.TxnDate == payment.Date &&
                                                                                      a.LineItems.Exists(z => z.LinkedInvoiceIds.Contains(correspondingInvoice.QboId))
                                                                    ).Count();
                        // Counts payments already queued in this run, so duplicates are not queued
                        // more than the shortfall.
                        var qpCount = paymentsToExport.Where(a => a.TotalAmt == payment.AmountIncTax &&
                                                                                      a.TxnDate == payment.Date &&
                                                                                      a.InvoiceNumber == payment.Invoice.InvoiceNumber
                                                                    ).Count();
                        if (synCount > (qboCount + qpCount)) // This means there are more Synergy payments than Qbo payments
                        {
                            paymentsToExport.Add(SynergyInvoicePaymentToQboPayment(payment, correspondingInvoice.QboId));
                        }

                    }
                    #endregion
                }
                else
                {
                    // Without a matching Qbo invoice, the payment is still queued, with an empty
                    // Qbo invoice id.
                    paymentsToExport.Add(SynergyInvoicePaymentToQboPayment(payment, ""));
                }
            }
            if (paymentsToExport.Count > 0)
            {
                // The final values are filled in with the invoices, contacts and lock date for
                // this batch.
                paymentsToExport = PopulatePaymentValues(OrganisationId, QboSyncSettings, paymentsToExport, syncedQboInvoices, skippedRecords, invoicesToExport, qboLockDate, contactsToExport);
            }

            return paymentsToExport;
        }
        #endregion

    }
}
