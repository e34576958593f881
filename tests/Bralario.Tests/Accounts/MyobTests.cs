using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// 012's MyobProvider and 003's MyobConnectService as the container builds them, against the
    /// local AccountRight service; the user's MYOB profile is the connect session row of provider 2.
    /// </summary>
    [Collection("MYOB company")]
    public class MyobTests : IDisposable
    {
        private readonly MyobCompany company = new MyobCompany();
        private OrganisationUser user = AccountsKit.User();

        private IMyobProvider Provider(MyobSessionProfile profile)
        {
            AccountsKit.Connect(user, 2, profile);
            var myob = AccountsKit.Resolve<IMyobProvider>(user);
            myob.InitialiseUser(user);
            return myob;
        }

        private IMyobConnectService Service(MyobSessionProfile profile)
        {
            AccountsKit.Connect(user, 2, profile);
            var service = AccountsKit.Resolve<IMyobConnectService>(user);
            service.InitialiseUser(user);
            return service;
        }

        private MyobSessionProfile Stored()
        {
            return JsonConvert.DeserializeObject<MyobSessionProfile>(AccountsKit.Session(user, 2));
        }

        private List<LocalHttpServer.Request> Sent(string method, string route)
        {
            return company.Server.Sent(method, "/accountright/" + MyobCompany.FileId + "/" + route);
        }

        /// <summary>
        /// Job: the authorisation code from the sign-in callback is exchanged for tokens, the
        /// company files are listed with them, and signing in to one stores the company file, its
        /// sign-in, lock date, financial year end and country in the user's profile, which then
        /// reads as connected and logged in.
        /// </summary>
        [Fact]
        public void Connect_ExchangesTheCodeAndStoresTheSignedInCompanyFile()
        {
            var myob = AccountsKit.Resolve<IMyobProvider>(user);
            myob.InitialiseUser(user);
            myob.SaveAuthorizationCode(user, "good-code");
            var service = AccountsKit.Resolve<IMyobConnectService>(user);

            var file = service.GetCompanyFiles(user).Single();
            Assert.True(service.Login(user, file.Id.ToString(), "Administrator", "secret"));

            var form = HttpUtility.ParseQueryString(company.Server.Sent("POST", "/oauth2/v1/authorize").Single().Body);
            Assert.Equal(new[] { "authorization_code", "good-code", "myob-client", "myob-secret", "http://127.0.0.1:18770/app/MyobConnect/Authorized" }, new[] { form["grant_type"], form["code"], form["client_id"], form["client_secret"], form["redirect_uri"] });
            Assert.All(company.Server.Requests.Skip(1), r => Assert.Equal(new[] { "Bearer access-1", "myob-client" }, new[] { r.Headers["Authorization"], r.Headers["x-myobapi-key"] }));
            var stored = Stored();
            Assert.Equal(new object[] { "access-1", "Clearwater", "Administrator", "AU" }, new object[] { stored.Tokens.AccessToken, stored.CompanyFile.CompanyFile.Name, stored.Credentials.Username, stored.Country });
            Assert.Equal(new[] { new DateTime(2024, 3, 31), new DateTime(2024, 6, 30) }, new[] { stored.LockDate, stored.FinancialYearEndDate });
            var status = AccountsKit.Resolve<IMyobConnectService>(user).GetConnectionStatus(user);
            Assert.Equal(new object[] { true, true, "Clearwater", MyobCompany.FileId.ToString() }, new object[] { status.IsConnected, status.IsLoggedIn, status.CompanyFileName, status.RemoteCompanyIdentifier });
        }

        /// <summary>
        /// A refused company file sign-in answers false and leaves the profile without a company
        /// file: connected, not logged in.
        /// </summary>
        [Fact]
        public void Login_Refused_IsFalseAndStoresNoCompanyFile()
        {
            var profile = company.Profile();
            profile.CompanyFile = null;
            var service = Service(profile);

            Assert.False(service.Login(user, MyobCompany.FileId.ToString(), "Administrator", "wrong"));

            Assert.Null(Stored().CompanyFile);
            var status = service.GetConnectionStatus(user);
            Assert.Equal(new[] { true, false }, new[] { status.IsConnected, status.IsLoggedIn });
        }

        /// <summary>
        /// Job: the customers (active or not) are read after a count, in pages of 1000, and a
        /// search keeps those whose name or card id holds it; an individual is named first name
        /// then last name.
        /// </summary>
        [Theory]
        [InlineData("", 1001)]
        [InlineData("c-0007", 1)]
        [InlineData("SMITH", 2)]
        public void FindCustomers_ReadsEveryPageAndKeepsTheMatches(string search, int found)
        {
            company.Add("Contact/Customer", new { UID = Guid.NewGuid(), DisplayID = "C-0001", IsIndividual = true, FirstName = "Jo", LastName = "Smith", IsActive = false, Addresses = new[] { new { Location = 1, Street = "1 Bill St", Email = "jo@x.test" } } });
            company.Add("Contact/Customer", Enumerable.Range(2, 1000).Select(i => (object)new { UID = Guid.NewGuid(), DisplayID = "C-" + i.ToString("0000"), CompanyName = i == 9 ? "Smith & Co" : "Firm " + i, IsActive = true }).ToArray());

            var customers = Provider(company.Profile()).FindCustomers(search);

            Assert.Equal(found, customers.Count);
            Assert.Equal(search == "" ? 1001 : found, customers.Select(c => c.ContactID).Distinct().Count());
            var jo = customers.FirstOrDefault(c => c.CardID == "C-0001");
            if (jo != null)
            {
                Assert.Equal(new object[] { "Jo Smith", false, "1 Bill St", "jo@x.test" }, new object[] { jo.Name, jo.IsActive, jo.BillToStreet, jo.BillToEmail });
            }
            var pages = Sent("GET", "Contact/Customer").Select(r => HttpUtility.UrlDecode(r.Query)).ToList();
            Assert.Equal(new[] { "?$top=0&$count=true", "?$top=1000&$skip=0", "?$top=1000&$skip=1000" }, pages);
        }

        /// <summary>
        /// Job: the accounts are read once and sorted into their kinds, header accounts left out,
        /// each list ordered by display id; the tax codes come through the connect service with a
        /// "please select" entry first.
        /// </summary>
        [Fact]
        public void Accounts_AreSortedIntoKindsAndTaxCodesListed()
        {
            var accounts = new[] { "4-2000:Income", "4-1000:Income", "1-1100:Bank", "1-1000:Bank:header", "6-1000:Expense", "5-1000:CostOfSales", "9-1000:OtherExpense", "3-1000:Equity" };
            company.Add("GeneralLedger/Account", accounts.Select(a => (object)new { UID = Guid.NewGuid(), DisplayID = a.Split(':')[0], Name = a, Type = a.Split(':')[1], IsHeader = a.EndsWith("header") }).ToArray());
            company.Add("GeneralLedger/TaxCode", new { UID = Guid.NewGuid(), Code = "GST", Description = "Goods & Services Tax", Rate = 10.0 }, new { UID = Guid.NewGuid(), Code = "FRE", Description = "GST Free", Rate = 0.0 });
            var myob = Provider(company.Profile());

            Assert.Equal(new[] { "4-1000", "4-2000" }, myob.FetchRevenueAccounts().Select(a => a.DisplayID));
            Assert.Equal(new[] { "5-1000", "6-1000", "9-1000" }, myob.FetchExpenseAccounts().Select(a => a.DisplayID));
            Assert.Equal(new[] { "1-1100", "4-1000", "4-2000" }, myob.FetchAllAccounts().Select(a => a.DisplayID));
            Assert.Equal("Income", myob.GetAccountByCode("4-2000").Type);
            Assert.Null(myob.GetAccountByCode("6-1000"));
            Assert.Equal(2, Sent("GET", "GeneralLedger/Account").Count);

            var service = AccountsKit.Resolve<IMyobConnectService>(user);
            service.InitialiseUser(user);
            var codes = service.GetAllMyobTaxCodes(Guid.NewGuid().ToString("N"));
            Assert.Equal(new[] { "-- Please Select --", "GST", "FRE" }, codes.Select(c => c.Code));
            Assert.Equal(Guid.Empty, codes[0].TaxCodeID);
        }

        /// <summary>
        /// Job: the sale invoices from a date (the day, inclusive) are read with their totals and
        /// transaction lines; header lines are left out.
        /// </summary>
        [Fact]
        public void FetchInvoicesFromDate_ReadsTheDaysOnwardWithTheirTransactionLines()
        {
            var customer = Guid.NewGuid();
            object Invoice(string number, string date) => new { UID = Guid.NewGuid(), Number = number, Date = date, Customer = new { UID = customer, Name = "Acme" }, Terms = new { PaymentIsDue = "InAGivenNumberOfDays", BalanceDueDate = 14 }, TotalAmount = 110m, TotalTax = 10m, BalanceDueAmount = 55m, Status = "Open", Lines = new object[] { new { Type = "Header", Description = "Stage 1" }, new { Type = "Transaction", Description = "Design", Total = 110m, Account = new { UID = Guid.NewGuid(), DisplayID = "4-1000" }, TaxCode = new { UID = Guid.NewGuid(), Code = "GST" } } } };
            company.Add("Sale/Invoice/Service", Invoice("00000041", "2024-03-04T00:00:00"), Invoice("00000042", "2024-03-05T00:00:00"), Invoice("00000043", "2024-03-06T00:00:00"));

            var invoices = Provider(company.Profile()).FetchInvoicesFromDate(new DateTime(2024, 3, 5, 17, 0, 0));

            Assert.Equal(new[] { "00000043", "00000042" }, invoices.Select(i => i.InvoiceNumber));
            var invoice = invoices.Last();
            Assert.Equal(new object[] { customer, "Acme", 14, 110m, 10m, 55m, "Open" }, new object[] { invoice.CustomerID, invoice.CustomerName, invoice.BalanceDueDays, invoice.TotalAmount, invoice.TotalTax, invoice.TotalOwingIncTax, invoice.Status });
            var line = invoice.Lines.Single();
            Assert.Equal(new object[] { "Design", 110m, "4-1000", "GST" }, new object[] { line.Description, line.Total, line.AccountDisplayID, line.TaxCode });
            Assert.All(Sent("GET", "Sale/Invoice/Service"), r => Assert.Contains("$filter=Date ge datetime'2024-03-05'", HttpUtility.UrlDecode(r.Query)));
        }

        /// <summary>
        /// Job: a new customer is added (POST) with the company file country's default tax code, a
        /// known one changed in place (PUT to its id); a refused one comes back with the service's
        /// messages as its validation errors.
        /// </summary>
        [Theory]
        [InlineData("AU", "GST")]
        [InlineData("NZ", "S")]
        [InlineData("UK", null)]
        public void AddCustomer_AddsChangesAndReportsRefusals(string country, string taxCode)
        {
            company.Country = country;
            var known = Guid.NewGuid();
            company.Add("Contact/Customer", new { UID = known, DisplayID = "C-0001", CompanyName = "Known", IsActive = true });
            company.Add("GeneralLedger/TaxCode", new[] { "GST", "S", "FRE" }.Select(c => (object)new { UID = Guid.NewGuid(), Code = c }).ToArray());
            var contacts = new List<MyobContact>
            {
                new MyobContact { Name = "Acme", CardID = "C-0002", BillToStreet = "1 Bill St", AddressCity = "Perth" },
                new MyobContact { ContactID = known, Name = "Known Renamed", CardID = "C-0001", RowVersion = "77" },
                new MyobContact { Name = "BAD Card", CardID = "C-0003" }
            };

            var result = Provider(company.Profile()).AddCustomer(contacts);

            Assert.Equal(new[] { "Acme", "Known Renamed", "BAD Card" }, result.Select(c => c.Name));
            Assert.Equal(new[] { 0, 0, 1 }, result.Select(c => c.ValidationErrors.Count));
            Assert.Equal("The record BAD Card is not valid", result[2].ValidationErrors.Single());
            var added = JObject.Parse(Sent("POST", "Contact/Customer").First().Body);
            var taxCodes = company.Table("GeneralLedger/TaxCode");
            Assert.Equal(taxCode == null ? Guid.Empty.ToString() : (string)taxCodes.Single(t => (string)t["Code"] == taxCode)["UID"], (string)added["SellingDetails"]["TaxCode"]["UID"]);
            Assert.Equal(new[] { "Acme", "C-0002", "1 Bill St", "Perth" }, new[] { (string)added["CompanyName"], (string)added["DisplayID"], (string)added["Addresses"][0]["Street"], (string)added["Addresses"][1]["City"] });
            var changed = company.Table("Contact/Customer").Single(c => (string)c["UID"] == known.ToString());
            Assert.Equal(new[] { "Known Renamed", "77" }, new[] { (string)changed["CompanyName"], (string)changed["RowVersion"] });
            Assert.Equal(2, company.Table("Contact/Customer").Count);
        }

        /// <summary>
        /// Job: invoices are added for the customer found by card id, tax inclusive, with the
        /// header as the first line, descriptions cut to 255 characters, payment due in the given
        /// days; a refused invoice comes back with the service's message.
        /// </summary>
        [Fact]
        public void AddInvoice_SendsForTheCardsCustomerAndReportsRefusals()
        {
            var customer = Guid.NewGuid();
            company.Add("Contact/Customer", new { UID = customer, DisplayID = "C-0002", CompanyName = "Acme", IsActive = true });
            var account = Guid.NewGuid();
            MyobInvoice Invoice(string number) => new MyobInvoice { InvoiceNumber = number, Date = new DateTime(2024, 3, 6), BalanceDueDays = 14, Header = "Stage 1", Contact = new MyobContact { CardID = "C-0002" }, Lines = new List<MyobInvoiceLine> { new MyobInvoiceLine { Description = new string('d', 300), Total = 110m, AccountID = account } } };

            var result = Provider(company.Profile()).AddInvoice(new List<MyobInvoice> { Invoice("00000044"), Invoice("BAD-45") });

            Assert.Empty(result[0].ValidationErrors);
            Assert.Equal("The record BAD-45 is not valid", result[1].ValidationErrors.Single());
            var sent = JObject.Parse(Sent("POST", "Sale/Invoice/Service").First().Body);
            Assert.Equal(new object[] { customer.ToString(), true, "2024-03-20", "InAGivenNumberOfDays", 14 }, new object[] { (string)sent["Customer"]["UID"], (bool)sent["IsTaxInclusive"], ((DateTime)sent["PromisedDate"]).ToString("yyyy-MM-dd"), (string)sent["Terms"]["PaymentIsDue"], (int)sent["Terms"]["BalanceDueDate"] });
            Assert.Equal(new[] { "Header:Stage 1", "Transaction:" + new string('d', 255) }, sent["Lines"].Select(l => l["Type"] + ":" + l["Description"]));
            Assert.Equal(account.ToString(), (string)sent["Lines"][1]["Account"]["UID"]);
        }

        /// <summary>
        /// Job: the customers and suppliers to import are matched with the practice's contacts: by
        /// card id, and only for a card without one by company name or by first and last name; a
        /// supplier without card id of a customer's name joins that customer's entry. The list
        /// found is kept for the same search and read again for another.
        /// </summary>
        [Fact]
        public void FindContactsToImport_MatchesByCardThenByName()
        {
            object Customer(string card, string company, string first = null, string last = null) => new { UID = Guid.NewGuid(), DisplayID = card, CompanyName = company, IsIndividual = company == null, FirstName = first, LastName = last, IsActive = true, Addresses = new[] { new { Location = 1, Street = "1 Bill St", Phone1 = "021 555", Phone2 = "09 555" }, new { Location = 2, Street = "2 Ship St", Phone1 = "", Phone2 = "" } } };
            company.Add("Contact/Customer", Customer("C-0001", "Renamed Co"), Customer("", "Acme Pty"), Customer("C-0099", "Acme Pty"), Customer("", null, "Jo", "Smith"), Customer("", "Fresh Ltd"));
            company.Add("Contact/Supplier", Customer("", "Acme Pty"), Customer("S-0001", "Print Co"));
            PracticeDb.Add(new Contact { OrganisationId = user.Id, Name = "Known Card", CardId = "C-0001" }, new Contact { OrganisationId = user.Id, Name = "Acme Pty", CardId = "P-9" }, new Contact { OrganisationId = user.Id, Name = "Jo Smith", FirstName = "Jo", LastName = "Smith" });
            var service = Service(company.Profile());

            var found = service.FindContactsToImport(user.Id, "");

            Assert.Equal(new[] { "Acme Pty:False:True", "Acme Pty:True:False", "Fresh Ltd:True:False", "Jo Smith:False:False", "Print Co:True:True", "Renamed Co:False:False" }, found.Select(c => c.Name + ":" + c.IsNew + ":" + c.IsSupplier).OrderBy(n => n));
            Assert.False(found.Single(c => c.Name == "Print Co").IsClient);
            var fresh = found.Single(c => c.Name == "Fresh Ltd");
            Assert.Equal(new object[] { true, true, "2 Ship St", "1 Bill St", "021 555", "09 555" }, new object[] { fresh.IsCompany, fresh.IsClient, fresh.Address1, fresh.BillingAddress1, fresh.Mobile, fresh.Phone });
            service.FindContactsToImport(user.Id, "");
            Assert.Equal(2, Sent("GET", "Contact/Customer").Count);
            Assert.Single(service.FindContactsToImport(user.Id, "fresh"));
            Assert.Equal(4, Sent("GET", "Contact/Customer").Count);
        }

        /// <summary>
        /// Job: a card found for import becomes a client contact of the card's id, an individual
        /// a person of first and last name, with the card's e-mail, phones and addresses; it then
        /// counts as imported, so importing it again makes no other.
        /// </summary>
        [Fact]
        public void Import_MakesTheCardAContactOnce()
        {
            user = AccountsKit.User(onboard: true);
            company.Add("Contact/Customer", new { UID = Guid.NewGuid(), DisplayID = "C-0001", IsIndividual = true, FirstName = "Jo", LastName = "Smith", IsActive = true, Addresses = new[] { new { Location = 1, Street = "1 Bill St", Phone1 = "021 555", Phone2 = "09 555", Email = "jo@x.test" }, new { Location = 2, Street = "2 Ship St", Phone1 = "", Phone2 = "", Email = "" } } });
            var service = Service(company.Profile());

            service.Import(user.Id, "Jo Smith", "C-0001", "");
            service.Import(user.Id, "Jo Smith", "C-0001", "");

            var jo = AccountsKit.Contacts(user.Id).Single();
            Assert.Equal(new object[] { "Jo Smith", "Jo", "Smith", "C-0001", (long)WellKnownConstants.ContactType.Person, "jo@x.test" }, new object[] { jo.Name, jo.FirstName, jo.LastName, jo.CardId, jo.ContactTypeId, jo.Email });
            Assert.Equal(new[] { "09 555", "021 555", "2 Ship St", "1 Bill St", "Client" }, new[] { jo.Phones.Phone, jo.Phones.Mobile, jo.AddressHome.Address1, jo.AddressWork.Address1, jo.Roles.Single().Role.Name });
        }

        /// <summary>
        /// Job: importing all makes a contact of every card still new, a customer a client and a
        /// supplier a supplier, and counts them; a card the practice holds is left.
        /// </summary>
        [Fact]
        public void ImportAll_MakesEveryNewCardAContact()
        {
            user = AccountsKit.User(onboard: true);
            object Card(string card, string name) => new { UID = Guid.NewGuid(), DisplayID = card, CompanyName = name, IsActive = true };
            company.Add("Contact/Customer", Card("C-0001", "Known Co"), Card("C-0002", "Acme Pty"));
            company.Add("Contact/Supplier", Card("S-0001", "Print Co"));
            PracticeDb.Add(new Contact { OrganisationId = user.Id, Name = "Known Co", CardId = "C-0001" });

            Assert.Equal(2, Service(company.Profile()).ImportAll(user.Id, ""));

            Assert.Equal(new[] { "Acme Pty:C-0002:Client", "Known Co:C-0001:", "Print Co:S-0001:Supplier" }, AccountsKit.Contacts(user.Id).Select(c => c.Name + ":" + c.CardId + ":" + string.Join(",", c.Roles.Select(r => r.Role.Name))));
        }

        /// <summary>
        /// Job: a sync sends the customers and invoices the user included (from the export data
        /// built for the preview), records the invoices the user skipped, writes the connect
        /// history and ends with the settings' status at END.
        /// </summary>
        [Fact]
        public void SyncData_SendsTheIncludedAndRecordsTheRun()
        {
            var settings = new ConnectSettings { OrganisationId = user.Id, RemoteProviderId = 2 };
            PracticeDb.Add(settings);
            var service = Service(company.Profile());
            MyobContact Card(long invoice, string name) => new MyobContact { Name = name, CardID = "C-" + invoice, SynergyInvoiceId = invoice, SynergyContactId = invoice };
            MyobInvoice Invoice(long id) => new MyobInvoice { SynergyInvoiceId = id, InvoiceNumber = "00000" + id, Date = new DateTime(2024, 3, 6), Contact = Card(id, "Firm " + id), Lines = new List<MyobInvoiceLine> { new MyobInvoiceLine { Description = "Fees", Total = 110m } } };
            var data = new MyobExportData { ExportContacts = new List<MyobContact> { Card(101, "Firm 101"), Card(102, "Firm 102") }, ExportInvoices = new List<MyobInvoice> { Invoice(101), Invoice(102) } };
            ApplicationDataCache.Set(((MyobConnectService)service).GetCacheKeyForExportData(user, user.Id), data);
            var sync = new ConnectSyncData { IncludedInvoiceIds = new List<long> { 101 }, SkippedInvoices = new List<ConnectSkippedRecord> { new ConnectSkippedRecord { RecordId = 102 } } };

            Assert.True(service.SyncData(sync, user, user.Id, settings.Id));

            service.RemoveCacheForExportData(user, user.Id);
            Assert.Equal(new[] { "Firm 101" }, Sent("POST", "Contact/Customer").Select(r => (string)JObject.Parse(r.Body)["CompanyName"]));
            var invoice = JObject.Parse(Sent("POST", "Sale/Invoice/Service").Single().Body);
            var customer = company.Table("Contact/Customer").Single();
            Assert.Equal(new[] { "00000101", (string)customer["UID"] }, new[] { (string)invoice["Number"], (string)invoice["Customer"]["UID"] });
            Assert.Equal(102L, PracticeDb.Read(db => db.ConnectSkippedRecords.Single(r => r.OrganisationId == user.Id).RecordId));
            var history = PracticeDb.Read(db => db.ConnectHistory.Single(h => h.OrganisationId == user.Id));
            Assert.Equal(new object[] { settings.Id, 2L, true }, new object[] { history.ConnectSettingsId, history.RecordsTransferred, history.ConnectData.Contains("00000101") });
            var stored = PracticeDb.Read(db => db.ConnectSettings.Single(c => c.Id == settings.Id));
            Assert.Equal(new object[] { false, "END" }, new object[] { stored.IsProcessing, stored.StatusMessage });
        }

        /// <summary>
        /// An invoice held back because its contact is refused keeps its payment back too; the
        /// payment of an invoice sent before still goes.
        /// </summary>
        [Fact]
        public void SyncData_HoldsBackThePaymentOfAnInvoiceDroppedForItsContact()
        {
            var settings = new ConnectSettings { OrganisationId = user.Id, RemoteProviderId = 2 };
            PracticeDb.Add(settings);
            var service = Service(company.Profile());
            var refused = new MyobContact { ContactID = Guid.NewGuid(), Name = "Firm 102", CardID = "C-102", SynergyInvoiceId = 102, SynergyContactId = 102 };
            refused.ValidationErrors.Add("Card id C-102 is in use");
            MyobPayment Payment(long invoice) => new MyobPayment { SynergyPaymentID = invoice * 10, SynergyInvoiceId = invoice, InvoiceNumber = "00000" + invoice, InvoiceDate = new DateTime(2024, 3, 6), Date = new DateTime(2024, 4, 2), Amount = 110m, Memo = "Paid " + invoice, Contact = new MyobContact { CardID = "C-" + invoice } };
            var data = new MyobExportData
            {
                ExportContacts = new List<MyobContact> { refused },
                ExportInvoices = new List<MyobInvoice> { new MyobInvoice { SynergyInvoiceId = 102, InvoiceNumber = "00000102", Date = new DateTime(2024, 4, 1), Contact = refused, Lines = new List<MyobInvoiceLine> { new MyobInvoiceLine { Description = "Fees", Total = 110m } } } },
                ExportPayments = new List<MyobPayment> { Payment(100), Payment(102) }
            };
            ApplicationDataCache.Set(((MyobConnectService)service).GetCacheKeyForExportData(user, user.Id), data);
            var sync = new ConnectSyncData { IncludedInvoiceIds = new List<long> { 102 }, IncludedExportPaymentIds = new List<long> { 1000, 1020 } };

            Assert.True(service.SyncData(sync, user, user.Id, settings.Id));

            service.RemoveCacheForExportData(user, user.Id);
            Assert.Empty(Sent("POST", "Sale/Invoice/Service"));
            Assert.Equal(new[] { "Paid 100" }, Sent("POST", "Sale/CustomerPayment").Select(r => (string)JObject.Parse(r.Body)["Memo"]));
        }

        /// <summary>
        /// A sync that fails part-way (the company file sign-in is gone, so the first call to send
        /// fails) still ends with the settings' status at END, not processing.
        /// </summary>
        [Fact]
        public void SyncData_ThatFails_StillEndsTheStatus()
        {
            var settings = new ConnectSettings { OrganisationId = user.Id, RemoteProviderId = 2 };
            PracticeDb.Add(settings);
            var profile = company.Profile();
            profile.CompanyFile = null;
            var service = Service(profile);
            ApplicationDataCache.Set(((MyobConnectService)service).GetCacheKeyForExportData(user, user.Id), new MyobExportData());

            Assert.ThrowsAny<Exception>(() => service.SyncData(new ConnectSyncData(), user, user.Id, settings.Id));

            service.RemoveCacheForExportData(user, user.Id);
            var stored = PracticeDb.Read(db => db.ConnectSettings.Single(c => c.Id == settings.Id));
            Assert.Equal(new object[] { false, "END" }, new object[] { stored.IsProcessing, stored.StatusMessage });
        }

        /// <summary>
        /// Tokens are renewed with the refresh token once 15 minutes old, and the new ones stored;
        /// younger tokens are used as they are.
        /// </summary>
        [Theory]
        [InlineData(16, "access-1")]
        [InlineData(10, "access-0")]
        public void RefreshTokensIfExpired_RenewsAfter15Minutes(double ageMinutes, string token)
        {
            var myob = Provider(company.Profile(ageMinutes));

            myob.RefreshTokensIfExpired(user);

            Assert.Equal(token, Stored().Tokens.AccessToken);
            var renewals = company.Server.Sent("POST", "/oauth2/v1/authorize");
            Assert.Equal(token == "access-1" ? new[] { "refresh_token:refresh-0" } : new string[0], renewals.Select(r => HttpUtility.ParseQueryString(r.Body)).Select(f => f["grant_type"] + ":" + f["refresh_token"]));
        }

        public void Dispose()
        {
            company.Dispose();
        }
    }
}
