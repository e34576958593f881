/*
 * Builds and checks the QuickBooks Online records that go with an export: payments, customers and
 * suppliers. PopulatePaymentValues fills in each payment's account, payment method and customer,
 * and adds validation errors to the payment when a rule fails. GetContactsForExport and
 * GetSuppliersForExport turn Synergy contacts into QuickBooks Online contacts. Each one marks a
 * contact "Update" when it matches an existing QBO record, through a stored mapping or a
 * display-name match, and "Add" otherwise. validateCustomers and validateSuppliers then check each
 * contact against the other side's existing records. Problems are recorded as strings in each
 * record's ValidationErrors rather than thrown.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.QBO.Abstract;
using Bralario.Models;
using Bralario.Data.QBO.Entities;
using System;
using Bralario.Infrastructure;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboPaymentMethod = Bralario.Data.QBO.Entities.StdConnectPaymentMethod;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, Abstract.IQboConnectService
    {
        /// <summary>
        /// Changes each payment in lRetVal in place and returns that same list. Errors are only
        /// added to ValidationErrors, never cleared, so errors from an earlier pass stay on the
        /// payment.
        /// </summary>
        private List<QboPayment> PopulatePaymentValues(long OrganisationId, SyncSettings QboSyncSettings, List<QboPayment> lRetVal, List<QboInvoice> ExistingInvoicesAtQbo, List<ConnectSkippedRecord> skippedRecords, List<QboInvoice> invoicesToExport, DateTime qboLockDate, List<QboContact> contactsToExport)
        {
            // This one variable is shared by every check and every payment, so each message is
            // built right before its own duplicate check.
            string sValidationMessage = "";
            List<QboInvoice> qboInvoices = ExistingInvoicesAtQbo;
            lRetVal.ForEach(payment =>
            {
                // The lock date is cut to midnight, so a payment dated on the lock day also fails.
                // For example, with a lock date of 30 June 14:00 the cut-off is 30 June 00:00, so
                // a payment dated 30 June gives the error.
                if (payment.TxnDate <= qboLockDate.Date)
                {
                    sValidationMessage = "Payment date " + payment.TxnDate.ToShortDateString() + " cannot be earlier than the QuickBooks Online lock date of " + qboLockDate.ToShortDateString() + ".";
                    if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                        payment.ValidationErrors.Add(sValidationMessage);
                }
                // A payment whose invoice is in this export batch skips all the QuickBooks Online
                // invoice checks below, including the amount-owing check.
                QboInvoice exportedInvoice = invoicesToExport.Where(i => i.SynergyInvoiceId == payment.SynergyInvoiceId).FirstOrDefault();
                if (exportedInvoice == null)
                {
                    // The skipped IDs are Synergy record IDs of type Invoice, so they are compared
                    // with the payment's Synergy invoice ID, not with its invoice number.
                    var skippedInvoiceIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList();
                    if (skippedInvoiceIds.Contains(payment.SynergyInvoiceId))
                    {
                        sValidationMessage = "Payment cannot be processed because Synergy invoice #" + payment.InvoiceNumber + " is skipped.";

                        if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                            payment.ValidationErrors.Add(sValidationMessage);
                    }
                    else
                    {
                        // An existing QBO invoice matches only when both the document number and
                        // the transaction date equal the payment's invoice number and invoice
                        // date.
                        QboInvoice invoiceFound = qboInvoices.Where(x => x.DocNumber == payment.InvoiceNumber && x.TxnDate == payment.InvoiceDate).FirstOrDefault();
                        if (invoiceFound == null)
                        {
                            sValidationMessage = "Payment cannot be processed becasue invoice #" + payment.InvoiceNumber + " not found in QuickBooks Online.";

                            if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                                payment.ValidationErrors.Add(sValidationMessage);
                        }
                        else
                        {
                            // A payment equal to the amount owing passes. For example, with 100
                            // owing, a payment of 100 passes and a payment of 120 adds an error.
                            if (invoiceFound.AmountDue < payment.TotalAmt)
                            {
                                sValidationMessage = "Synergy Payment amount of " + payment.TotalAmt.ToString("C") + " is greater than the than QuickBooks Online invoice owing amount of " + invoiceFound.AmountDue.ToString("C") + ".";

                                if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                                    payment.ValidationErrors.Add(sValidationMessage);
                            }
                        }
                    }
                }

                // The account comes from one of two places: a single account for every payment, or
                // a per-type map keyed by the payment type ID as a string. If the configured ID is
                // blank or is not among the fetched payment accounts, AccountId is left unchanged,
                // and the check below then catches it.
                if (QboSyncSettings.PaymentSyncSettings.MapAllPaymentsToOneAccount)
                {
                    string singleQboAccount = QboSyncSettings.PaymentSyncSettings.QboPaymentAccountId;
                    if (!string.IsNullOrWhiteSpace(singleQboAccount))
                    {
                        var QboAccount = _Qbo.FetchAllPaymentAccounts().Find(b => b.QboId == singleQboAccount);
                        if (QboAccount != null)
                        {
                            payment.AccountId = QboAccount.QboId;
                            payment.AccountName = QboAccount.AccountName;
                        }
                    }
                }
                else
                {
                    if (QboSyncSettings.PaymentSyncSettings.AccountMapping.ContainsKey(payment.SynergyPaymentTypeId.ToString()))
                    {
                        string singleQboAccount = QboSyncSettings.PaymentSyncSettings.AccountMapping[payment.SynergyPaymentTypeId.ToString()];
                        if (!string.IsNullOrWhiteSpace(singleQboAccount))
                        {
                            var QboAccount = _Qbo.FetchAllPaymentAccounts().Find(b => b.QboId.ToString() == singleQboAccount);
                            if (QboAccount != null)
                            {
                                payment.AccountId = QboAccount.QboId;
                                payment.AccountName = QboAccount.AccountName;
                            }
                        }
                    }
                }

                // This check runs after both mapping branches, so it covers an empty setting, a
                // missing map key and an account ID that QBO does not know.
                if (string.IsNullOrWhiteSpace(payment.AccountId))
                {
                    sValidationMessage = "Account code not mapped for payment type '" + payment.SynergyPaymentTypeName + "'.";

                    if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                        payment.ValidationErrors.Add(sValidationMessage);
                }

                // The customer is matched by Synergy contact ID. The contact's own validation
                // errors are copied onto the payment without the duplicate check, so a payment
                // cannot pass while its customer fails. If no contact matches, QboCustId and
                // QboCustomer keep their earlier values.
                QboContact paymentContact = contactsToExport.Where(c => c.SynergyContactId == payment.SynergyContactId).FirstOrDefault();
                if (paymentContact != null)
                {
                    if (paymentContact.ValidationErrors.Count > 0)
                        payment.ValidationErrors.AddRange(paymentContact.ValidationErrors);
                    payment.QboCustId = paymentContact.QboId;

                    payment.QboCustomer = paymentContact;
                }

                // The payment-method map uses the same string key as the account map. Only a
                // method found in the list fetched from QBO is assigned.
                if (QboSyncSettings.PaymentSyncSettings.PaymentTypeMapping.ContainsKey(payment.SynergyPaymentTypeId.ToString()))
                {
                    string singleQboPaymentMethod = QboSyncSettings.PaymentSyncSettings.PaymentTypeMapping[payment.SynergyPaymentTypeId.ToString()];
                    if (!string.IsNullOrWhiteSpace(singleQboPaymentMethod))
                    {
                        var QboPaymentMethod = _Qbo.FetchAllPaymentMethods().Find(payMethod => payMethod.QboId == singleQboPaymentMethod);
                        if (QboPaymentMethod != null)
                        {
                            payment.PaymentMethod = QboPaymentMethod;
                            payment.PaymentMethodName = QboPaymentMethod.Name;
                        }
                    }
                }

                // A null PaymentMethod covers every way the lookup above can fail: no key, a blank
                // value, or an ID that is not found.
                if (payment.PaymentMethod == null)
                {
                    sValidationMessage = "Synergy payment type " + payment.SynergyPaymentTypeName + " is not mapped to a QuickBooks Online payment method.";

                    if (!payment.ValidationErrors.Exists(e => e == sValidationMessage))
                        payment.ValidationErrors.Add(sValidationMessage);
                }
            });
            // This is the same list instance the caller passed in, now changed.
            return lRetVal;
        }

        /// <summary>
        /// Builds one customer entry for each remaining invoice and one for each payment. A contact
        /// that appears on several records is therefore in the result several times, once per
        /// record.
        /// </summary>
        private List<QboContact> GetContactsForExport(long OrganisationId, long connectSettingsId, SyncSettings QboSyncSettings, List<Invoice> SynergyInvoices, List<ConnectSkippedRecord> skippedRecords, List<InvoicePayment> synergyInvoicePayments)
        {
            List<QboContact> lRetVal = new List<QboContact>();

            // Both lists are fetched once for the whole call. The customers are used for matching,
            // and the suppliers only for the name clash check in validateCustomers.
            List<QboContact> existingCustomersAtQbo = _Qbo.FetchAllCustomers();
            List<QboContact> existingSuppliersAtQbo = _Qbo.FetchAllSuppliers();

            // The Invoice and Payment skipped IDs are merged into one list, and each invoice's own
            // ID is checked against it.
            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList();
            skippedIds.AddRange(skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Payment).Select(s => s.RecordId).ToList());
            SynergyInvoices = SynergyInvoices.Where(i => !skippedIds.Contains(i.Id)).ToList();

            // Invoices with no stages are dropped and get no customer entry.
            SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();

            foreach (Invoice iSynergyInvoice in SynergyInvoices)
            {
                Contact SynergyContact = iSynergyInvoice.Contact;

                QboContact QboFoundContact = findQboCustomer(OrganisationId, existingCustomersAtQbo, SynergyContact, connectSettingsId, QboSyncSettings);

                // Every new entry starts as "Add". A match found in QBO turns it into "Update" and
                // reuses the matched QboId, DisplayName and SyncToken.
                QboContact QboContactToExport = SynergyContactToQboCustomer(SynergyContact, iSynergyInvoice.Id, QboSyncSettings);
                QboContactToExport.Action = "Add";
                if (QboFoundContact != null)
                {
                    QboContactToExport.QboId = QboFoundContact.QboId;
                    QboContactToExport.Action = "Update";
                    QboContactToExport.DisplayName = QboFoundContact.DisplayName;
                    QboContactToExport.SyncToken = QboFoundContact.SyncToken;
                }
                else
                {
                    // A new display name ends with the unique ID in brackets. For example, a
                    // person gives "Jane Smith [C100]" and a company gives "Acme Ltd [C100]".
                    // validateCustomers checks suppliers against this same pattern.
                    if (!SynergyContact.IsCompany)
                        QboContactToExport.DisplayName = QboContactToExport.FirstName + " " + QboContactToExport.LastName + " [" + QboContactToExport.SynergyUniqueId + "]";
                    else
                        QboContactToExport.DisplayName = QboContactToExport.CompanyName + " [" + QboContactToExport.SynergyUniqueId + "]";
                }

                // The foreign currency fields are set only in this invoice loop. Entries built
                // from payments below never get them.
                if (IsForeignCurrency(OrganisationId, iSynergyInvoice.CurrencyId, iSynergyInvoice.ProjectId) && (iSynergyInvoice.Currency != null))
                {
                    QboContactToExport.IsForeignCurrency = true;
                    QboContactToExport.ForeignCurrencyCode = iSynergyInvoice.Currency.Code;
                    QboContactToExport.ForeignCurrencyName = iSynergyInvoice.Currency.Description;
                }
                lRetVal.Add(QboContactToExport);

            }

            // Payments are not filtered by skipped records here. The contact is taken from the
            // payment's invoice, so an invoice without a loaded Contact cannot be handled.
            foreach (InvoicePayment synergyPayment in synergyInvoicePayments)
            {
                Contact SynergyContact = synergyPayment.Invoice.Contact;

                QboContact QboFoundContact = findQboCustomer(OrganisationId, existingCustomersAtQbo, SynergyContact, connectSettingsId, QboSyncSettings);

                QboContact QboContactToExport = SynergyContactToQboCustomer(synergyPayment.Invoice.Contact, synergyPayment.Invoice.Id, QboSyncSettings);
                QboContactToExport.Action = "Add";
                if (QboFoundContact != null)
                {
                    QboContactToExport.QboId = QboFoundContact.QboId;
                    QboContactToExport.Action = "Update";
                    QboContactToExport.DisplayName = QboFoundContact.DisplayName;
                    QboContactToExport.SyncToken = QboFoundContact.SyncToken;
                }
                else
                {
                    if (!SynergyContact.IsCompany)
                        QboContactToExport.DisplayName = QboContactToExport.FirstName + " " + QboContactToExport.LastName + " [" + QboContactToExport.SynergyUniqueId + "]";
                    else
                        QboContactToExport.DisplayName = QboContactToExport.CompanyName + " [" + QboContactToExport.SynergyUniqueId + "]";
                }
                lRetVal.Add(QboContactToExport);

            }

            // Validation is skipped when nothing was built, so an empty list is returned as it is.
            if (lRetVal.Count > 0)
                lRetVal = validateCustomers(lRetVal, existingSuppliersAtQbo, QboSyncSettings);

            return lRetVal;
        }

        /// <summary>
        /// Builds one supplier entry for each expense, using its staff member, and one for each
        /// bill, using its contact. Skipped records are removed by type first. The result is then
        /// checked against existing QBO customers.
        /// </summary>
        private List<QboSupplier> GetSuppliersForExport(long organisationId, long connectSettingsId, SyncSettings syncSettings, List<Transaction> synergyExpenses, List<Bill> synergyBills, List<ConnectSkippedRecord> skippedRecords)
        {
            List<QboSupplier> lRetVal = new List<QboSupplier>();
            List<QboContact> existingSuppliersAtQbo = new List<QboContact>();
            List<QboContact> existingCustomersAtQbo = new List<QboContact>();

            existingSuppliersAtQbo = _Qbo.FetchAllSuppliers();
            existingCustomersAtQbo = _Qbo.FetchAllCustomers();

            // Expenses are filtered only by skipped records of type Expense. Bills are filtered
            // separately further down.
            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Expense).Select(s => s.RecordId).ToList();
            synergyExpenses = synergyExpenses.Where(i => !skippedIds.Contains(i.Id)).ToList();

            foreach (Transaction s in synergyExpenses)
            {
                var contact = s.Staff;
                // Passing "Staff" makes findQboSupplier build the unique ID from StaffId, not
                // CardId.
                QboContact QboFoundContact = findQboSupplier(organisationId, existingSuppliersAtQbo, contact, connectSettingsId, syncSettings, "Staff");

                QboSupplier QboSuppliers = SynergyStaffToQboContact(contact, s.Id, syncSettings);
                QboSuppliers.Action = "Add";
                if (QboFoundContact != null)
                {
                    QboSuppliers.QboId = QboFoundContact.QboId;
                    QboSuppliers.Action = "Update";
                    QboSuppliers.DisplayName = QboFoundContact.DisplayName;
                    QboSuppliers.SyncToken = QboFoundContact.SyncToken;
                }
                else
                {
                    if (!contact.IsCompany)
                        QboSuppliers.DisplayName = QboSuppliers.FirstName + " " + QboSuppliers.LastName + " [" + QboSuppliers.SynergyUniqueId + "]";
                    else
                        QboSuppliers.DisplayName = QboSuppliers.CompanyName + " [" + QboSuppliers.SynergyUniqueId + "]";
                }
                lRetVal.Add(QboSuppliers);
            }

            // skippedIds is rebuilt here to hold only Bill records before the bills are filtered.
            skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Bill).Select(s => s.RecordId).ToList();
            synergyBills = synergyBills.Where(i => !skippedIds.Contains(i.Id)).ToList();
            foreach (Bill s in synergyBills)
            {
                var contact = s.Contact;
                // Passing "Supplier" makes the matching use the contact's CardId.
                QboContact QboFoundContact = findQboSupplier(organisationId, existingSuppliersAtQbo, contact, connectSettingsId, syncSettings, "Supplier");

                QboSupplier QboSuppliers = SynergyBillContactToQboContact(contact, s.Id, syncSettings);
                QboSuppliers.Action = "Add";
                if (QboFoundContact != null)
                {
                    QboSuppliers.QboId = QboFoundContact.QboId;
                    QboSuppliers.Action = "Update";
                    QboSuppliers.DisplayName = QboFoundContact.DisplayName;
                    QboSuppliers.SyncToken = QboFoundContact.SyncToken;
                }
                else
                {
                    if (!contact.IsCompany)
                        QboSuppliers.DisplayName = QboSuppliers.FirstName + " " + QboSuppliers.LastName + " [" + QboSuppliers.SynergyUniqueId + "]";
                    else
                        QboSuppliers.DisplayName = QboSuppliers.CompanyName + " [" + QboSuppliers.SynergyUniqueId + "]";
                }
                lRetVal.Add(QboSuppliers);
            }

            // Suppliers are checked against the customers fetched at the start of this call, so
            // that no name is used by both a customer and a supplier.
            if (lRetVal.Count > 0)
                lRetVal = validateSuppliers(lRetVal, existingCustomersAtQbo, syncSettings);

            return lRetVal;
        }

        /// <summary>
        /// Adds errors to each customer in place and returns the same list. syncSettings is not
        /// read here.
        /// </summary>
        private List<QboContact> validateCustomers(List<QboContact> customers, List<QboContact> existingSuppliersAtQbo, SyncSettings syncSettings)
        {
            string sValidationMessage = string.Empty;
            customers.ForEach(contact =>
            {
                // The unique ID is part of every display name built in this file, so a blank one
                // is reported.
                if (string.IsNullOrWhiteSpace(contact.SynergyUniqueId))
                {
                    sValidationMessage = "Unique ID on contact '" + contact.SynergyContactName + "' is required.";
                    if (!contact.ValidationErrors.Exists(e => e == sValidationMessage))
                        contact.ValidationErrors.Add(sValidationMessage);
                }

                // The email format is checked only when an email is present. An empty email is
                // allowed.
                if (!string.IsNullOrWhiteSpace(contact.Email))
                {
                    if (!StringExtensions.IsValidEmail(contact.Email))
                    {
                        sValidationMessage = "Email address on contact '" + contact.SynergyContactName + "' is not in the correct format.";
                        if (!contact.ValidationErrors.Exists(e => e == sValidationMessage))
                            contact.ValidationErrors.Add(sValidationMessage);
                    }
                }

                // The length limits are 25 characters for a first or last name and 50 for a
                // company name. These messages are added without the duplicate check, so running
                // this again on the same objects repeats them.
                if (!contact.IsCompany)
                {
                    if (contact.FirstName.Length > 25)
                        contact.ValidationErrors.Add("Contact first name exceeds maximum allowed length of 25 characters.");
                    if (contact.LastName.Length > 25)
                        contact.ValidationErrors.Add("Contact last name exceeds maximum allowed length of 25 characters.");
                }
                else
                {
                    if (contact.CompanyName.Length > 50)
                        contact.ValidationErrors.Add("Contact company name exceeds maximum allowed length of 50 characters.");
                }

                // The name is rebuilt in the same form that new display names take, so the check
                // works even for "Update" entries whose DisplayName came from QBO. For example, an
                // existing supplier named "Jane Smith [C100]" clashes with customer Jane Smith
                // whose unique ID is C100. The match is exact and case-sensitive.
                int c = contact.IsCompany ?
                        existingSuppliersAtQbo.Where(s => s.DisplayName == contact.CompanyName + " [" + contact.SynergyUniqueId + "]").Count()
                        : existingSuppliersAtQbo.Where(s => s.DisplayName == contact.FirstName + " " + contact.LastName + " [" + contact.SynergyUniqueId + "]").Count();
                if (c > 0)
                {
                    contact.ValidationErrors.Add("Supplier already exists in QuickBooks Online with this customer's name.");
                }
            });

            return customers;
        }

        /// <summary>
        /// Same checks as validateCustomers, applied to suppliers, with the name clash checked
        /// against existing QBO customers instead.
        /// </summary>
        private List<QboSupplier> validateSuppliers(List<QboSupplier> suppliers, List<QboContact> existingCustomersAtQbo, SyncSettings syncSettings)
        {
            string sValidationMessage = string.Empty;
            suppliers.ForEach(contact =>
            {
                if (string.IsNullOrWhiteSpace(contact.SynergyUniqueId))
                {
                    sValidationMessage = "Unique ID on contact '" + contact.SynergyContactName + "' is required.";
                    if (!contact.ValidationErrors.Exists(e => e == sValidationMessage))
                        contact.ValidationErrors.Add(sValidationMessage);
                }

                if (!string.IsNullOrWhiteSpace(contact.Email))
                {
                    if (!StringExtensions.IsValidEmail(contact.Email))
                    {
                        sValidationMessage = "Email address on contact '" + contact.SynergyContactName + "' is not in the correct format.";
                        if (!contact.ValidationErrors.Exists(e => e == sValidationMessage))
                            contact.ValidationErrors.Add(sValidationMessage);
                    }
                }

                if (!contact.IsCompany)
                {
                    if (contact.FirstName.Length > 25)
                        contact.ValidationErrors.Add("Contact first name exceeds maximum allowed length of 25 characters.");
                    if (contact.LastName.Length > 25)
                        contact.ValidationErrors.Add("Contact last name exceeds maximum allowed length of 25 characters.");
                }
                else
                {
                    if (contact.CompanyName.Length > 50)
                        contact.ValidationErrors.Add("Contact company name exceeds maximum allowed length of 50 characters.");
                }
                // Names are compared exactly and case-sensitively with the rebuilt "Name
                // [UniqueId]" form. This differs from the case-insensitive match used in the find
                // methods.
                int c = contact.IsCompany ?
                        existingCustomersAtQbo.Where(customer => customer.DisplayName == contact.CompanyName + " [" + contact.SynergyUniqueId + "]").Count()
                        : existingCustomersAtQbo.Where(customer => customer.DisplayName == contact.FirstName + " " + contact.LastName + " [" + contact.SynergyUniqueId + "]").Count();
                if (c > 0)
                {
                    contact.ValidationErrors.Add("Customer already exists in QuickBooks Online with this supplier's name.");
                }
            });

            return suppliers;
        }

        /// <summary>
        /// A stored customer mapping for this organisation, connect settings and contact wins over
        /// any name match. Otherwise the customer list is searched by display name.
        /// </summary>
        private QboContact findQboCustomer(long organisationId, List<QboContact> customers, Contact contact, long connectSettingsId, SyncSettings syncSettings)
        {
            var connectContactMapping = _connectImportContactMappingsRepository.GetByContactIdAndContactType(organisationId, connectSettingsId, contact.Id, (int)ConnectIntegrationContactType.Customer);
            if (connectContactMapping != null)
            {
                // The returned object carries only QboId and DisplayName, with the name built from
                // the mapped contact and the CardId. SyncToken is not set, so callers that copy it
                // get the default value.
                var connectContact = new QboContact();
                connectContact.QboId= connectContactMapping.ExternalId;
                if (!contact.IsCompany)
                    connectContact.DisplayName = connectContactMapping.Contact.FirstName + " " + connectContactMapping.Contact.LastName + " [" + contact.CardId + "]";
                else
                    connectContact.DisplayName = connectContactMapping.Contact.Name + " [" + contact.CardId + "]";

                return connectContact;
            }

            // Colons are removed, and the name is cut to 50 characters when the setting is on,
            // before the bracketed ID is added. For example, Name "A: B" with CardId "C1" looks
            // for "a b [c1]" in any case.
            string contactName = contact.Name.Replace(":", "");
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                contactName = contactName.TruncateAndTrim(50);
            }

            // The match ignores case under the current culture. When several customers match, the
            // first one in list order is used.
            return customers.Where(customer => string.Equals(customer.DisplayName, contactName + " [" + contact.CardId + "]", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Works like findQboCustomer, but uses a supplier mapping and a unique ID that may carry a
        /// prefix. contactType chooses StaffId ("Staff") or CardId (any other value).
        /// </summary>
        private QboContact findQboSupplier(long organisationId, List<QboContact> qboSuppliers, Contact contact, long connectSettingsId, SyncSettings syncSettings, string contactType)
        {
            var connectContactMapping = _connectImportContactMappingsRepository.GetByContactIdAndContactType(organisationId, connectSettingsId, contact.Id, (int)ConnectIntegrationContactType.Supplier);

            string prefixedUniqueUniqueId;
            if (contactType == "Staff")
            {
                // The prefix is added only when it is missing. For example, prefix "S-" with
                // StaffId "42" gives "S-42", while "S-42" stays the same. A null ID stays null. A
                // null prefix is treated as "", which every string starts with, so the ID is left
                // as it is.
                prefixedUniqueUniqueId = contact.StaffId == null || contact.StaffId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix ?? "") ? contact.StaffId : syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + contact.StaffId;
            }
            else
            {
                prefixedUniqueUniqueId = contact.CardId == null || contact.CardId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix ?? "") ? contact.CardId : syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + contact.CardId;
            }

            // The unique ID is worked out before the mapping check because both the mapped display
            // name and the name match use it.
            if (connectContactMapping != null)
            {
                var connectContact = new QboContact();
                connectContact.QboId = connectContactMapping.ExternalId;
                if (!contact.IsCompany)
                    connectContact.DisplayName = connectContactMapping.Contact.FirstName + " " + connectContactMapping.Contact.LastName + " [" + prefixedUniqueUniqueId + "]";
                else
                    connectContact.DisplayName = connectContactMapping.Contact.Name + " [" + prefixedUniqueUniqueId + "]";

                return connectContact;
            }

            // The name is cleaned the same way as in findQboCustomer, so supplier matches follow
            // the same colon and truncation rules.
            string contactName = contact.Name.Replace(":", "");
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                contactName = contactName.TruncateAndTrim(50);
            }

            // Suppliers are matched ignoring case on "Name [PrefixedId]". The first match in list
            // order wins, and null means the supplier will be added.
            return qboSuppliers.Where(supplier => string.Equals(supplier.DisplayName, contactName + " [" + prefixedUniqueUniqueId + "]", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
        }
    }
}
