/*
 * Builds the customer, supplier, invoice and credit-note lists sent to MYOB from Synergy records
 * during an export. Each Get…ForExport method first drops records listed in skippedRecords for the
 * matching record type. It then matches each remaining record's contact against cards already read
 * from MYOB: a match turns the outgoing card into an "Update" carrying MYOB's ID, Name and
 * RowVersion, and no match leaves it as an "Add". Problems are appended to each item's
 * ValidationErrors and the item stays in the list, so callers decide what to send. Invoices and
 * credit notes are exported only when their number is not already at MYOB, and their line items
 * are then filled by PopulateInvoiceLineItems.
 */
using Newtonsoft.Json;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        /// <summary>
        /// Appends one MyobContact for each remaining invoice and one for each remaining payment,
        /// with no de-duplication here. A customer on three invoices therefore yields three
        /// entries.
        /// </summary>
        private List<MyobContact> GetContactsForExport(long OrganisationId, SyncSettings MyobSyncSettings, List<Invoice> SynergyInvoices, List<ConnectSkippedRecord> skippedRecords, List<InvoicePayment> synergyPayments, List<MyobContact> lExistingCustomersAtMyob)
        {
            List<MyobContact> MyobContacts = new List<MyobContact>();

            // Ids skipped as invoices and ids skipped as credit notes share one list. Any invoice
            // whose Id appears under either type is dropped below.
            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Invoice).Select(s => s.RecordId).ToList();
            skippedIds.AddRange(skippedRecords.Where(s => s.RecordDataType == RecordDataType.CreditNote).Select(s => s.RecordId).ToList());
            
            SynergyInvoices = SynergyInvoices.Where(i => (!skippedIds.Contains(i.Id))).ToList();
            // Invoices with no stages are dropped, the same filter GetInvoicesForExport applies,
            // so contacts come only from invoices that can be exported.
            SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();
            // Get list of unique contact from invoices to be exported.
            // Compare if a contact already exists in Myob, if yes, then update it, otherwise add a new contact into MYOB

            foreach(var invoice in SynergyInvoices)
            {
                Contact SynergyContact = invoice.Contact;
                MyobContact FoundContactAtMyob = findMyobContact(lExistingCustomersAtMyob, SynergyContact);
                MyobContact exportCustomer = SynergyContactToMyobContact(invoice.Contact, invoice.Id, MyobSyncSettings);
                // Starts as a new card and becomes "Update" below only when a MYOB card was found.
                exportCustomer.Action = "Add";

                // Means this contact already exists at Myob
                if(FoundContactAtMyob != null)
                {
                    // When Synergy is not master, a difference in Name or ABN is recorded as a
                    // validation error. This must run before the Name is overwritten with MYOB's,
                    // or the name check could never fail.
                    if (!MyobSyncSettings.ContactSyncSettings.SynergyIsMaster)
                    {
                        CompareSynergyContactDetailsWithMyob(ref exportCustomer, FoundContactAtMyob, "Contact");
                    }
                    // MYOB's ContactID and RowVersion identify the card to update. The Name is
                    // taken from MYOB whichever side is master.
                    exportCustomer.ContactID = FoundContactAtMyob.ContactID;
                    exportCustomer.Action = "Update";
                    exportCustomer.Name = FoundContactAtMyob.Name;
                    exportCustomer.RowVersion = FoundContactAtMyob.RowVersion;
                }
                MyobContacts.Add(exportCustomer);
            }

            // skippedIds is reused, now holding only ids skipped as payments.
            skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Payment).Select(s => s.RecordId).ToList();
            synergyPayments = synergyPayments.Where(i => (!skippedIds.Contains(i.Id))).ToList();

            foreach(var synPayment in synergyPayments)
            {
                // Each payment's contact is reached through its Invoice, which must therefore be
                // loaded for every payment.
                Contact synContact = synPayment.Invoice.Contact;
                MyobContact FoundContactAtMyob = findMyobContact(lExistingCustomersAtMyob, synContact);
                MyobContact exportCustomer = SynergyContactToMyobContact(synPayment.Invoice.Contact, synPayment.Invoice.Id, MyobSyncSettings);
                exportCustomer.Action = "Add";

                // Means this contact already exists at Myob
                if (FoundContactAtMyob != null)
                {
                    if (!MyobSyncSettings.ContactSyncSettings.SynergyIsMaster)
                    {
                        CompareSynergyContactDetailsWithMyob(ref exportCustomer, FoundContactAtMyob, "Contact");
                    }
                    exportCustomer.ContactID = FoundContactAtMyob.ContactID;
                    exportCustomer.Action = "Update";
                    exportCustomer.Name = FoundContactAtMyob.Name;
                    exportCustomer.RowVersion = FoundContactAtMyob.RowVersion;
                }
                MyobContacts.Add(exportCustomer);
            }

            // Validation annotates the same objects and returns the same list. It runs only when
            // at least one contact was built.
            if (MyobContacts.Count > 0) { MyobContacts = validateContacts(MyobContacts, MyobSyncSettings); }
            return MyobContacts;
        }

        /// <summary>
        /// Staff behind expense transactions and contacts on bills both become MyobSupplier cards.
        /// Expenses are checked against records skipped as Staff, and bills against records skipped
        /// as Supplier.
        /// </summary>
        private List<MyobSupplier> GetSuppliersForExport(long organisationId,
            SyncSettings syncSettings,
            List<Transaction> synergyExpenses,
            List<Bill> synergyBills,
            List<ConnectSkippedRecord> skippedRecords,
            List<MyobContact> myobSuppliers)
        {
            List<MyobSupplier> MyobSuppliers = new List<MyobSupplier>();

            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Staff).Select(s => s.RecordId).ToList();

            synergyExpenses = synergyExpenses.Where(i => (!skippedIds.Contains(i.Id))).ToList();

            foreach (var expense in synergyExpenses)
            {
                Contact synStaff = expense.Staff;
                // The "Staff" or "Supplier" label passed here is the same label later used for the
                // mismatch check and its message.
                MyobContact FoundSupplierAtMyob = findMyobSupplier(myobSuppliers, synStaff, syncSettings, "Staff");
                MyobSupplier exportStaff = SynergyStaffToMyobContact(synStaff, expense.Id, syncSettings);
                exportStaff.Action = "Add";

                // Means this contact already exists at Myob
                if (FoundSupplierAtMyob != null)
                {
                    if (!syncSettings.ContactSyncSettings.SynergyIsMaster)
                    {
                        // For staff, only the name is compared;
                        // CompareSynergySupplierDetailsWithMyob ignores the ABN for this label.
                        CompareSynergySupplierDetailsWithMyob(ref exportStaff, FoundSupplierAtMyob, "Staff");
                    }
                    // The supplier is keyed by MYOB's ContactID. IsReportable is also kept from
                    // the MYOB card rather than taken from Synergy.
                    exportStaff.SupplierID = FoundSupplierAtMyob.ContactID;
                    exportStaff.Action = "Update";
                    exportStaff.Name = FoundSupplierAtMyob.Name;
                    exportStaff.IsReportable = FoundSupplierAtMyob.IsReportable;
                    exportStaff.RowVersion = FoundSupplierAtMyob.RowVersion;
                }
                MyobSuppliers.Add(exportStaff);
            }

            skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Supplier).Select(s => s.RecordId).ToList();

            synergyBills = synergyBills.Where(i => (!skippedIds.Contains(i.Id))).ToList();

            foreach (var bill in synergyBills)
            {
                Contact synSupplier = bill.Contact;
                MyobContact FoundSupplierAtMyob = findMyobSupplier(myobSuppliers, synSupplier, syncSettings, "Supplier");
                MyobSupplier exportSupplier = SynergyBillContactToMyobContact(synSupplier, bill.Id, syncSettings);
                exportSupplier.Action = "Add";

                // Means this contact already exists at Myob
                if (FoundSupplierAtMyob != null)
                {
                    if (!syncSettings.ContactSyncSettings.SynergyIsMaster)
                    {
                        CompareSynergySupplierDetailsWithMyob(ref exportSupplier, FoundSupplierAtMyob, "Supplier");
                    }
                    exportSupplier.SupplierID = FoundSupplierAtMyob.ContactID;
                    exportSupplier.Action = "Update";
                    exportSupplier.Name = FoundSupplierAtMyob.Name;
                    exportSupplier.IsReportable = FoundSupplierAtMyob.IsReportable;
                    exportSupplier.RowVersion = FoundSupplierAtMyob.RowVersion;
                }
                MyobSuppliers.Add(exportSupplier);
            }

            if (MyobSuppliers.Count > 0) { MyobSuppliers = validateSuppliers(MyobSuppliers, syncSettings); }
            return MyobSuppliers;
        }

        /// <summary>
        /// Adds one mismatch message when Name or ABN differ. The comparison is case-sensitive and
        /// ordinal, so "Acme" against "ACME" counts as a mismatch, and so does null against an
        /// empty string. Only the object's list is changed; the ref reference itself is never
        /// reassigned.
        /// </summary>
        private void CompareSynergyContactDetailsWithMyob(ref MyobContact exportContact, MyobContact myobContact, string contactType)
        {
            if (exportContact.Name != myobContact.Name || exportContact.ABN != myobContact.ABN)
            {
                exportContact.ValidationErrors.Add(String.Format(Strings.MyobContactDetailsMismatch, contactType.ToLower()));
            }
        }

        /// <summary>
        /// Counts the mismatched fields but adds at most one message. A "Staff" card with the same
        /// name and a different ABN gets no error, while a "Supplier" card with a different ABN
        /// gets one.
        /// </summary>
        private void CompareSynergySupplierDetailsWithMyob(ref MyobSupplier exportSupplier, MyobContact myobContact, string contactType)
        {
            int mismatchCount = 0;
            if (exportSupplier.Name != myobContact.Name)
            {
                mismatchCount++;
            }
            // The label is lower-cased first, so "Staff" and "staff" both skip the ABN check.
            if (contactType.ToLower() != "staff" && exportSupplier.ABN != myobContact.ABN)
            {
                mismatchCount++;
            }

            if (mismatchCount > 0)
            {
                exportSupplier.ValidationErrors.Add(String.Format(Strings.MyobContactDetailsMismatch, contactType.ToLower()));
            }
        }

        /// <summary>
        /// Checks each contact for a missing CardID, a malformed BillToEmail, and MYOB field
        /// lengths. Individuals are limited to 20 characters for the first name and 30 for the
        /// last, and companies to 50 for Name. A 51-character company name adds one message, while
        /// an individual with a 21-character first name gets the first-name message and no
        /// company-name check.
        /// </summary>
        private List<MyobContact> validateContacts(List<MyobContact> contacts, SyncSettings syncSettings)
        {
            string validationMessage = String.Empty;
            contacts.ForEach(contact =>
            {
                // A whitespace-only CardID counts as missing.
                if (String.IsNullOrWhiteSpace(contact.CardID))
                {
                    // validationMessage is shared across iterations, but it is rebuilt before each
                    // Exists check, so the check always compares against this contact's message.
                    validationMessage = "Unique ID on contact '" + contact.Name + "' is required.";
                    // The CardID and email messages are added only when not already present. The
                    // length messages below have no such check and repeat if validation runs
                    // twice.
                    if (!contact.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        contact.ValidationErrors.Add(validationMessage);
                    }
                }
                // An empty email is allowed; only a non-blank address is format-checked.
                if (!String.IsNullOrWhiteSpace(contact.BillToEmail) && !contact.BillToEmail.IsValidEmail())
                {
                    validationMessage = "Email address on contact '" + contact.Name + "' is not in the correct format.";
                    if (!contact.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        contact.ValidationErrors.Add(validationMessage);
                    }
                }
                // FirstName and LastName must be non-null for individuals, and Name for companies,
                // since their Length is read directly.
                if (contact.IsIndividual)
                {
                    if (contact.FirstName.Length > 20)
                    {
                        contact.ValidationErrors.Add("Contact first name exceeds maximum allowed length of 20 characters.");
                    }
                    if (contact.LastName.Length > 30)
                    {
                        contact.ValidationErrors.Add("Contact last name exceeds maximum allowed length of 30 characters.");
                    }
                }
                else
                {
                    if(contact.Name.Length > 50)
                    {
                        contact.ValidationErrors.Add("Contact company name exceeds maximum allowed length of 50 characters.");
                    }
                }
            });
            return contacts;
        }

        /// <summary>
        /// Applies the same rules and produces the same message texts as validateContacts, but for
        /// MyobSupplier cards.
        /// </summary>
        private List<MyobSupplier> validateSuppliers(List<MyobSupplier> contacts, SyncSettings syncSettings)
        {
            string validationMessage = String.Empty;
            contacts.ForEach(contact =>
            {
                if (String.IsNullOrWhiteSpace(contact.CardID))
                {
                    validationMessage = "Unique ID on contact '" + contact.Name + "' is required.";
                    if (!contact.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        contact.ValidationErrors.Add(validationMessage);
                    }
                }
                if (!String.IsNullOrWhiteSpace(contact.BillToEmail) && !contact.BillToEmail.IsValidEmail())
                {
                    // The concatenation produces the same text as the contact email message, so
                    // duplicate detection behaves the same.
                    validationMessage = "Email address on " + "contact" + " '" + contact.Name + "' is not in the correct format.";
                    if (!contact.ValidationErrors.Exists(e => e == validationMessage))
                    {
                        contact.ValidationErrors.Add(validationMessage);
                    }
                }
                if (contact.IsIndividual)
                {
                    if (contact.FirstName.Length > 20)
                    {
                        contact.ValidationErrors.Add("Contact first name exceeds maximum allowed length of 20 characters.");
                    }
                    if (contact.LastName.Length > 30)
                    {
                        contact.ValidationErrors.Add("Contact last name exceeds maximum allowed length of 30 characters.");
                    }
                }
                else
                {
                    if (contact.Name.Length > 50)
                    {
                        contact.ValidationErrors.Add("Contact company name exceeds maximum allowed length of 50 characters.");
                    }
                }
            });

            return contacts;
        }

        /// <summary>
        /// Only invoices skipped as Invoice type are excluded here, unlike GetContactsForExport,
        /// which also excludes credit-note ids.
        /// </summary>
        private List<MyobInvoice> GetInvoicesForExport(long OrganisationId, SyncSettings MyobSyncSettings, List<Invoice> SynergyInvoices, List<MyobInvoice> ExistingInvoicesAtMyob, List<ConnectSkippedRecord> skippedRecords, DateTime lockDate, List<MyobContact> contactsToExport, List<MyobJob> existingJobsAtMyob)
        {
            List<MyobInvoice> MyobInvoices = new List<MyobInvoice>();
            List<Invoice> invoicesToExport = new List<Invoice>();

            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Invoice).Select(s => s.RecordId).ToList();
            SynergyInvoices = SynergyInvoices.Where(i => (!skippedIds.Contains(i.Id))).ToList();

            SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();

            // Matching is exact equality on InvoiceNumber. With MYOB holding INV-1 and Synergy
            // holding INV-1 and INV-2, only INV-2 continues.
            invoicesToExport = SynergyInvoices.Where(f => (!ExistingInvoicesAtMyob.Any(b => b.InvoiceNumber == f.InvoiceNumber))).ToList(); // Invoices which don't exist at MYOB, only those are to be exported

            if(MyobSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                // Optional filtering runs after the already-at-MYOB check, so it can only narrow
                // that result further.
                invoicesToExport = FilterInvoices(OrganisationId, MyobSyncSettings.InvoiceSyncSettings.FilteringOptions, invoicesToExport);
            }

            // Tax categories are fetched once from MYOB and shared by every invoice conversion in
            // this call.
            List<MyobCategory> TaxRates = _myob.FetchCategories();

            foreach (var invoice in invoicesToExport)
            {
                MyobInvoices.Add(SynergyInvoiceToMyobInvoice(OrganisationId, invoice, MyobSyncSettings, TaxRates));
            }

            if (MyobInvoices.Count > 0)
            {
                // Passes false and this same list as the invoices argument.
                // GetCreditNotesForExport passes true and the exported invoice list instead, so
                // line-item population can tell the two apart.
                MyobInvoices = PopulateInvoiceLineItems(OrganisationId, MyobSyncSettings, MyobInvoices, lockDate, contactsToExport, false, MyobInvoices, ExistingInvoicesAtMyob, skippedRecords, existingJobsAtMyob);
            }

            return MyobInvoices;
        }

        /// <summary>
        /// Mirrors GetInvoicesForExport for credit notes. It excludes only ids skipped as
        /// CreditNote and compares numbers against the credit notes already at MYOB.
        /// </summary>
        private List<MyobInvoice> GetCreditNotesForExport(long OrganisationId, SyncSettings MyobSyncSettings, List<Invoice> SynergyCreditNotes, List<MyobInvoice> ExistingCreditNotesAtMyob, List<ConnectSkippedRecord> skippedRecords, List<MyobInvoice> invoicesToExport, DateTime lockDate, List<MyobContact> contactsToExport, List<MyobJob> existingJobsAtMyob)
        {
            List<MyobInvoice> MyobCreditNotes = new List<MyobInvoice>();
            List<Invoice> creditNotesToExport = new List<Invoice>();

            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.CreditNote).Select(s => s.RecordId).ToList();
            SynergyCreditNotes = SynergyCreditNotes.Where(i => (!skippedIds.Contains(i.Id))).ToList();

            SynergyCreditNotes = SynergyCreditNotes.Where(f => f.InvoiceStages.Count > 0).ToList();

            // As for invoices, a credit note whose InvoiceNumber already exists among MYOB credit
            // notes is not sent again.
            creditNotesToExport = SynergyCreditNotes.Where(f => (!ExistingCreditNotesAtMyob.Any(b => b.InvoiceNumber == f.InvoiceNumber))).ToList(); // Credit notes which don't exist at MYOB, only those are to be exported

            if (MyobSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                creditNotesToExport = FilterInvoices(OrganisationId, MyobSyncSettings.InvoiceSyncSettings.FilteringOptions, creditNotesToExport);
            }

            List<MyobCategory> TaxRates = _myob.FetchCategories();


            foreach (var invoice in creditNotesToExport)
            {
                // Unlike invoice conversion, this converter is not given the organisation id.
                MyobCreditNotes.Add(SynergyCreditToMyobInvoice(invoice, MyobSyncSettings, TaxRates));
            }

            if (MyobCreditNotes.Count > 0)
            {
                // The invoices prepared for this export are passed along, so line-item population
                // sees them alongside the credit notes.
                MyobCreditNotes = PopulateInvoiceLineItems(OrganisationId, MyobSyncSettings, MyobCreditNotes, lockDate, contactsToExport, true, invoicesToExport, ExistingCreditNotesAtMyob, skippedRecords, existingJobsAtMyob);
            }

            return MyobCreditNotes;
        }
    }

}
