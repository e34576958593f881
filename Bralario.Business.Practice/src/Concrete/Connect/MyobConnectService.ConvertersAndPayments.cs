/*
 * Turns Synergy invoice stages and contacts into MYOB invoice lines, customers and suppliers, and
 * decides which invoice payments to send to MYOB. The stage converter looks up tax through the
 * sync settings' tax mapping and the MYOB tax code list. The contact converters flatten postal and
 * home addresses into flat strings and can shorten names. GetPaymentsForExport removes skipped and
 * filtered-out payments, matches the rest against payments already at MYOB, and passes the new
 * ones to PopulatePaymentValues. PopulateImportPaymentValues checks incoming MYOB payments against
 * their Synergy invoice. Problems in both directions become text in ValidationErrors lists, and no
 * exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {

        /// <summary>
        /// Builds one MYOB line from a stage, using the inc-tax amount for both Total and
        /// BaseTotalIncTax. Tax is resolved in three steps: the stage must have a rule, the rule
        /// must be mapped, and the mapped value must match a MYOB tax code. Any failure adds one
        /// message to myobInvoice.ValidationErrors and leaves TaxCodeID, TaxCode and TaxRule unset,
        /// but the line is still returned. Each message is added only if the same text is not
        /// already in the list, so several stages with the same problem give one entry.
        /// </summary>
        private MyobInvoiceLine SynergyInvoiceStageToMyobInvoiceLineCredit(InvoiceStage invoiceStage, MyobInvoice myobInvoice, SyncSettings syncSettings)
        {
            MyobInvoiceLine invoiceLine = new MyobInvoiceLine
            {
                Description = invoiceStage.Name.TruncateAndTrim(255),
                Total = invoiceStage.AmountIncTax,
                SynergyTaxAmount = invoiceStage.AmountTax,
                DisciplineId = (long)invoiceStage.DisciplineId,
                CostCentreId = (long)invoiceStage.CostCentreId,
                TaxRuleId = invoiceStage.TaxRuleId,
                StageName = invoiceStage.Stage.Name,
                BaseTotalIncTax = invoiceStage.AmountIncTax
            };
            // A TaxRuleId of zero counts as no tax rule on the stage, and the message names the
            // stage.
            if (invoiceStage.TaxRuleId == 0)
            {
                string validationMessage = Strings.TaxRule +" is missing from stage " + invoiceStage.Stage.Name ;
                if (!myobInvoice.ValidationErrors.Exists(a => a == validationMessage)) { myobInvoice.ValidationErrors.Add(validationMessage); }
            }
            else
            {
                // Mapping keys are strings, so the numeric rule id is compared in its ToString
                // form.
                string taxRuleMapping = syncSettings.InvoiceSyncSettings.TaxMapping.Where(t => t.Key == invoiceStage.TaxRuleId.ToString()).FirstOrDefault().Value;
                // An absent mapping and an empty mapped value are handled the same way, because
                // IsNullOrEmpty covers null as well.
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    string validationMessage = Strings.TaxRule +" '" + invoiceStage.TaxRule.Code + "' is not mapped.";
                    if (!myobInvoice.ValidationErrors.Exists(a => a == validationMessage)) { myobInvoice.ValidationErrors.Add(validationMessage); }
                }
                else
                {
                    // The mapped value is compared with the string form of each MYOB tax code's
                    // TaxCodeID. The whole tax code list is fetched again for every stage line
                    // that gets this far.
                    MyobTaxCode mappedTaxCode = _myob.FetchAllTaxCodes().Where(t => t.TaxCodeID.ToString() == taxRuleMapping).FirstOrDefault();
                    if (mappedTaxCode == null)
                    {
                        string validationMessage = "MYOB tax code " + taxRuleMapping + " is not valid.";
                        if (!myobInvoice.ValidationErrors.Exists(a => a == validationMessage)) { myobInvoice.ValidationErrors.Add(validationMessage); }
                    }
                    else
                    {
                        // Reached only after a MYOB tax code's ID text equalled the mapping, so
                        // the same string is parsed here as the line's Guid. The stage's own rule
                        // description is kept next to the MYOB code.
                        invoiceLine.TaxCodeID = new Guid(taxRuleMapping);
                        invoiceLine.TaxCode = mappedTaxCode.Code;
                        invoiceLine.TaxRule = invoiceStage.TaxRule.Description;
                    }
                }
            }

            return invoiceLine;
        }

        /// <summary>
        /// Maps a contact to a MYOB customer tied to one Synergy invoice id. Null names become
        /// empty strings so the truncation below can run on them. CardID is copied from the contact
        /// as it is, with no prefix. Each street is Address1 alone when Address2 is null, otherwise
        /// Address1, a newline, then Address2; for example "1 Main St" and "Unit 4" give two lines.
        /// If the postal or home address object is missing, all five of its fields become empty
        /// strings.
        /// </summary>
        private MyobContact SynergyContactToMyobContact(Contact Contact, long SynergyInvoiceId, SyncSettings syncSettings)
        {
            MyobContact myobContact = new MyobContact()
            {
                SynergyInvoiceId = SynergyInvoiceId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name,
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName,
                LastName = Contact.LastName == null ? "" : Contact.LastName,
                IsIndividual = !Contact.IsCompany,
                ContactType = "Customer",
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                CardID = Contact.CardId,
                UseBillingAddress = Contact.UseAddress2,
                BillToStreet = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2 == null ? Contact.AddressPostal.Address1 : Contact.AddressPostal.Address1 + Environment.NewLine + Contact.AddressPostal.Address2,
                BillToCity = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                BillToState = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                BillToPostCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode,
                BillToCountry = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                BillToPhone1 = Contact.Phones.Phone,
                BillToPhone2 = Contact.Phones.Mobile,
                BillToEmail = Contact.Email,
                BillToWebsite = Contact.Website,
                AddressStreet = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2 == null ? Contact.AddressHome.Address1 : Contact.AddressHome.Address1 + Environment.NewLine + Contact.AddressHome.Address2,
                AddressCity = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                AddressState = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                AddressPostCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode,
                AddressCountry = Contact.AddressHome == null ? "" : Contact.AddressHome.Country
            };

            // When truncation is on, an individual's first name is cut to 20 and last name to 30,
            // and Name is rebuilt as "First Last". That allows up to 51 characters and replaces
            // the contact's original Name even when nothing was cut. A company keeps its Name, cut
            // to 50.
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (myobContact.IsIndividual)
                {
                    myobContact.FirstName = myobContact.FirstName.TruncateAndTrim(20);
                    myobContact.LastName = myobContact.LastName.TruncateAndTrim(30);
                    myobContact.Name = myobContact.FirstName + " " + myobContact.LastName;
                }
                else
                {
                    myobContact.Name = myobContact.Name.TruncateAndTrim(50);
                }
            }

            return myobContact;
        }

        /// <summary>
        /// Same mapping as the customer converter, but it produces a supplier tied to an expense
        /// id. The MYOB card id comes from the contact's StaffId, not its CardId.
        /// </summary>
        private MyobSupplier SynergyStaffToMyobContact(Contact Contact, long synergyExpenseId, SyncSettings syncSettings)
        {
            MyobSupplier myobContact = new MyobSupplier()
            {
                SynergyExpenseId = synergyExpenseId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name,
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName,
                LastName = Contact.LastName == null ? "" : Contact.LastName,
                IsIndividual = !Contact.IsCompany,
                SupplierType = "Supplier",
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                UseBillingAddress = Contact.UseAddress2,
                BillToStreet = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2 == null ? Contact.AddressPostal.Address1 : Contact.AddressPostal.Address1 + Environment.NewLine + Contact.AddressPostal.Address2,
                BillToCity = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                BillToState = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                BillToPostCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode,
                BillToCountry = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                BillToPhone1 = Contact.Phones.Phone,
                BillToPhone2 = Contact.Phones.Mobile,
                BillToEmail = Contact.Email,
                BillToWebsite = Contact.Website,
                AddressStreet = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2 == null ? Contact.AddressHome.Address1 : Contact.AddressHome.Address1 + Environment.NewLine + Contact.AddressHome.Address2,
                AddressCity = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                AddressState = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                AddressPostCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode,
                AddressCountry = Contact.AddressHome == null ? "" : Contact.AddressHome.Country
            };

            // Only update Card ID if it is not empty
            if (!String.IsNullOrWhiteSpace(Contact.StaffId))
            {
                // The supplier prefix is added only when it is missing, so running this again
                // gives the same result. For example, with prefix "S-", "123" becomes "S-123" and
                // "S-123" stays as it is. A blank StaffId leaves CardID at its default.
                if(Contact.StaffId != null && !Contact.StaffId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix))
                {
                    myobContact.CardID = syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + Contact.StaffId;
                }
                else
                {
                    myobContact.CardID = Contact.StaffId;
                }
            }

            // Same truncation rule as for customers: 20 and 30 for individuals with Name rebuilt,
            // 50 for companies.
            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (myobContact.IsIndividual)
                {
                    myobContact.FirstName = myobContact.FirstName.TruncateAndTrim(20);
                    myobContact.LastName = myobContact.LastName.TruncateAndTrim(30);
                    myobContact.Name = myobContact.FirstName + " " + myobContact.LastName;
                }
                else
                {
                    myobContact.Name = myobContact.Name.TruncateAndTrim(50);
                }

            }
            return myobContact;
        }

        /// <summary>
        /// Supplier conversion for a bill contact, tied to a Synergy bill id. It matches the staff
        /// version except that the card id comes from the contact's CardId.
        /// </summary>
        private MyobSupplier SynergyBillContactToMyobContact(Contact Contact, long synergyBillId, SyncSettings syncSettings)
        {
            MyobSupplier myobContact = new MyobSupplier()
            {
                SynergyBillId = synergyBillId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name,
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName,
                LastName = Contact.LastName == null ? "" : Contact.LastName,
                IsIndividual = !Contact.IsCompany,
                SupplierType = "Supplier",
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Description = Contact.Description,
                UseBillingAddress = Contact.UseAddress2,
                BillToStreet = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2 == null ? Contact.AddressPostal.Address1 : Contact.AddressPostal.Address1 + Environment.NewLine + Contact.AddressPostal.Address2,
                BillToCity = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                BillToState = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                BillToPostCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode,
                BillToCountry = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                BillToPhone1 = Contact.Phones.Phone,
                BillToPhone2 = Contact.Phones.Mobile,
                BillToEmail = Contact.Email,
                BillToWebsite = Contact.Website,
                AddressStreet = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2 == null ? Contact.AddressHome.Address1 : Contact.AddressHome.Address1 + Environment.NewLine + Contact.AddressHome.Address2,
                AddressCity = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                AddressState = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                AddressPostCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode,
                AddressCountry = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
            };


            // Only update Card ID if it is not empty
            if (!String.IsNullOrWhiteSpace(Contact.CardId))
            {
                // The same prefix rule as for staff: the prefix is added once when missing, and a
                // blank CardId leaves CardID unset.
                if(Contact.CardId != null && !Contact.CardId.StartsWith(syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix))
                {
                    myobContact.CardID = syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix + Contact.CardId;
                }
                else
                {
                    myobContact.CardID = Contact.CardId;
                }
            }

            if (syncSettings.ContactSyncSettings.ContactNameTruncated)
            {
                if (myobContact.IsIndividual)
                {
                    myobContact.FirstName = myobContact.FirstName.TruncateAndTrim(20);
                    myobContact.LastName = myobContact.LastName.TruncateAndTrim(30);
                    myobContact.Name = myobContact.FirstName + " " + myobContact.LastName;
                }
                else
                {
                    myobContact.Name = myobContact.Name.TruncateAndTrim(50);
                }

            }
            return myobContact;
        }

        /// <summary>
        /// Returns only the Synergy payments that MYOB does not yet hold. A payment counts as held
        /// when a MYOB payment has the same amount, date and invoice number, since there is no
        /// shared id. The returned payments are then filled in by PopulatePaymentValues.
        /// </summary>
        private List<MyobPayment> GetPaymentsForExport(
            long OrganisationId, 
            SyncSettings MyobSyncSettings, 
            List<InvoicePayment> synergyInvoicePayments, 
            List<MyobInvoice> ExistingInvoicesAtMyob, 
            List<MyobPayment> ExistingPaymentAtMyob,
            List<ConnectSkippedRecord> skippedRecords,
            List<MyobInvoice> invoicesToExport,
            DateTime myobLockDate,
            List<MyobContact> contactsToExport,
            List<MyobAccount> existingAccountsAtMyob
            )
        {
            List<MyobPayment> PaymentsToExport = new List<MyobPayment>();

            // Both record types are cast to int, so the match is on the numeric value of the
            // InvoicePayment type. Payments the user has marked as skipped are removed before any
            // matching.
            var skippedPaymentIds = skippedRecords.Where(s => (int)s.RecordDataType == (int)RecordDataType.InvoicePayment).Select(s => s.RecordId).ToList();
            synergyInvoicePayments = synergyInvoicePayments.Where(p => !skippedPaymentIds.Contains(p.Id)).ToList();

            // Filter payments
            if (MyobSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                // The payments' invoices go through the same invoice filter. Payments are then
                // kept by invoice number, so a payment survives whenever any kept invoice has its
                // number.
                List<Invoice> paymentInvoices = synergyInvoicePayments.Select(p => p.Invoice).ToList();
                List<Invoice> filteredInvoices = FilterInvoices(OrganisationId, MyobSyncSettings.InvoiceSyncSettings.FilteringOptions, paymentInvoices);
                List<string> filteredInvoiceNumbers = filteredInvoices.Select(i => i.InvoiceNumber).Distinct().ToList();
                synergyInvoicePayments = synergyInvoicePayments.Where(p => filteredInvoiceNumbers.Contains(p.Invoice.InvoiceNumber)).ToList();
            }

            // See which payments need to be exported
            foreach (InvoicePayment payment in synergyInvoicePayments)
            {
                // Any payment with no equal amount, date and invoice number at MYOB is new and is
                // exported straight away.
                MyobPayment correspondingPayment = ExistingPaymentAtMyob.Where(p => p.Amount == payment.AmountIncTax && p.Date == payment.Date && p.InvoiceNumber == payment.Invoice.InvoiceNumber).FirstOrDefault();
                if (correspondingPayment == null)
                {
                    PaymentsToExport.Add(SynergyInvoicePaymentToMyobPayment(payment));
                }
                else
                {
                    // Identical payments are handled by counting. For example, Synergy has three
                    // payments of 100 on the same date for one invoice and MYOB has one. The first
                    // gives 3 > 1 + 0 and is added; the second gives 3 > 1 + 1 and is added; the
                    // third gives 3 > 1 + 2, which is false, so it is not added. Only the
                    // shortfall of two is exported. The Synergy count is taken over the
                    // already-filtered list.
                    int synergyCount = synergyInvoicePayments.Where(a => a.AmountIncTax == correspondingPayment.Amount
                                                && a.Date == correspondingPayment.Date
                                                && a.Invoice.InvoiceNumber == correspondingPayment.InvoiceNumber).Count();

                    int MyobCount = ExistingPaymentAtMyob.Where(a => a.Amount == payment.AmountIncTax
                                                && a.Date == payment.Date
                                                && a.InvoiceNumber == payment.Invoice.InvoiceNumber).Count();

                    int ExportCount = PaymentsToExport.Where(a => a.Amount == payment.AmountIncTax
                                                && a.Date == payment.Date
                                                && a.InvoiceNumber == payment.Invoice.InvoiceNumber).Count();

                    if (synergyCount > MyobCount + ExportCount)
                        PaymentsToExport.Add(SynergyInvoicePaymentToMyobPayment(payment));
                }
            }

            // Values are filled in only when there is something to send, and the returned list
            // takes the place of the working list.
            if (PaymentsToExport.Count > 0) {
                PaymentsToExport = PopulatePaymentValues(
                    MyobSyncSettings, 
                    PaymentsToExport,
                    ExistingInvoicesAtMyob,
                    skippedRecords,
                    invoicesToExport,
                    myobLockDate,
                    contactsToExport,
                    existingAccountsAtMyob
                    );
            }

            return PaymentsToExport;
        }


        /// <summary>
        /// Checks payments coming from MYOB against the Synergy invoice whose Id equals the
        /// payment's SynergyInvoiceId. Errors go onto each payment's ValidationErrors, and the same
        /// list object is returned. A payment with no matching invoice gets no checks and no
        /// message.
        /// </summary>
        private List<MyobPayment> PopulateImportPaymentValues(List<MyobPayment> importPayments, List<Invoice> synergyInvoices)
        {
            foreach (MyobPayment payment in importPayments)
            {
                Invoice invoice = synergyInvoices.Where(i => i.Id == payment.SynergyInvoiceId).FirstOrDefault();
                if (invoice != null)
                {
                    // Only an amount strictly above the invoice's inc-tax owing amount is
                    // rejected. For example, owing 50.00 with payment 80.00 adds a message, while
                    // a payment of exactly 50.00 passes. The "C" format uses the current culture's
                    // currency style.
                    if (invoice.OwingIncTax < payment.Amount)
                    {
                        string sValidationMessage = "MYOB Payment amount of " + payment.Amount.ToString("C") + " is greater than the than Synergy invoice owing amount of " + invoice.OwingIncTax.ToString("C") + ".";
                        if (!payment.ValidationErrors.Exists(b => b == sValidationMessage)) { payment.ValidationErrors.Add(sValidationMessage); }
                    }

                    // Full DateTime values are compared, so a payment dated on the invoice day
                    // passes unless its time part is earlier. Repeated identical messages are
                    // added only once.
                    if (payment.Date < invoice.Date)
                    {
                        string sValidationMessage = "MYOB payment date " + payment.Date.ToShortDateString() + " cannot be earlier than the Synergy invoice date " + invoice.Date.ToShortDateString() + ".";
                        if (!payment.ValidationErrors.Exists(b => b == sValidationMessage)) { payment.ValidationErrors.Add(sValidationMessage); }
                    }

                }
            }

            return importPayments;
        }
    }
}
