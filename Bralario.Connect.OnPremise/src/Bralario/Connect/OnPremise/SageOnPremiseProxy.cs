/*
 * Connects to one company of the on-site accounts package and moves records in both directions
 * between it and StdConnect objects. Reads go through Records, which walks a single reused record
 * object, and through Text, Amount and Date, which read one field each. Writes create a record
 * object, then call AddNew, Set for each field, and Update. Every such access passes the Workspace
 * property, so Connect or ChooseConnectivity must succeed first, and a new Connect closes the
 * previous company. New account references, invoice numbers and header numbers are derived from
 * what the ledger holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bralario.Connect.DTOs;
using Bralario.Data.QBO.Entities;
using SageDataObject260;

namespace Bralario.Connect.OnPremise
{
    /// <summary>
    /// Reads and writes one company of the on-site accounts package through its data objects: the
    /// engine, a workspace (IWorkSpace) connected to the company's data folder, and the record
    /// objects the workspace creates, which are late bound as over IDispatch. Records are mapped
    /// to and from the StdConnect entities the cloud side uses. Nothing is read before Connect (or
    /// ChooseConnectivity); Dispose closes the connection.
    /// </summary>
    public class SageOnPremiseProxy : IDisposable
    {
        /// <summary>
        /// Customer (SalesRecord) and supplier (PurchaseRecord) records keep Synergy's unique id in
        /// this analysis field, so the cloud side can match its contacts.
        /// </summary>
        private const string UNIQUE_ID_FIELD = "ANALYSIS_1";

        /// <summary>
        /// Stock code the package uses for a text-only line.
        /// </summary>
        private const string MESSAGE_LINE_CODE = "M";

        /// <summary>
        /// Used only by Connect, to log each connection attempt.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created on first use by Engine and kept for the proxy's lifetime; CloseConnection and
        /// Dispose leave it in place.
        /// </summary>
        private SDOEngine _engine;
        private IWorkSpace _workspace;
        /// <summary>
        /// True only between a successful Connect and CloseConnection. Workspace checks this flag,
        /// not _workspace, before any record access.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Lazy, so a proxy that never connects never creates an engine.
        /// </summary>
        private SDOEngine Engine
        {
            get
            {
                if (_engine == null)
                {
                    _engine = new SDOEngine();
                }
                return _engine;
            }
        }

        /// <summary>
        /// Opens the company whose data folder is path. Throws when the package refuses the path
        /// or the credentials.
        /// </summary>
        public void Connect(string path, string userName, string password, SageVersion sageVersion)
        {
            // The password is not written to the log.
            Logger.Info($"Connecting to {path} as {userName}, Sage version {ConnectWindowsService.GetSageVersion(sageVersion)}");
            // Drops any earlier company first, so a failed reconnect leaves the proxy disconnected
            // rather than still on the old company.
            CloseConnection();
            // Each call adds a new workspace to the engine's collection.
            _workspace = (IWorkSpace)Engine.Workspaces.Add("SynergyConnect" + ConnectWindowsService.GetSageVersion(sageVersion));
            // Connect reports refusal through its return value. The workspace is cleared before
            // throwing, so _connected stays false and Workspace keeps refusing access.
            if (!_workspace.Connect(path, userName, password, "SynergyConnect"))
            {
                _workspace = null;
                throw new Exception($"Could not connect to the Sage company at {path} as {userName}");
            }
            _connected = true;
        }

        /// <summary>
        /// Asks the user for the install location, the security key and the Sage credentials, lets
        /// the package choose the company in that install location and connects to it. The proxy
        /// stays connected, so the caller can read from the chosen company.
        /// </summary>
        public void ChooseConnectivity(string basePath, out string selectedPath, out string companyName, out string userName, out string password, out string guid, out string newBasePath, SageVersion sageVersion)
        {
            // When the dialog is cancelled, the method throws before any out value is set and
            // before any connection is made.
            var result = UI.ShowDialog(basePath);
            if (!result.Success)
            {
                throw new Exception("Configuration was cancelled");
            }
            newBasePath = result.SageInstallationLocation;
            guid = result.Guid;
            userName = result.UserName;
            password = result.Password;
            // The path the package returns becomes selectedPath and is the folder Connect opens.
            selectedPath = Engine.SelectCompany(newBasePath);
            Connect(selectedPath, userName, password, sageVersion);
            // Read after connecting; if the company has no setup record, GetCompanyInfo throws
            // while the proxy stays connected.
            companyName = GetCompanyInfo().CompanyName;
        }

        public StdConnectCompanyInfo GetCompanyInfo()
        {
            // FirstOrDefault stops the walk after the first record, and NAME is read before
            // anything moves the shared record object.
            var setup = Records("SetupData").FirstOrDefault();
            if (setup == null)
            {
                throw new Exception("The company has no setup record");
            }
            return new StdConnectCompanyInfo()
            {
                CompanyName = Text(setup, "NAME")
            };
        }

        #region Contacts and suppliers
        /// <summary>
        /// All fields are read inside the loop body because Records hands back the same object each
        /// time; collecting the records first and reading them later would not give each record's
        /// own values.
        /// </summary>
        public List<StdConnectContact> GetContacts()
        {
            var contacts = new List<StdConnectContact>();
            foreach (var record in Records("SalesRecord"))
            {
                var contact = new StdConnectContact() { IsCustomer = true };
                ReadContact(record, contact.BillAddr, contact.ShipAddr, out string accountRef, out string companyName, out Name name, out string email, out string phone, out string phone2, out string fax, out string web, out string uniqueId);
                contact.QboId = accountRef;
                contact.CompanyName = companyName;
                contact.DisplayName = companyName;
                contact.FirstName = name.FirstName;
                contact.MiddleName = name.MiddleName;
                contact.LastName = name.LastName;
                // IsCompany and DisplayName both come from NAME, so an account with an empty NAME
                // gets IsCompany false and its person name only from CONTACT_NAME.
                contact.IsCompany = !string.IsNullOrEmpty(companyName);
                contact.Email = email;
                contact.Phone = phone;
                contact.AlternatePhone = phone2;
                contact.Fax = fax;
                contact.WebSiteAddress.URI = web;
                contact.SynergyUniqueId = uniqueId;
                contacts.Add(contact);
            }
            return contacts;
        }

        /// <summary>
        /// Mirrors GetContacts over PurchaseRecord, filling the same fields on a supplier.
        /// </summary>
        public List<StdConnectSupplier> GetSuppliers()
        {
            var suppliers = new List<StdConnectSupplier>();
            foreach (var record in Records("PurchaseRecord"))
            {
                var supplier = new StdConnectSupplier() { IsSupplier = true };
                ReadContact(record, supplier.BillAddr, supplier.ShipAddr, out string accountRef, out string companyName, out Name name, out string email, out string phone, out string phone2, out string fax, out string web, out string uniqueId);
                supplier.QboId = accountRef;
                supplier.CompanyName = companyName;
                supplier.DisplayName = companyName;
                supplier.FirstName = name.FirstName;
                supplier.MiddleName = name.MiddleName;
                supplier.LastName = name.LastName;
                supplier.IsCompany = !string.IsNullOrEmpty(companyName);
                supplier.Email = email;
                supplier.Phone = phone;
                supplier.AlternatePhone = phone2;
                supplier.Fax = fax;
                supplier.WebSiteAddress.URI = web;
                supplier.SynergyUniqueId = uniqueId;
                suppliers.Add(supplier);
            }
            return suppliers;
        }

        /// <summary>
        /// Adds a customer account. The account reference is the contact's QboId when given, else
        /// one made from its name; it is written back to QboId.
        /// </summary>
        public void CreateContact(StdConnectContact contact)
        {
            var name = new Name() { FirstName = contact.FirstName, MiddleName = contact.MiddleName, LastName = contact.LastName };
            // The second phone field takes AlternatePhone, or Mobile when that is null. A null
            // QboId makes WriteContact generate a reference.
            contact.QboId = WriteContact("SalesRecord", contact.QboId, DisplayNameOf(contact.DisplayName, contact.CompanyName, name), name, contact.Email, contact.Phone, contact.AlternatePhone ?? contact.Mobile, contact.Fax, contact.WebSiteAddress?.URI, contact.SynergyUniqueId, contact.BillAddr, contact.ShipAddr);
        }

        /// <summary>
        /// Adds a supplier account, with the same rules as CreateContact.
        /// </summary>
        public void CreateSupplier(StdConnectSupplier supplier)
        {
            var name = new Name() { FirstName = supplier.FirstName, MiddleName = supplier.MiddleName, LastName = supplier.LastName };
            supplier.QboId = WriteContact("PurchaseRecord", supplier.QboId, DisplayNameOf(supplier.DisplayName, supplier.CompanyName, name), name, supplier.Email, supplier.Phone, supplier.AlternatePhone ?? supplier.Mobile, supplier.Fax, supplier.WebSiteAddress?.URI, supplier.SynergyUniqueId, supplier.BillAddr, supplier.ShipAddr);
        }

        private static string DisplayNameOf(string displayName, string companyName, Name name)
        {
            // Whitespace-only counts as missing: DisplayName " " with CompanyName "Acme" gives
            // "Acme". When both are blank, the person's name text is used.
            if (!string.IsNullOrWhiteSpace(displayName)) return displayName;
            if (!string.IsNullOrWhiteSpace(companyName)) return companyName;
            return name.ToString();
        }

        private void ReadContact(object record, StdConnectPhysicalAddress billAddr, StdConnectPhysicalAddress shipAddr, out string accountRef, out string companyName, out Name name, out string email, out string phone, out string phone2, out string fax, out string web, out string uniqueId)
        {
            accountRef = Text(record, "ACCOUNT_REF");
            companyName = Text(record, "NAME");
            name = Name.Parse(Text(record, "CONTACT_NAME"));
            email = Text(record, "E_MAIL");
            phone = Text(record, "TELEPHONE");
            phone2 = Text(record, "TELEPHONE_2");
            fax = Text(record, "FAX");
            web = Text(record, "WEB_ADDRESS");
            uniqueId = Text(record, UNIQUE_ID_FIELD);
            ReadAddress(record, "ADDRESS_", billAddr);
            ReadAddress(record, "DEL_ADDRESS_", shipAddr);
            // Only the billing address gets COUNTRY_CODE; the shipping address's Countrycode is
            // not touched.
            billAddr.Countrycode = Text(record, "COUNTRY_CODE");
        }

        private string WriteContact(string objectName, string accountRef, string displayName, Name name, string email, string phone, string phone2, string fax, string web, string uniqueId, StdConnectPhysicalAddress billAddr, StdConnectPhysicalAddress shipAddr)
        {
            // All existing references are collected, ignoring letter case, before the new record
            // object is made, so this walk is finished by the time writing starts.
            var existing = new HashSet<string>(Records(objectName).Select(record => Text(record, "ACCOUNT_REF")), StringComparer.OrdinalIgnoreCase);
            // A blank reference is generated from the display name. A given reference that already
            // exists, in any letter case, throws before anything is written.
            if (string.IsNullOrEmpty(accountRef))
            {
                accountRef = NewAccountRef(displayName, existing);
            }
            else if (existing.Contains(accountRef))
            {
                throw new Exception($"Account {accountRef} already exists");
            }
            // A fresh record object, separate from the one the Records walk used.
            object record = Workspace.CreateObject(objectName);
            AddNew(record);
            Set(record, "ACCOUNT_REF", accountRef);
            Set(record, "NAME", displayName);
            Set(record, "CONTACT_NAME", name.ToString());
            Set(record, "E_MAIL", email);
            Set(record, "TELEPHONE", new PhoneNumber(phone).ToString());
            Set(record, "TELEPHONE_2", new PhoneNumber(phone2).ToString());
            Set(record, "FAX", new PhoneNumber(fax).ToString());
            Set(record, "WEB_ADDRESS", web);
            Set(record, UNIQUE_ID_FIELD, uniqueId);
            WriteAddress(record, "ADDRESS_", billAddr);
            WriteAddress(record, "DEL_ADDRESS_", shipAddr);
            // Taken from the billing address; a null billAddr stores a null country code, and
            // WriteAddress skips null addresses.
            Set(record, "COUNTRY_CODE", billAddr?.Countrycode);
            // Update stores the record filled since AddNew; the reference is returned only after
            // that.
            Update(record);
            return accountRef;
        }

        /// <summary>
        /// An account reference of up to eight characters: the first six letters or digits of the
        /// name and a two-digit number, e.g. "Acme Ltd" gives ACMELT01.
        /// </summary>
        private static string NewAccountRef(string name, HashSet<string> existing)
        {
            // When the name has no letters or digits, or is null, the stem falls back to ACC,
            // giving ACC01 for the first such account.
            var stem = new string((name ?? "").ToUpperInvariant().Where(char.IsLetterOrDigit).Take(6).ToArray());
            if (stem.Length == 0) stem = "ACC";
            // Tries suffixes 01 to 99 in order and takes the first one not in existing. Because
            // existing ignores case, a stored acmelt01 also blocks ACMELT01. When all 99 are
            // taken, it throws.
            for (int n = 1; n < 100; n++)
            {
                var candidate = stem + n.ToString("00");
                if (!existing.Contains(candidate)) return candidate;
            }
            throw new Exception("No free account reference for " + name);
        }
        #endregion

        #region Invoices and credits
        public List<StdConnectInvoice> GetInvoices(DateTime? startDate, DateTime? endDate)
        {
            var invoices = new List<StdConnectInvoice>();
            // Product and service invoices only. Both date bounds are inclusive, and a null bound
            // leaves that side open.
            foreach (var record in InvoiceRecords(startDate, endDate, InvoiceType.sdoProductInvoice, InvoiceType.sdoServiceInvoice))
            {
                var invoice = new StdConnectInvoice();
                // The package's invoice number serves as both QboId and DocNumber.
                // CUST_ORDER_NUMBER goes to InvoiceNumber, which CreateInvoice writes back to the
                // same field.
                invoice.QboId = Text(record, "INVOICE_NUMBER");
                invoice.DocNumber = invoice.QboId;
                invoice.InvoiceNumber = Text(record, "CUST_ORDER_NUMBER");
                invoice.TxnDate = Date(record, "INVOICE_DATE");
                invoice.InvoiceDate = invoice.TxnDate;
                invoice.InvoiceDueDate = Date(record, "DUE_DATE");
                invoice.QboCustId = Text(record, "ACCOUNT_REF");
                invoice.ContactName = Text(record, "NAME");
                invoice.Contact = new StdConnectContact() { QboId = invoice.QboCustId, DisplayName = invoice.ContactName };
                invoice.Text = Text(record, "NOTES_1");
                invoice.TaxCodeId = Text(record, "GLOBAL_TAX_CODE");
                ReadAddress(record, "ADDRESS_", invoice.BillingAddress);
                ReadAddress(record, "DEL_ADDRESS_", invoice.ShipToAddress);
                // ReadInvoiceLines walks its own InvoiceItem object, so the invoice record stays
                // where it is and AMOUNT_PAID below still belongs to this invoice.
                invoice.InvoiceLines = ReadInvoiceLines(invoice.QboId);
                // A missing or blank AMOUNT_PAID reads as 0, so AmountDue then equals
                // InvoiceTotal.
                invoice.AmountDue = invoice.InvoiceTotal - Amount(record, "AMOUNT_PAID");
                invoices.Add(invoice);
            }
            return invoices;
        }

        public List<StdConnectCredit> GetCredits(DateTime? startDate, DateTime? endDate)
        {
            var credits = new List<StdConnectCredit>();
            foreach (var record in InvoiceRecords(startDate, endDate, InvoiceType.sdoProductCredit, InvoiceType.sdoServiceCredit))
            {
                var credit = new StdConnectCredit();
                credit.QboId = Text(record, "INVOICE_NUMBER");
                credit.DocNumber = credit.QboId;
                credit.InvoiceNumber = Text(record, "CUST_ORDER_NUMBER");
                // INVOICE_NUMBER_NUMERIC is where WriteInvoice stores a credit's parent number, so
                // the value round-trips.
                credit.SynergyParentInvoiceNumber = Text(record, "INVOICE_NUMBER_NUMERIC");
                credit.TxnDate = Date(record, "INVOICE_DATE");
                credit.InvoiceDate = credit.TxnDate;
                credit.QboCustId = Text(record, "ACCOUNT_REF");
                credit.ContactName = Text(record, "NAME");
                credit.Contact = new StdConnectContact() { QboId = credit.QboCustId, DisplayName = credit.ContactName };
                credit.Text = Text(record, "NOTES_1");
                credit.QboTaxCodeId = Text(record, "GLOBAL_TAX_CODE");
                ReadAddress(record, "ADDRESS_", credit.BillingAddress);
                ReadAddress(record, "DEL_ADDRESS_", credit.ShipToAddress);
                credit.InvoiceLines = ReadInvoiceLines(credit.QboId);
                credits.Add(credit);
            }
            return credits;
        }

        /// <summary>
        /// Posts a service invoice to the customer account of invoice.Contact (or QboCustId); its
        /// number is written back to QboId and DocNumber.
        /// </summary>
        public void CreateInvoice(StdConnectInvoice invoice)
        {
            // Contact.QboId wins over QboCustId, InvoiceDate wins over TxnDate when it is not the
            // default, and Text wins over StatementMemo; an invoice has no parent number.
            var number = WriteInvoice(InvoiceType.sdoServiceInvoice, invoice.Contact?.QboId ?? invoice.QboCustId, invoice.InvoiceNumber, invoice.InvoiceDate != default(DateTime) ? invoice.InvoiceDate : invoice.TxnDate, invoice.InvoiceDueDate, invoice.Text ?? invoice.StatementMemo, invoice.TaxCodeId, null, invoice.BillingAddress, invoice.ShipToAddress, invoice.InvoiceLines);
            invoice.QboId = number;
            invoice.DocNumber = number;
        }

        /// <summary>
        /// Posts a service credit note, with the same rules as CreateInvoice.
        /// </summary>
        public void CreateCredit(StdConnectCredit credit)
        {
            // A credit stores no due date and carries SynergyParentInvoiceNumber as its parent
            // number.
            var number = WriteInvoice(InvoiceType.sdoServiceCredit, credit.Contact?.QboId ?? credit.QboCustId, credit.InvoiceNumber, credit.InvoiceDate != default(DateTime) ? credit.InvoiceDate : credit.TxnDate, default(DateTime), credit.Text ?? credit.StatementMemo, credit.QboTaxCodeId, credit.SynergyParentInvoiceNumber, credit.BillingAddress, credit.ShipToAddress, credit.InvoiceLines);
            credit.QboId = number;
            credit.DocNumber = number;
        }

        private IEnumerable<object> InvoiceRecords(DateTime? startDate, DateTime? endDate, params InvoiceType[] types)
        {
            return Records("InvoiceRecord").Where(record =>
            {
                // The type code is read as a number and cast to InvoiceType, and a record dated
                // exactly on a bound is kept. The filter is lazy, so callers must read each record
                // inside their loop.
                var type = (InvoiceType)(int)Amount(record, "INVOICE_TYPE_CODE");
                DateTime date = Date(record, "INVOICE_DATE");
                return types.Contains(type)
                    && (startDate == null || date >= startDate.Value)
                    && (endDate == null || date <= endDate.Value);
            });
        }

        private List<StdConnectInvoiceLineItem> ReadInvoiceLines(string invoiceNumber)
        {
            var lines = new List<StdConnectInvoiceLineItem>();
            // Every InvoiceItem is scanned for each invoice and matched by exact, case-sensitive
            // INVOICE_NUMBER text.
            foreach (var record in Records("InvoiceItem").Where(item => Text(item, "INVOICE_NUMBER") == invoiceNumber))
            {
                var stockCode = Text(record, "STOCK_CODE");
                var net = Amount(record, "NET_AMOUNT");
                var tax = Amount(record, "TAX_AMOUNT");
                var taxCode = Text(record, "TAX_CODE");
                // MESSAGE_LINE_CODE lines become DescriptionOnly with no item, and an empty code
                // also gives no item. TotalAmount adds net and tax, e.g. 100 + 20 = 120.
                // QboTaxCode is T plus the code, matching the Code from GetTaxCodes.
                lines.Add(new StdConnectInvoiceLineItem()
                {
                    Name = Text(record, "DESCRIPTION"),
                    DescriptionOnly = stockCode == MESSAGE_LINE_CODE,
                    LineItem = string.IsNullOrEmpty(stockCode) || stockCode == MESSAGE_LINE_CODE ? null : new StdConnectItem() { Id = stockCode, Name = stockCode },
                    Qty = Amount(record, "QTY_ORDER"),
                    UnitPrice = Amount(record, "UNIT_PRICE"),
                    NetAmount = net,
                    SynergyTaxAmount = tax,
                    TotalAmount = net + tax,
                    QboTaxCodeId = taxCode,
                    QboTaxCode = string.IsNullOrEmpty(taxCode) ? null : "T" + taxCode,
                    AccountCode = Text(record, "NOMINAL_CODE"),
                    ServiceDate = Date(record, "SERVICE_DATE")
                });
            }
            return lines;
        }

        private string WriteInvoice(InvoiceType type, string accountRef, string reference, DateTime date, DateTime dueDate, string notes, string taxCode, string parentNumber, StdConnectPhysicalAddress billingAddress, StdConnectPhysicalAddress shipToAddress, List<StdConnectInvoiceLineItem> lines)
        {
            // Matched ignoring letter case; an unknown account throws before any item or header is
            // written.
            var customer = Records("SalesRecord").FirstOrDefault(record => string.Equals(Text(record, "ACCOUNT_REF"), accountRef, StringComparison.OrdinalIgnoreCase));
            if (customer == null)
            {
                throw new Exception($"Unknown customer account {accountRef}");
            }
            var customerName = Text(customer, "NAME");
            // The next number is the largest numeric INVOICE_NUMBER plus one, across every invoice
            // type: existing 1, 2 and 7 give "8", and an empty ledger gives "1". Amount reads each
            // number, so a non-numeric one makes the call throw.
            var number = (Records("InvoiceRecord").Select(record => (long)Amount(record, "INVOICE_NUMBER")).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
            // A null line list still produces a header, with zero totals and no items.
            lines = lines ?? new List<StdConnectInvoiceLineItem>();

            // One item object is reused; each line gets its own AddNew and Update pair.
            object item = Workspace.CreateObject("InvoiceItem");
            foreach (var line in lines)
            {
                // NetAmount wins unless it is 0; then net is TotalAmount minus SynergyTaxAmount,
                // e.g. 120 − 20 = 100.
                var net = line.NetAmount != 0 ? line.NetAmount : line.TotalAmount - line.SynergyTaxAmount;
                AddNew(item);
                Set(item, "INVOICE_NUMBER", number);
                // Text-only lines are stored with MESSAGE_LINE_CODE and zero amounts, which
                // ReadInvoiceLines turns back into DescriptionOnly lines.
                Set(item, "STOCK_CODE", line.DescriptionOnly ? MESSAGE_LINE_CODE : line.LineItem?.Id);
                Set(item, "DESCRIPTION", line.Name);
                Set(item, "QTY_ORDER", line.Qty);
                Set(item, "UNIT_PRICE", line.UnitPrice);
                Set(item, "NET_AMOUNT", line.DescriptionOnly ? 0m : net);
                Set(item, "TAX_AMOUNT", line.DescriptionOnly ? 0m : line.SynergyTaxAmount);
                Set(item, "TAX_CODE", line.QboTaxCodeId);
                // The line's own account wins over the item's income account.
                Set(item, "NOMINAL_CODE", line.AccountCode ?? line.LineItem?.IncomeAccountId);
                // A default ServiceDate is stored as null rather than as the minimum date.
                Set(item, "SERVICE_DATE", line.ServiceDate == default(DateTime) ? (object)null : line.ServiceDate);
                Update(item);
            }

            // The header is written after its items and carries the same number.
            object header = Workspace.CreateObject("InvoiceRecord");
            AddNew(header);
            Set(header, "INVOICE_NUMBER", number);
            Set(header, "INVOICE_TYPE_CODE", (int)type);
            // Uses the customer's stored reference, so a reference passed in another letter case
            // is saved in the ledger's spelling.
            Set(header, "ACCOUNT_REF", Text(customer, "ACCOUNT_REF"));
            Set(header, "NAME", customerName);
            Set(header, "CUST_ORDER_NUMBER", reference);
            Set(header, "INVOICE_NUMBER_NUMERIC", parentNumber);
            // A default date becomes today, and a default due date is stored as null.
            Set(header, "INVOICE_DATE", date == default(DateTime) ? DateTime.Today : date);
            Set(header, "DUE_DATE", dueDate == default(DateTime) ? (object)null : dueDate);
            Set(header, "NOTES_1", notes);
            Set(header, "GLOBAL_TAX_CODE", taxCode);
            // The totals skip text-only lines and use the same net rule as the items: a line with
            // net 100 plus a line with net 0, total 60 and tax 10 give 100 + 50 = 150.
            Set(header, "NET_AMOUNT", lines.Where(line => !line.DescriptionOnly).Sum(line => line.NetAmount != 0 ? line.NetAmount : line.TotalAmount - line.SynergyTaxAmount));
            Set(header, "TAX_AMOUNT", lines.Where(line => !line.DescriptionOnly).Sum(line => line.SynergyTaxAmount));
            // Starts unpaid, so GetInvoices reports the whole total as due.
            Set(header, "AMOUNT_PAID", 0m);
            WriteAddress(header, "ADDRESS_", billingAddress);
            WriteAddress(header, "DEL_ADDRESS_", shipToAddress);
            Update(header);
            return number;
        }
        #endregion

        #region Payments and bills
        /// <summary>
        /// Customer receipts (audit headers of type SR) dated within the range; each is applied to
        /// the invoice in its INV_REF, if any.
        /// </summary>
        public List<StdConnectPayment> GetPayments(DateTime? startDate, DateTime? endDate)
        {
            // Maps nominal account references to names, used to name the bank account of each
            // receipt. ToDictionary reads all nominal records before the header walk begins and
            // throws on a repeated reference.
            var bankNames = Records("NominalRecord").ToDictionary(record => Text(record, "ACCOUNT_REF"), record => Text(record, "NAME"));
            var payments = new List<StdConnectPayment>();
            foreach (var record in Records("HeaderData"))
            {
                DateTime date = Date(record, "DATE");
                // Only SR headers are kept; date bounds are inclusive and a null bound is open.
                if (Text(record, "TYPE") != "SR" || (startDate != null && date < startDate.Value) || (endDate != null && date > endDate.Value))
                {
                    continue;
                }
                var invoiceRef = Text(record, "INV_REF");
                var amount = Amount(record, "NET_AMOUNT");
                var bank = Text(record, "BANK_CODE");
                var payment = new StdConnectPayment()
                {
                    QboId = Text(record, "HEADER_NUMBER"),
                    TxnDate = date,
                    QboCustId = Text(record, "ACCOUNT_REF"),
                    QboInvoiceId = invoiceRef,
                    AccountId = bank,
                    AccountName = bankNames.TryGetValue(bank, out string bankName) ? bankName : null,
                    PaymentMethodName = Text(record, "PAYMENT_METHOD"),
                    PaymentReference = Text(record, "EX_REF"),
                    Note = Text(record, "DETAILS"),
                    TotalAmt = amount,
                    UnAppliedAmt = string.IsNullOrEmpty(invoiceRef) ? amount : 0,
                    PaymentType = QboPaymentType.Other,
                    LineItems = new List<QboPaymentLineItem>()
                };
                // With an INV_REF, the whole amount goes into one line linked to it and nothing is
                // unapplied. Without one, the whole amount is unapplied, e.g. a receipt of 50
                // gives UnAppliedAmt 50 and no lines.
                if (!string.IsNullOrEmpty(invoiceRef))
                {
                    payment.LineItems.Add(new QboPaymentLineItem() { Amount = amount, LinkedInvoiceIds = new List<string>() { invoiceRef } });
                }
                payments.Add(payment);
            }
            return payments;
        }

        /// <summary>
        /// Posts a purchase invoice (audit header of type PI with one split per bill line) to the
        /// supplier account of bill.Supplier (or QboVendorId); its number is written back to QboId.
        /// </summary>
        public void CreateBill(StdConnectBill bill)
        {
            // Supplier.QboId wins over QboVendorId. The account must already exist, matched
            // ignoring letter case, or nothing is written.
            var accountRef = bill.Supplier?.QboId ?? bill.QboVendorId;
            if (!Records("PurchaseRecord").Any(record => string.Equals(Text(record, "ACCOUNT_REF"), accountRef, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Exception($"Unknown supplier account {accountRef}");
            }
            // The next number is one more than the largest HEADER_NUMBER of any type, so bills
            // share their numbering with every other header kind.
            var number = (Records("HeaderData").Select(record => (long)Amount(record, "HEADER_NUMBER")).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
            // Text-only lines are dropped entirely, from the splits and from the fallback net
            // total.
            var lines = (bill.BillLines ?? new List<QboBillLine>()).Where(line => !line.DescriptionOnly).ToList();

            // One split object is reused for each line, and each split is written before the
            // header that carries the same number.
            object split = Workspace.CreateObject("SplitData");
            foreach (var line in lines)
            {
                AddNew(split);
                Set(split, "HEADER_NUMBER", number);
                Set(split, "DETAILS", line.Description);
                Set(split, "STOCK_CODE", line.LineItem?.Id);
                Set(split, "QTY", line.Qty);
                Set(split, "UNIT_PRICE", line.UnitPrice);
                Set(split, "NET_AMOUNT", line.TotalAmount);
                // Tax is TotalAmountIncTax minus TotalAmount when an inc-tax total is given, e.g.
                // 120 − 100 = 20; otherwise it is 0.
                Set(split, "TAX_AMOUNT", line.TotalAmountIncTax != 0 ? line.TotalAmountIncTax - line.TotalAmount : 0m);
                Set(split, "TAX_CODE", line.QboTaxCodeId);
                Set(split, "NOMINAL_CODE", line.AccountCode ?? line.LineItem?.ExpenseAccountId);
                Update(split);
            }

            object header = Workspace.CreateObject("HeaderData");
            AddNew(header);
            Set(header, "HEADER_NUMBER", number);
            Set(header, "TYPE", "PI");
            // Written as given, whereas WriteInvoice copies the ledger's spelling.
            Set(header, "ACCOUNT_REF", accountRef);
            Set(header, "DATE", bill.TxnDate == default(DateTime) ? DateTime.Today : bill.TxnDate);
            Set(header, "DUE_DATE", bill.DueDate == default(DateTime) ? (object)null : bill.DueDate);
            Set(header, "INV_REF", bill.Number ?? bill.SynergyBillNumber);
            Set(header, "DETAILS", bill.Comment ?? bill.Header);
            // TotalExTax wins unless it is 0, in which case the lines' TotalAmount sum is used.
            // TAX_AMOUNT takes TotalTax as it is, without checking it against the splits.
            Set(header, "NET_AMOUNT", bill.TotalExTax != 0 ? bill.TotalExTax : lines.Sum(line => line.TotalAmount));
            Set(header, "TAX_AMOUNT", bill.TotalTax);
            Update(header);
            // Set only after the header is stored; a throw earlier leaves QboId unchanged.
            bill.QboId = number;
        }
        #endregion

        #region Tax, accounts, payment methods and items
        /// <summary>
        /// One code per tax code record (T0, T1, …); each refers to its sales and its purchase
        /// rate from GetTaxRates.
        /// </summary>
        public List<StdConnectTaxCode> GetTaxCodes()
        {
            return Records("TaxCodeData").Select(record =>
            {
                // TAX_CODE 1 gives QboId "1", Code and Name "T1", sales rate id "S1" and purchase
                // rate id "P1". A zero RATE marks the code as not taxable.
                string code = Text(record, "TAX_CODE");
                decimal rate = Amount(record, "RATE");
                return new StdConnectTaxCode()
                {
                    QboId = code,
                    Code = "T" + code,
                    Name = "T" + code,
                    Description = Text(record, "DESCRIPTION"),
                    Taxable = rate != 0,
                    SalesTaxRateIds = new List<string>() { TaxRateId(true, code) },
                    PurchaseTaxRateIds = new List<string>() { TaxRateId(false, code) }
                };
            }).ToList();
        }

        /// <summary>
        /// The rates of the tax codes, for sales (true) or purchases (false); the ids differ so that
        /// both lists can be sent together.
        /// </summary>
        public List<StdConnectTaxRate> GetTaxRates(bool sales)
        {
            return Records("TaxCodeData").Select(record =>
            {
                // InternalId reads TAX_CODE as a number, so a code that is not numeric makes the
                // call throw.
                string code = Text(record, "TAX_CODE");
                return new StdConnectTaxRate()
                {
                    QboId = TaxRateId(sales, code),
                    Name = "T" + code,
                    Description = Text(record, "DESCRIPTION"),
                    RateValue = Amount(record, "RATE"),
                    InternalId = (int)Amount(record, "TAX_CODE")
                };
            }).ToList();
        }

        private static string TaxRateId(bool sales, string code)
        {
            // The prefix keeps the sales and purchase ids of one code apart, e.g. "S2" and "P2".
            return (sales ? "S" : "P") + code;
        }

        public List<StdConnectAccount> GetAccounts()
        {
            return Records("NominalRecord").Select(record =>
            {
                // ACCOUNT_REF is both the id and the code, and its number alone decides the type.
                string code = Text(record, "ACCOUNT_REF");
                return new StdConnectAccount()
                {
                    QboId = code,
                    AccountCode = code,
                    AccountName = Text(record, "NAME"),
                    AccountType = AccountTypeOf(code)
                };
            }).ToList();
        }

        /// <summary>
        /// The type follows the package's standard nominal ranges: 0010-0999 fixed assets, 1100
        /// debtors, 1200-1299 bank, other 1xxx current assets, 2100 creditors, other 2xxx
        /// liabilities, 3xxx capital, 4xxx sales, 5xxx purchases, 6000 and up expenses.
        /// </summary>
        private static QboAccountTypeEnum AccountTypeOf(string nominalCode)
        {
            // Checks run in order and the first match wins: non-numeric gives NonPosting, "0010"
            // parses as 10 and is a fixed asset, 1100 is receivable, 1000 and 1150 are other
            // current assets, 1250 is bank, 2100 is payable, 2500 is another liability and 7000 is
            // an expense.
            if (!int.TryParse(nominalCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out int code)) return QboAccountTypeEnum.NonPosting;
            if (code < 1000) return QboAccountTypeEnum.FixedAsset;
            if (code == 1100) return QboAccountTypeEnum.AccountsReceivable;
            if (code >= 1200 && code < 1300) return QboAccountTypeEnum.Bank;
            if (code < 2000) return QboAccountTypeEnum.OtherCurrentAsset;
            if (code == 2100) return QboAccountTypeEnum.AccountsPayable;
            if (code < 3000) return QboAccountTypeEnum.OtherCurrentLiability;
            if (code < 4000) return QboAccountTypeEnum.Equity;
            if (code < 5000) return QboAccountTypeEnum.Income;
            if (code < 6000) return QboAccountTypeEnum.CostofGoodsSold;
            return QboAccountTypeEnum.Expense;
        }

        public List<StdConnectPaymentMethod> GetPaymentMethods()
        {
            // ID serves as both QboId and Code.
            return Records("PaymentMethodData").Select(record => new StdConnectPaymentMethod()
            {
                QboId = Text(record, "ID"),
                Code = Text(record, "ID"),
                Name = Text(record, "NAME")
            }).ToList();
        }

        public List<StdConnectItem> GetProductItems()
        {
            // ToItem reads each record as Select reaches it, before the walk moves on, so the list
            // holds distinct items.
            return Records("StockRecord").Select(record => ToItem(record)).ToList();
        }

        /// <summary>
        /// Finds the stock record whose code is the item's Id (or, without one, its Name) and adds
        /// it when there is none; the code is written back to the item's Id.
        /// </summary>
        public StdConnectItem GetOrAddProductItem(StdConnectItem item)
        {
            // Id wins over Name. The code is trimmed and upper-cased, e.g. " widget " becomes
            // WIDGET, and a blank id with a blank name throws.
            var code = string.IsNullOrWhiteSpace(item.Id) ? item.Name : item.Id;
            if (string.IsNullOrWhiteSpace(code))
            {
                throw new Exception("An item needs an id or a name");
            }
            code = code.Trim().ToUpperInvariant();
            // Matched ignoring letter case. On a match, its stored spelling is written to item.Id
            // and nothing is added to the ledger.
            var existing = Records("StockRecord").FirstOrDefault(record => string.Equals(Text(record, "STOCK_CODE"), code, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                item.Id = Text(existing, "STOCK_CODE");
                return ToItem(existing);
            }
            object stock = Workspace.CreateObject("StockRecord");
            AddNew(stock);
            Set(stock, "STOCK_CODE", code);
            // A new stock record takes Description, or else Name, plus the item's income and
            // expense accounts.
            Set(stock, "DESCRIPTION", item.Description ?? item.Name);
            Set(stock, "NOMINAL_CODE", item.IncomeAccountId);
            Set(stock, "PURCHASE_NOMINAL_CODE", item.ExpenseAccountId);
            Update(stock);
            item.Id = code;
            // Read back from the new record, so the returned item shows what was stored.
            return ToItem(stock);
        }

        private StdConnectItem ToItem(object record)
        {
            string code = Text(record, "STOCK_CODE");
            return new StdConnectItem()
            {
                Id = code,
                Name = code,
                Description = Text(record, "DESCRIPTION"),
                IncomeAccountId = Text(record, "NOMINAL_CODE"),
                ExpenseAccountId = Text(record, "PURCHASE_NOMINAL_CODE")
            };
        }
        #endregion

        #region Record access
        private IWorkSpace Workspace
        {
            get
            {
                // Every record read and write passes through here, so any call before a successful
                // Connect, or after Dispose, throws InvalidOperationException.
                if (!_connected)
                {
                    throw new InvalidOperationException("Not connected to a Sage company");
                }
                return _workspace;
            }
        }

        /// <summary>
        /// Walks every record of one data object; the same record object is moved along, so read
        /// each record before asking for the next.
        /// </summary>
        private IEnumerable<object> Records(string objectName)
        {
            // The iterator body runs lazily, so the connection check happens when enumeration
            // starts, not when Records is called. The object is late bound, and MoveFirst
            // returning false means the object has no records.
            dynamic record = Workspace.CreateObject(objectName);
            if (!record.MoveFirst())
            {
                yield break;
            }
            while (!record.IsEOF())
            {
                // Always the same object, moved by MoveNext, so ToList on Records would hold one
                // object many times.
                yield return record;
                record.MoveNext();
            }
        }

        private static string Text(object record, string field)
        {
            object value = ((dynamic)record).Fields.Item(field).Value;
            // Null stays null; other values become invariant-culture text, e.g. the number 7 gives
            // "7".
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static decimal Amount(object record, string field)
        {
            object value = ((dynamic)record).Fields.Item(field).Value;
            // Null or blank text reads as 0; anything else is converted with the invariant
            // culture, e.g. "12.50" gives 12.50, and non-numeric text throws.
            return value == null || (value is string && string.IsNullOrWhiteSpace((string)value)) ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        private static DateTime Date(object record, string field)
        {
            object value = ((dynamic)record).Fields.Item(field).Value;
            // Null gives default(DateTime); GetInvoices passes that through for a missing due
            // date.
            return value == null ? default(DateTime) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        private static void Set(object record, string field, object value)
        {
            ((dynamic)record).Fields.Item(field).Value = value;
        }

        private static void AddNew(object record)
        {
            ((dynamic)record).AddNew();
        }

        private static void Update(object record)
        {
            ((dynamic)record).Update();
        }

        private static void ReadAddress(object record, string prefix, StdConnectPhysicalAddress address)
        {
            address.AddressLine1 = Text(record, prefix + "1");
            address.AddressLine2 = Text(record, prefix + "2");
            address.AddressLine3 = Text(record, prefix + "3");
            address.AddressLine4 = Text(record, prefix + "4");
            address.AddressLine5 = Text(record, prefix + "5");
        }

        private static void WriteAddress(object record, string prefix, StdConnectPhysicalAddress address)
        {
            // A null address leaves those fields as AddNew set them.
            if (address == null) return;
            Set(record, prefix + "1", address.AddressLine1);
            Set(record, prefix + "2", address.AddressLine2);
            Set(record, prefix + "3", address.AddressLine3);
            Set(record, prefix + "4", address.AddressLine4);
            Set(record, prefix + "5", address.AddressLine5);
        }
        #endregion

        private void CloseConnection()
        {
            // Disconnect runs only for a live connection, but both fields are always cleared, so
            // calling this twice does no harm.
            if (_workspace != null && _connected)
            {
                _workspace.Disconnect();
            }
            _workspace = null;
            _connected = false;
        }

        public void Dispose()
        {
            // Only the connection is closed; the engine is kept, so Connect can be called again
            // afterwards.
            CloseConnection();
        }
    }
}
