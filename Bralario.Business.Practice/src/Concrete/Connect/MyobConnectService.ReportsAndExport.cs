/*
 * Builds contact reports and export data between the app's own records and MYOB for one
 * organisation user. RunContactReport merges MYOB customers and suppliers, lists the local
 * contacts whose name or ABN differs from a matching MYOB card, and marks the report as run.
 * GetMyobExportData loads local invoices, payments, bills and expenses from the settings' export
 * date, fetches the matching MYOB records, then calls the per-type export builders in a fixed
 * order. Earlier results such as contacts, invoices and suppliers feed the later steps. The
 * private helpers fill job and category IDs on MYOB lines and save imported MYOB payments one by
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Models.Connect;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Models;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        #region Reports

        #region Contacts

        /// <summary>
        /// Compares every local contact with the MYOB cards that isMatch accepts and returns only
        /// the pairs that disagree, then records that the report has been run for these connect
        /// settings.
        /// </summary>
        public ContactReportData RunContactReport(OrganisationUser organisationUser, long connectSettingsId)
        {
            // The MYOB client is set up for this user before any fetch, because the fetches below
            // rely on it.
            _myob.InitialiseUser(organisationUser);
            var myobCustomers = _myob.FetchAllCustomers();
            // Remove all AR contacts that aren't a customer.
            if (myobCustomers.Any())
            {
                // An empty list is left as it is; otherwise only cards flagged as customers
                // remain.
                myobCustomers = myobCustomers.Where(c => c.IsCustomer).ToList();
            }

            var myobSuppliers = _myob.FetchAllSuppliers();
            // Remove all AP contacts that aren't a supplier.
            if (myobSuppliers.Any())
            {
                myobSuppliers = myobSuppliers.Where(s => s.IsSupplier).ToList();
            }

            // Customers and suppliers go into one list sorted by name, so the matching below
            // checks both kinds.
            var myobContacts = myobCustomers.Concat(myobSuppliers).OrderBy(c => c.Name).ToList();

            var synergyContacts = this._contactsService.All(organisationUser.Id);
            var contacts = new List<ContactData>();

            foreach (var synergyContact in synergyContacts)
            {
                // One local contact can match several MYOB cards and so produce several rows; a
                // contact with no match produces none.
                foreach (var myobContact in myobContacts.Where(c => c.isMatch(synergyContact)).ToList())
                {
                    // A row is added only when the name or the ABN differs, so fully matching
                    // pairs are left out of the report.
                    if (synergyContact.Name != myobContact.Name || synergyContact.ABN != myobContact.ABN)
                    {
                        var contact = new ContactData
                        {
                            SynergyUniqueId = synergyContact.IsStaff ? synergyContact.StaffId : synergyContact.CardId,
                            SynergyContactName = synergyContact.Name,
                            SynergyAbn = synergyContact.ABN,
                            ExternalUniqueId = myobContact.CardID,
                            ExternalContactName = myobContact.Name,
                            ExternalAbn = myobContact.ABN
                        };
                        contacts.Add(contact);
                    }
                }
            }

            // The run flag is stored before returning, and the returned data reports the same
            // flag.
            SetContactReportRun(organisationUser.Id, connectSettingsId, true);

            return new ContactReportData
            {
                ContactReportRun = true,
                Contacts = contacts
            };
        }

        #endregion

        #region Jobs

        /// <summary>
        /// For each job with no validation errors, fills JobID on invoice lines that name that
        /// job's number and still have an empty JobID. Description-only lines and lines without a
        /// Job are skipped. Only empty IDs are filled, so if two valid jobs share a number, the
        /// first in the list sets the ID and the second leaves it unchanged.
        /// </summary>
        private void UpdateInvoicesWithJobId(List<MyobJob> jobs, List<MyobInvoice> invoices)
        {
            jobs.ForEach(p =>
            {
                if (p.ValidationErrors.Count == 0)
                {
                    invoices.ForEach(i =>
                    {
                        // Invoices with null or empty Lines are skipped, so the filter never runs
                        // on a null list.
                        if (i.Lines != null && i.Lines.Count > 0)
                        {
                            i.Lines.Where(line =>
                                !line.DescriptionOnly
                                && line.Job != null
                                && line.Job.Number == p.Number
                                && line.JobID == System.Guid.Empty)
                                .ToList()
                                .ForEach(line => { line.JobID = p.JobId; });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Works the same way as the invoice version, but on bill lines: each valid job's JobId
        /// goes to lines that match its number and have no JobID yet.
        /// </summary>
        private void UpdateMyobBillsWithJobId(List<MyobJob> jobs, List<MyobBill> bills)
        {
            jobs.ForEach(p =>
            {
                if (p.ValidationErrors.Count == 0)
                {
                    bills.ForEach(i =>
                    {
                        if (i.Lines != null && i.Lines.Count > 0)
                        {
                            i.Lines.Where(line =>
                                    !line.DescriptionOnly
                                    && line.Job != null
                                    && line.Job.Number == p.Number
                                    && line.JobID == System.Guid.Empty)
                                .ToList()
                                .ForEach(line => { line.JobID = p.JobId; });
                        }
                    });
                }
            });
        }

        #endregion

        #region Category

        /// <summary>
        /// Sets the invoice's category only when the tracking mapping has a "myobCategory" entry
        /// and at least one MYOB category was fetched; otherwise the invoice is left unchanged.
        /// </summary>
        private void UpdateMyobInvoiceWithCategory(MyobInvoice invoice, SyncSettings syncSettings, List<MyobCategory> myobCategories)
        {
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.ContainsKey("myobCategory"))
            {
                // Get mapped data.
                var trackingSettings =
                    syncSettings.TrackingCategorySettings.TrackingCategoryMapping["myobCategory"];

                if (myobCategories.Count > 0)
                {
                    // Get the synergy mapped option field and value.
                    Dictionary<string, string> options = trackingSettings.Options;

                    // Only this option id is handled here; any other id leaves the invoice's
                    // category as it was.
                    if (trackingSettings.SynergyTrackingOptionId == 117)
                    {
                        // Use standard office.

                        if (options.ContainsValue(invoice.SynergyOfficeId.ToString()))
                        {
                            // The options map category keys to office ids, so this is a reverse
                            // lookup: the first key whose value equals the invoice's office id is
                            // parsed as the category Guid. Guid.Parse throws if that key is not in
                            // Guid form.
                            invoice.CategoryID = Guid.Parse(options.FirstOrDefault(o => o.Value == invoice.SynergyOfficeId.ToString()).Key);
                            // Find returns null when no fetched category has this id, so
                            // CategoryID can be set while Category stays null.
                            invoice.Category = myobCategories.Find(c => c.CategoryId == invoice.CategoryID);
                        }
                    }
                }
            }
        }

        #endregion

        #region Payments

        /// <summary>
        /// Saves each MYOB payment as a local invoice payment and writes the new Id back to it.
        /// Every item is returned, whether it was saved or failed; a failure carries the exception
        /// message in ValidationErrors.
        /// </summary>
        private List<MyobPayment> ImportPayments(long OrganisationId, List<MyobPayment> PaymentsToImport)
        {
            var PaymentsResult = new List<MyobPayment>();                                                   

            foreach (var paymentItem in PaymentsToImport)
            {
                InvoicePayment importedPayment;                              

                try
                {
                    // Payment types are read from the database again for every payment inside the
                    // loop.
                    var paymentTypes = _db.PaymentTypes.All(OrganisationId).ToList();
                    var paymentType = paymentTypes.Find(a => a.Description == paymentItem.PaymentMethod);

                    if (paymentType == null)
                    {
                        // An unknown payment method falls back to the "Other" type. If that type
                        // is missing too, paymentType.Id below throws, and the catch records the
                        // error against this payment.
                        paymentType = paymentTypes.Find(a => a.Description == "Other");
                    }

                    var importPayment = new InvoicePayment
                    {
                        OrganisationId = OrganisationId,
                        InvoiceId = paymentItem.SynergyInvoiceId,
                        Date = paymentItem.Date,
                        AmountIncTax = paymentItem.Amount,
                        Note = paymentItem.Memo == null ? " - Imported From MYOB - " : paymentItem.Memo,
                        PaymentType = paymentType,
                        PaymentTypeId = paymentType.Id,
                        Source = "MYOB",
                        SourceReference = paymentItem.SourceReference,
                        SourceAmountIncTax = paymentItem.SourceAmountIncTax,
                        SourceDate = paymentItem.Date
                    };

                    importedPayment = this._InvoicesService.CreatePayment(importPayment);

                    paymentItem.SynergyPaymentID = importedPayment.Id;

                }
                catch (Exception ex)
                {
                    paymentItem.ValidationErrors.Add($"{ex.Message}");
                    // The failed payment's unsaved changes go, so the next payment's save does not store it.
                    _db.Reset();
                }

                // The item is added after either outcome, so the result has one entry per input,
                // in the same order.
                PaymentsResult.Add(paymentItem);
            }                      

            return PaymentsResult;

        }

        #endregion

        #region Export

        /// <summary>
        /// Gathers everything to sync for one connect setting and returns it in a single
        /// MyobExportData object. The steps run in a set order because contacts feed the invoice,
        /// credit and payment steps, invoices feed credits and payments, and suppliers feed bills
        /// and expenses.
        /// </summary>
        public MyobExportData GetMyobExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData)
        {
            var connectData = new MyobExportData();

            var synergyPayments = new List<Bralario.Models.Invoice>();
            List<MyobInvoice> myobInvoices = new List<MyobInvoice>();
            List<MyobPayment> paymentsToImport = new List<MyobPayment>();
            List<MyobContact> myobContacts = new List<MyobContact>();
            List<MyobJob> myobJobs = new List<MyobJob>();
            List<Bralario.Models.InvoicePayment> synergyInvoicePayments;
            
            List<Bralario.Models.Bill> synergyBills = new List<Bralario.Models.Bill>();
            List<Bralario.Models.Transaction> synergyExpenses = new List<Bralario.Models.Transaction>();
            List<MyobBill> myobBills = new List<MyobBill>();

            List<MyobContact> myobSuppliers = new List<MyobContact>();
            List<MyobAccount> myobAccounts = new List<MyobAccount>();

            _myobTimer = new MeasureDuration($"MyobExportData OrgId:{OrganisationId}", true);
            _myobTimer.Start();

            var settings = GetSyncSettings(OrganisationId, ConnectSettingId);

            // Always sync contacts if syncing anything.
            settings.ContactSyncSettings.SynergyIsMaster = true;

            // ExportDate is copied from the settings here, because the skipped-record lookup below
            // reads it from connectData.
            connectData.ExportDate = settings.ExportFromDate;

            _myob.InitialiseUser(organisationUser);
            _myobTimer.ProgressMs("Setup complete");

            // Tokens are refreshed before the first MYOB call in this method.
            _myob.RefreshTokensIfExpired(organisationUser);

            // Invoices
            var synergyInvoices = _Invoices.GetAllFromDateForConnect(OrganisationId, settings.ExportFromDate).ToList();
            _myobTimer.ProgressMs("Get TS Invoices");

            foreach (var invoice in synergyInvoices)
            {
                // Stages are sorted by Sort so that later steps read them in that order.
                if (invoice.InvoiceStages.Count() > 0)
                {
                    invoice.InvoiceStages = invoice.InvoiceStages.OrderBy(p => p.Sort).ToList();
                }
            }
            _myobTimer.ProgressMs("Order invoice stages");

            synergyInvoicePayments = _invoicePayments.GetAllFromDateForConnect(OrganisationId, settings.ExportFromDate).ToList();
            _myobTimer.ProgressMs("Get TS invoice payments");

            // Bills
            if (settings.BillSyncSettings.ExportBills)
            {
                synergyBills = this._bills.GetAllFromDateForConnect(OrganisationId, settings.ExportFromDate).ToList();
            }
            _myobTimer.ProgressMs("Get TS bills");

            // Expenses
            if (settings.ExpenseSyncSettings.ExportExpenses)
            {
                synergyExpenses = this._transactions.GetExpensesForConnectExportExtraIncludes(OrganisationId, settings.ExportFromDate).ToList();
            }
            _myobTimer.ProgressMs("Get TS expenses");

            var synergyInvoicesToExport = new List<Bralario.Models.Invoice>();
            var synergyCreditNotesToExport = new List<Bralario.Models.Invoice>();
            foreach (var i in synergyInvoices)
            {
                // Type "I" always counts as an invoice, while "R" and "W" count as invoices only
                // when TotalExTax is above zero. Every other case goes to credit notes: for
                // example, an "R" of -50 or a "W" of 0 becomes a credit note.
                if (i.InvoiceType == "I" || (i.InvoiceType == "R" && i.TotalExTax > 0) || (i.InvoiceType == "W" && i.TotalExTax > 0))
                {
                    synergyInvoicesToExport.Add(i);
                }
                else
                {
                    synergyCreditNotesToExport.Add(i);
                }
            }
            _myobTimer.ProgressMs("Get TS invoices and credits for export");
            // Fetch any existing payments to help prevent duplicates.
            // Payments
            
            var lockDate = this._myob.GetLockDate();

            // The lock date is read once and passed to the invoice, credit, payment, bill and
            // expense steps.
            _myobTimer.ProgressMs("Fetch myob lock date");

            // Fetch any skipped records.
            var skippedRecords = GetSkppedRecordsByDate(OrganisationId, ConnectSettingId, connectData.ExportDate);
            _myobTimer.ProgressMs("Get TS skipped records");


            // MYOB payments are fetched whether or not importing is on, because payment export
            // also uses them.
            paymentsToImport = this._myob.FetchPaymentsFromDate(settings.ExportFromDate);

            _myobTimer.ProgressMs("Myob fetch payments completed");

            if (settings.PaymentSyncSettings.ImportPayments)
            {
                connectData.ImportPayments = GetPaymentsForImport(OrganisationId, settings, synergyInvoicePayments, paymentsToImport, skippedRecords);                               
            }

            _myobTimer.ProgressMs("Get payments for import");

            // Contacts
            myobContacts = _myob.FetchAllCustomers();
            _myobTimer.ProgressMs("Myob fetch contacts completed");
            // The contact result must exist before the invoice, credit and payment steps, which
            // all receive it.
            connectData.ExportContacts = GetContactsForExport(OrganisationId, settings, synergyInvoices, skippedRecords, synergyInvoicePayments, myobContacts);
            _myobTimer.ProgressMs("Get TS contacts for export");

            // Invoices
            myobInvoices = this._myob.FetchInvoicesFromDate(settings.ExportFromDate);
            _myobTimer.ProgressMs("fetch invoices completed");
            myobJobs = this._myob.FetchAllJobs();
            _myobTimer.ProgressMs("Myob fetch jobs completed");
            connectData.ExportInvoices = GetInvoicesForExport(OrganisationId, settings, synergyInvoicesToExport, myobInvoices, skippedRecords, lockDate, connectData.ExportContacts, myobJobs);
            _myobTimer.ProgressMs("Get TS invoices for export");
            // Credits
            connectData.ExportCredits = GetCreditNotesForExport(OrganisationId, settings, synergyCreditNotesToExport, myobInvoices, skippedRecords, connectData.ExportInvoices, lockDate, connectData.ExportContacts, myobJobs);
            _myobTimer.ProgressMs("Get TS credit notes for export");
            if (settings.PaymentSyncSettings.ExportPayments)
            {
                // Payment accounts are fetched only when payments are being exported.
                myobAccounts = this._myob.FetchPaymentAccounts();
                _myobTimer.ProgressMs("Myob fetch accounts completed");
                // Payments
                connectData.ExportPayments = GetPaymentsForExport(OrganisationId, settings, synergyInvoicePayments, myobInvoices, paymentsToImport, skippedRecords, connectData.ExportInvoices, lockDate, connectData.ExportContacts, myobAccounts);
            }
            _myobTimer.ProgressMs("Get TS payments for export");

            // Suppliers and MYOB bills are fetched when either bills or expenses are exported,
            // since both of those steps take myobBills and the supplier result. When neither is
            // on, ExportSuppliers keeps whatever value MyobExportData starts with.
            if (settings.BillSyncSettings.ExportBills || settings.ExpenseSyncSettings.ExportExpenses)
            {
                myobSuppliers = this._myob.FetchAllSuppliers();
                _myobTimer.ProgressMs("Myob fetch suppliers completed");

                myobBills = this._myob.FetchBillsFromDate(settings.ExportFromDate);
                _myobTimer.ProgressMs("Myob fetch bills completed");

                // Suppliers
                connectData.ExportSuppliers = GetSuppliersForExport(OrganisationId, settings, synergyExpenses, synergyBills, skippedRecords, myobSuppliers);
                _myobTimer.ProgressMs("Get TS supplier for export");
            }

            // Tokens are checked again before the bill and expense steps, which come after several
            // MYOB fetches.
            RefreshTokensIfExpired(organisationUser);

            // Bills
            if (settings.BillSyncSettings.ExportBills)
            {
                connectData.ExportBills = GetBillsForExport(OrganisationId, synergyBills, myobBills, settings, skippedRecords, ConnectSettingId, lockDate, connectData.ExportSuppliers, myobJobs);
            }
            _myobTimer.ProgressMs("Get TS bills for export");

            // Expenses
            if (settings.ExpenseSyncSettings.ExportExpenses)                               
            {
                // Expenses are compared against MYOB bills, the same list the bill step uses.
                connectData.ExportExpenses = GetExpensesForExport(OrganisationId, synergyExpenses, myobBills, settings, skippedRecords, ConnectSettingId, lockDate, connectData.ExportSuppliers, myobJobs);   
            }

            // The timer is stopped only on this path; if a step throws, the method leaves without
            // reaching this line.
            _myobTimer.Stop();

            return connectData;
        }

        #endregion

        #endregion
    }
}
