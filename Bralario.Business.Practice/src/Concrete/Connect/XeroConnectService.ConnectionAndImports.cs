/*
 * Part of the Xero connect service: it passes connection, token and profile calls straight to
 * _Xero, and builds a contact report that compares local contacts with Xero contacts. It also
 * turns exported expenses and bills into synchronised-record rows, and imports Xero payments and
 * bill payments one item at a time, so that one failure is marked on that item instead of stopping
 * the batch. UpdateStatusMessage keeps a running progress text and saves it as the processing
 * status. The preview method refreshes a cache entry before sync data is applied to the export
 * data.
 */
namespace Bralario.Business.Practice.Concrete.Connect
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using Infrastructure;
    using Abstract;
    using Abstract.Connect;
    using Data.Abstract;
    using Bralario.Models;
    using Data.Xero_Net.Models;
    using Data.Xero_Net.Abstract;
    using Bralario.Logging;

    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Builds the progress text by adding to previousMessage and returns it; callers pass the
        /// result back in as previousMessage on the next call. When recordCount is zero or
        /// negative, nothing changes and no status is saved. A processingState with no space throws
        /// in replace mode, because Split(' ')[1] has no second element.
        /// </summary>
        private string UpdateStatusMessage(long organisationId, long connectSettingId, string entityName, string processingState, int recordCount, string previousMessage = "", bool replace = false, List<XeroValidationError> errors = null, List<XeroWarning> warnings = null)
        {
            string message = previousMessage;

            if (recordCount > 0)
            {
                if (replace)
                {
                    // Takes the second word of processingState and upper-cases every lowercase
                    // letter that begins a word. For "Bills uploaded" this gives "Uploaded".
                    string word = Regex.Replace(processingState.Split(' ')[1], @"\b[a-z]", m => m.Value.ToUpper());

                    // errors and warnings default to null, so a replace call must pass both lists or
                    // this throws.
                    if (errors.Count == 0 && warnings.Count == 0)
                    {
                        // With no errors or warnings, the last "Uploaded" in the message becomes
                        // the whole processingState, for example "Bills uploaded".
                        message = ReplaceLastOccurrence(message, word, processingState);
                    }
                    else
                    {
                        // With any error or warning, the same word is only marked, becoming
                        // "(Error) Uploaded".
                        message = ReplaceLastOccurrence(message, word, "(Error) " + word);
                    }
                }
                else
                {
                    // Appends one line. For processingState "Exported", recordCount 3 and
                    // entityName "Invoices", it adds "Exported 3 invoices" and a newline.
                    message += string.Format("{0} {1} {2}{3}", processingState, recordCount, entityName.ToLower(), Environment.NewLine);
                }

                // The full accumulated message is saved every time, not just the newest line.
                SetProcessingStatus(organisationId, connectSettingId, true, message);
            }

            return message;
        }

        /// <summary>
        /// Replaces the last occurrence of a Substring with a new string
        /// </summary>
        private string ReplaceLastOccurrence(string source, string find, string replace)
        {
            // When find does not occur, the source comes back unchanged. For source "a-b-a", find
            // "a" and replace "x", the result is "a-b-x".
            var place = source.LastIndexOf(find);

            if (place == -1)
                return source;

            return source.Remove(place, find.Length).Insert(place, replace);
        }

        /// <summary>
        /// Sets the user that later _Xero calls work for. RunContactReport does this itself before
        /// it fetches contacts.
        /// </summary>
        public void SetXeroOrganisationUser(OrganisationUser organisationUser)
        {
            _Xero.InitialiseUser(organisationUser);
        }

        public Data.Xero_Net.Concrete.RestProfile InitialiseNewconnection(string callBackUrl, string baseApiUrl, string publicAppConsumerKey, string publicAppConsumerSecret, bool includePayroll, string username, long organisationId, string xeroReturnUrl)
        {
            return _Xero.InitialiseNewconnection(callBackUrl, baseApiUrl, publicAppConsumerKey, publicAppConsumerSecret, includePayroll, username, organisationId, xeroReturnUrl);
        }

        public void SaveRestProfile(OrganisationUser organisationUser, Data.Xero_Net.Concrete.RestProfile restProfile)
        {
            _Xero.SaveRestProfile(organisationUser, restProfile);
        }

        public Data.Xero_Net.Concrete.RestProfile GetRestProfile(OrganisationUser organisationUser)
        {
            return _Xero.GetRestProfile(organisationUser);
        }

        public string GetRequestTokenAuthorizeUrl(OrganisationUser organisationUser)
        {
            return _Xero.GetRequestTokenAuthorizeUrl(organisationUser);
        }

        public void Disconnect(OrganisationUser organisationUser)
        {
            _Xero.Disconnect(organisationUser);
        }

        /// <summary>
        /// Works in two passes. The first pass matches on the local unique id against the Xero
        /// ContactNumber and reports a name or ABN difference. The second pass takes the contacts
        /// that pass did not match and compares them by name with Xero contacts that have no
        /// ContactNumber, reporting only an ABN difference. The returned data holds only
        /// mismatches, and the report is flagged as run.
        /// </summary>
        public ContactReportData RunContactReport(OrganisationUser organisationUser, long connectSettingsId)
        {
            _Xero.InitialiseUser(organisationUser);

            var externalContacts = _Xero.FetchAllContacts();
            var synergyContacts = _contactsService.All(organisationUser.Id);

            var mismatchedContacts = new List<ContactData>();
            var match = new List<Contact>();

            foreach (Contact synergyContact in synergyContacts)
            {
                // Staff are keyed by StaffId and everyone else by CardId. A blank key skips the
                // first pass, so that contact can still be matched by name below.
                var uniqueId = synergyContact.IsStaff ? synergyContact.StaffId : synergyContact.CardId;
                {
                    if (string.IsNullOrWhiteSpace(uniqueId)) { continue; }
                }

                // Only the first Xero contact with that ContactNumber is used; any later
                // duplicates are ignored.
                var matchOnUniqueId = externalContacts.Where(p => p.ContactNumber == uniqueId).FirstOrDefault();
                if (matchOnUniqueId != null)
                {
                    // Uses exact string equality, so a change in letter case or spacing alone
                    // counts as a mismatch.
                    if (synergyContact.Name != matchOnUniqueId.Name || synergyContact.ABN != matchOnUniqueId.TaxNumber)
                    {
                        var newMismatchedContact = new ContactData();
                        newMismatchedContact.SynergyUniqueId = uniqueId;
                        newMismatchedContact.SynergyContactName = synergyContact.Name;
                        newMismatchedContact.SynergyAbn = synergyContact.ABN;
                        newMismatchedContact.ExternalUniqueId = matchOnUniqueId.ContactNumber;
                        newMismatchedContact.ExternalContactName = matchOnUniqueId.Name;
                        newMismatchedContact.ExternalAbn = matchOnUniqueId.TaxNumber;

                        mismatchedContacts.Add(newMismatchedContact);
                    }

                    // Matched contacts are collected even when they mismatch, which keeps them out
                    // of the name-based pass.
                    match.Add(synergyContact);
                }
            }

            foreach (Contact synergyContact in synergyContacts.Except(match))
            {
                var uniqueId = synergyContact.IsStaff ? synergyContact.StaffId : synergyContact.CardId;
                // Only the first Xero contact with the same name is checked. If that one has a
                // ContactNumber, the contact is not reported, even when another contact with the
                // same name has none.
                var xeroUserNoUniqueFieldPopulated = externalContacts.Where(p => p.Name == synergyContact.Name).FirstOrDefault();
                // Test if Not Null, ContactNumber is Empty, and synergy ContactName matches record.
                if (xeroUserNoUniqueFieldPopulated != null && string.IsNullOrWhiteSpace(xeroUserNoUniqueFieldPopulated.ContactNumber))
                {
                    // Had mismatch on ABN.
                    if (synergyContact.ABN != xeroUserNoUniqueFieldPopulated.TaxNumber)
                    {
                        var newMismatchedContact = new ContactData();
                        newMismatchedContact.SynergyUniqueId = uniqueId;
                        newMismatchedContact.SynergyContactName = synergyContact.Name;
                        newMismatchedContact.SynergyAbn = synergyContact.ABN;
                        // On this path this value is always blank, because the match required an
                        // empty ContactNumber.
                        newMismatchedContact.ExternalUniqueId = xeroUserNoUniqueFieldPopulated.ContactNumber;
                        newMismatchedContact.ExternalContactName = xeroUserNoUniqueFieldPopulated.Name;
                        newMismatchedContact.ExternalAbn = xeroUserNoUniqueFieldPopulated.TaxNumber;

                        mismatchedContacts.Add(newMismatchedContact);
                    }
                }
            }

            SetContactReportRun(organisationUser.Id, connectSettingsId, true);
            return new ContactReportData { ContactReportRun = true, Contacts = mismatchedContacts };
        }

        public List<XeroPayment> FetchPaymentsFromDate(DateTime DateFrom)
        {
            return _Xero.FetchPaymentsFromDate(DateFrom);
        }

        /// <summary>
        /// Records each exported expense and bill that has no errors as synchronised, linking the
        /// local record id to the Xero id under this connect setting. Items with errors get no row.
        /// </summary>
        private void UpdateSynchronisedRecords(long organisationId, XeroExportData exportData, long connectSettingsId)
        {
            foreach (var invoice in exportData.ExportExpenses)
            {
                if (invoice.Errors.Count == 0)
                {
                    var connectSynchronisedRecord = new Bralario.Models.ConnectSynchronisedRecord();
                    connectSynchronisedRecord.OrganisationId = organisationId;
                    connectSynchronisedRecord.ConnectSettingId = connectSettingsId;
                    connectSynchronisedRecord.RecordDataType = (int)RecordDataType.Expense;
                    connectSynchronisedRecord.RecordExternalId = invoice.Id.ToString();
                    connectSynchronisedRecord.RecordId = invoice.SynergyExpenseId;

                    // Create is called once per record, so every error-free item adds its own row.
                    _db.ConnectSynchronisedRecords.Create(organisationId, connectSynchronisedRecord);
                }
            }

            foreach (var invoice in exportData.ExportBills)
            {
                if (invoice.Errors.Count == 0)
                {
                    var connectSynchronisedRecord = new Bralario.Models.ConnectSynchronisedRecord();
                    connectSynchronisedRecord.OrganisationId = organisationId;
                    connectSynchronisedRecord.ConnectSettingId = connectSettingsId;
                    connectSynchronisedRecord.RecordDataType = (int)RecordDataType.Bill;
                    connectSynchronisedRecord.RecordExternalId = invoice.Id.ToString();
                    connectSynchronisedRecord.RecordId = invoice.SynergyBillId;

                    _db.ConnectSynchronisedRecords.Create(organisationId, connectSynchronisedRecord);
                }
            }
        }

        /// <summary>
        /// Imports each payment on its own and returns every input payment, in input order, with
        /// ValidationStatus set to Ok or Error.
        /// </summary>
        private List<XeroPayment> ImportPayments(long OrganisationId, List<XeroPayment> PaymentsToImport)
        {
            List<XeroPayment> paymentsImportingResults = new List<XeroPayment>();

            foreach (var payment in PaymentsToImport)
            {
                try
                {
                    // The default payment type is fetched again for every payment. When none is
                    // marked default, Find returns null, defaultPaymentType.Id throws, and the
                    // catch marks the payment as an error.
                    var defaultPaymentType = _db.PaymentTypes.All(OrganisationId).ToList().Find(a => a.IsDefault);

                    // An empty or null Reference is replaced by a fixed note, so the note is never
                    // blank.
                    var synergyInvoicePayment = new Bralario.Models.InvoicePayment
                    {
                        OrganisationId = OrganisationId,
                        InvoiceId = payment.SynergyInvoiceId,
                        Date = payment.Date,
                        AmountIncTax = payment.Amount.GetValueOrDefault(),
                        Note = string.IsNullOrEmpty(payment.Reference) ? " - Imported From Xero - " : payment.Reference,
                        PaymentType = defaultPaymentType,
                        PaymentTypeId = defaultPaymentType.Id,
                        Source = "Xero",
                        SourceReference = payment.SourceReference,
                        SourceAmountIncTax = payment.SourceAmountIncTax,
                        SourceDate = payment.Date,
                        ForeignAmountIncTax = payment.OriginalXeroAmount
                    };


                    // A payment counts as Ok only when CreatePayment returns without throwing.
                    _InvoicesService.CreatePayment(synergyInvoicePayment);


                    payment.ValidationStatus = XeroValidationStatus.Ok;
                }
                catch (Exception ex)
                {
                    // Something's gone wrong... Note it against the payment but don't throw it - or all payments fail
                    payment.ValidationStatus = XeroValidationStatus.Error;
                    payment.Errors.Add(new XeroValidationError { Message = ex.Message });
                    // The failed payment's unsaved changes go, so the next payment's save does not store it.
                    _db.Reset();
                }

                // Added whatever the outcome, so the caller can read each payment's status and
                // errors.
                paymentsImportingResults.Add(payment);

            }

            return paymentsImportingResults;
        }

        /// <summary>
        /// Marks the matching local bill as paid for each Xero bill payment. When no bill is found
        /// for SynergyBillId, nothing is saved and the item's ValidationStatus is left as it came
        /// in; the item is still returned.
        /// </summary>
        private List<XeroBillPayment> ImportBillPayments(long organisationId, List<XeroBillPayment> billPaymentsToImport)
        {
            List<XeroBillPayment> billPaymentsImportingResults = new List<XeroBillPayment>();

            foreach (var billPayment in billPaymentsToImport)
            {
                try
                {
                    var synergyBill = _db.Bills.GetBillById(organisationId, billPayment.SynergyBillId);
                    if (synergyBill != null)
                    {
                        synergyBill.IsPaid = true;
                        // A blank reference leaves any existing PaidNotes as they are.
                        if (!string.IsNullOrWhiteSpace(billPayment.Reference))
                        {
                            synergyBill.PaidNotes = billPayment.Reference;
                        }
                        synergyBill.PaidDate = billPayment.PaymentDate;
                        synergyBill.PaidBy = "Xero";
                        // Saves after each bill, so the bills handled before a failure stay saved.
                        _db.SaveChanges();

                        billPayment.ValidationStatus = XeroValidationStatus.Ok;
                    }
                }
                catch (Exception ex)
                {
                    // Something's gone wrong... Note it against the payment but don't throw it - or all payments fail
                    billPayment.ValidationStatus = XeroValidationStatus.Error;
                    billPayment.Errors.Add(new XeroValidationError { Message = ex.Message });
                }

                billPaymentsImportingResults.Add(billPayment);
            }

            return billPaymentsImportingResults;
        }

        /// <summary>
        /// Drops the cached export data for this user and organisation, rebuilds it, and stores the
        /// rebuilt result under the same key with 1200 as the minutes argument. The value cached is
        /// the one returned by GetXeroExportData. Sync data is applied only afterwards, to the copy
        /// that is returned.
        /// </summary>
        public XeroExportData GetXeroExportDataForPreview(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData)
        {
            //Remove cache from GetXeroExportData.
            var key = RemoveCacheForExportData(organisationUser, OrganisationId);

            XeroExportData xeroExportData = GetXeroExportData(OrganisationId, ConnectSettingId, organisationUser, syncData);

            ApplicationDataCache.SetMinutes(key, xeroExportData, 1200);

            // This runs after the data is cached, so changes from syncData are added to the result
            // this call returns.
            xeroExportData = ApplySyncDataToXeroExportData(syncData, xeroExportData, organisationUser);

            return xeroExportData;
        }
    }
}
