using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// 017's XeroProvider and 003's XeroConnectService as the container builds them, against the
    /// local Xero organisation; the user's Xero profile is the connect session row of provider 1.
    /// </summary>
    [Collection("Xero organisation")]
    public class XeroTests : IDisposable
    {
        private readonly XeroOrganisation xero = new XeroOrganisation();
        private OrganisationUser user = AccountsKit.User("xero");

        private IXeroProvider Provider()
        {
            AccountsKit.Connect(user, 1, XeroOrganisation.Profile(user));
            var provider = AccountsKit.Resolve<IXeroProvider>(user);
            provider.InitialiseUser(user);
            return provider;
        }

        private IXeroConnectService Service(double minutes = 30)
        {
            AccountsKit.Connect(user, 1, XeroOrganisation.Profile(user, minutes));
            return AccountsKit.Resolve<IXeroConnectService>(user);
        }

        private List<JArray> Written(string method, string collection)
        {
            return xero.Server.Sent(method, "/api.xro/2.0/" + collection + "?summarizeErrors=false").Select(r => (JArray)JObject.Parse(r.Body)[collection]).ToList();
        }

        /// <summary>
        /// Job: a new connection asks for a request token and sends the user to authorise it; the
        /// callback (a later request, from the stored profile) swaps the verifier for an access
        /// token, reads the organisation's name and stores token and organisation, which then read
        /// as connected.
        /// </summary>
        [Fact]
        public void Connect_SwapsTheVerifierAndStoresTheAccessToken()
        {
            var service = AccountsKit.Resolve<IXeroConnectService>(user);
            var profile = service.InitialiseNewconnection("http://127.0.0.1:18771/practice/XeroConnect/Authorised", xero.Server.BaseUrl, "xero-key", "xero-secret", false, user.Username, 7, "/done");
            service.SaveRestProfile(user, profile);

            var url = service.GetRequestTokenAuthorizeUrl(user);

            Assert.Equal(xero.Server.BaseUrl + "oauth/Authorize?oauth_token=req-1", url);
            var callback = AccountsKit.Resolve<IXeroProvider>(user);
            Assert.True(callback.RetrieveAndStoreAccessToken("req-1", "verifier-1", "!ab12C", user));
            var requestToken = xero.Server.Sent("POST", "/oauth/RequestToken").Single().Headers["Authorization"];
            Assert.Contains("oauth_callback=\"" + Uri.EscapeDataString("http://127.0.0.1:18771/practice/XeroConnect/Authorised") + "\"", requestToken);
            Assert.Contains("oauth_verifier=\"verifier-1\"", xero.Server.Sent("POST", "/oauth/AccessToken").Single().Headers["Authorization"]);
            Assert.EndsWith("__RemoteCompanyIdentifier__!ab12C__XeroReturnUrl__/done", AccountsKit.Session(user, 1));
            var later = AccountsKit.Resolve<IXeroConnectService>(user);
            Assert.True(later.GetXeroConnectionStatus(user));
            Assert.Equal("Clearwater Ltd", later.GetXeroCompanyName(user));
            Assert.Equal("acc-1", later.GetRestProfile(user).OAuthAccessToken.TokenKey);
        }

        /// <summary>
        /// A stored access token that has expired counts as disconnected and its row is deleted; a
        /// valid one keeps the user connected to the stored organisation.
        /// </summary>
        [Theory]
        [InlineData(30, true)]
        [InlineData(-5, false)]
        public void GetXeroConnectionStatus_DropsAnExpiredToken(double minutes, bool connected)
        {
            var service = Service(minutes);

            Assert.Equal(connected, service.GetXeroConnectionStatus(user));
            Assert.Equal(connected, AccountsKit.Session(user, 1) != null);
        }

        /// <summary>
        /// Job: the contacts to import are found by name on every page of the organisation's
        /// contacts (100 a page), and one whose name the practice already holds is not new.
        /// </summary>
        [Fact]
        public void FindContactsToImport_SearchesEveryPageAndMarksKnownNames()
        {
            xero.Add("Contacts", Enumerable.Range(1, 250).Select(i => (object)new { ContactID = Guid.NewGuid(), Name = i % 100 == 7 ? "Smith " + i : "Firm " + i, EmailAddress = "f" + i + "@x.test", IsCustomer = true, IsSupplier = i == 107, Addresses = new[] { new { AddressType = "STREET", AddressLine1 = i + " High St", City = "Nelson" } } }));
            PracticeDb.Add(new Contact { OrganisationId = user.Id, Name = "Smith 107", ContactTypeId = 1 });
            var service = Service();
            service.SetXeroOrganisationUser(user);

            var found = service.FindContactsToImport(user.Id, "smith");

            Assert.Equal(new[] { "Smith 107", "Smith 207", "Smith 7" }, found.Select(c => c.Name));
            Assert.Equal(new[] { false, true, true }, found.Select(c => c.IsNew));
            Assert.Equal(new object[] { true, true, "107 High St", "Nelson", "f107@x.test" }, new object[] { found[0].IsClient, found[0].IsSupplier, found[0].Address1, found[0].Town, found[0].Email });
            Assert.Equal(new[] { "1", "2", "3" }, xero.Server.Sent("GET", "/api.xro/2.0/Contacts").Select(r => HttpUtility.ParseQueryString(r.Query)["page"]));
        }

        /// <summary>
        /// Job: importing all makes a contact of every one found that the practice does not hold
        /// by name, of its roles, e-mail, phone and addresses, and counts them. (The history it
        /// then writes names the connection held in the web session, which needs a hosted web
        /// request, so that step fails here as the job allows; Import, ImportStaff and
        /// ImportAllStaff need that session too: not run here.)
        /// </summary>
        [Fact]
        public void ImportAll_MakesEveryNewContact()
        {
            object Contact(string name, bool supplier) => new { ContactID = Guid.NewGuid(), Name = name, EmailAddress = "a@x.test", IsCustomer = true, IsSupplier = supplier, Addresses = new[] { new { AddressType = "STREET", AddressLine1 = "1 High St" }, new { AddressType = "POBOX", AddressLine1 = "PO Box 9" } }, Phones = new[] { new { PhoneType = "MOBILE", PhoneNumber = "021 555" } } };
            xero.Add("Contacts", new[] { Contact("Acme Co", true), Contact("Known Co", false), Contact("Print Co", false) });
            user = AccountsKit.User("xero", onboard: true);
            PracticeDb.Add(new Contact { OrganisationId = user.Id, Name = "Known Co" });
            var service = Service();
            service.SetXeroOrganisationUser(user);

            Assert.Equal(2, service.ImportAll(user.Id, "co"));

            var contacts = AccountsKit.Contacts(user.Id);
            Assert.Equal(new[] { "Acme Co:Client,Supplier", "Known Co:", "Print Co:Client" }, contacts.Select(c => c.Name + ":" + string.Join(",", c.Roles.Select(r => r.Role.Name).OrderBy(n => n))));
            Assert.Equal(new[] { "a@x.test", "021 555", "1 High St", "PO Box 9" }, new[] { contacts[0].Email, contacts[0].Phones.Mobile, contacts[0].AddressHome.Address1, contacts[0].AddressWork.Address1 });
        }

        /// <summary>
        /// Job: the tax rates in use (active only) and the accounts, sorted into revenue, expense
        /// and payment accounts by type, each ordered by code.
        /// </summary>
        [Fact]
        public void TaxRatesAndAccounts_AreReadAndSorted()
        {
            xero.Add("TaxRates", new object[] { new { Name = "GST on Income", TaxType = "OUTPUT2", Status = "ACTIVE", EffectiveRate = 15m }, new { Name = "Old GST", TaxType = "OUTPUT", Status = "DELETED", EffectiveRate = 12.5m } });
            var accounts = new[] { "260:OTHERINCOME", "200:SALES", "210:REVENUE", "400:EXPENSE", "310:DIRECTCOSTS", "090:BANK", "610:CURRENT:pay", "800:EQUITY" };
            xero.Add("Accounts", accounts.Select(a => (object)new { AccountID = Guid.NewGuid(), Code = a.Split(':')[0], Name = a, Type = a.Split(':')[1], EnablePaymentsToAccount = a.EndsWith("pay") }));
            var provider = Provider();

            var rate = provider.FetchAllTaxRates().Single();
            Assert.Equal(new object[] { "OUTPUT2", 15m }, new object[] { rate.TaxType, rate.EffectiveRate });
            Assert.Equal(new[] { "200", "210", "260" }, provider.FetchRevenueAccounts().Select(a => a.Code));
            Assert.Equal(new[] { "310", "400" }, provider.FetchExpenseAccounts().Select(a => a.Code));
            Assert.Equal(new[] { "090", "610" }, provider.FetchPaymentAccounts().Select(a => a.Code));
            Assert.True(provider.CheckXeroAccountCode("800"));
            Assert.Single(xero.Server.Sent("GET", "/api.xro/2.0/Accounts"));
        }

        /// <summary>
        /// Job: the sale invoices from a date (the whole day, deleted ones left out) are read in
        /// date order with their lines.
        /// </summary>
        [Fact]
        public void FetchInvoicesFromDate_ReadsTheSalesInvoicesFromThatDay()
        {
            object Invoice(string number, string type, string status, string date) => new { InvoiceID = Guid.NewGuid(), InvoiceNumber = number, Type = type, Status = status, Date = date, Contact = new { Name = "Acme" }, Total = 115m, AmountDue = 15m, LineItems = new[] { new { Description = "Design", AccountCode = "200", LineAmount = 100m } } };
            xero.Add("Invoices", new[] { Invoice("INV-3", "ACCREC", "AUTHORISED", "2024-03-06T00:00:00"), Invoice("INV-2", "ACCREC", "PAID", "2024-03-05T00:00:00"), Invoice("INV-1", "ACCREC", "AUTHORISED", "2024-03-04T00:00:00"), Invoice("INV-9", "ACCREC", "DELETED", "2024-03-07T00:00:00"), Invoice("BILL-1", "ACCPAY", "AUTHORISED", "2024-03-06T00:00:00") });

            var invoices = Provider().FetchInvoicesFromDate(new DateTime(2024, 3, 5, 17, 0, 0));

            Assert.Equal(new[] { "INV-2", "INV-3" }, invoices.Select(i => i.Number));
            Assert.Equal(new object[] { "Acme", 115m, 15m, "Design", "200" }, new object[] { invoices[0].Contact.Name, invoices[0].Total, invoices[0].AmountDue, invoices[0].LineItems.Single().Description, invoices[0].LineItems.Single().AccountCode });
            Assert.Equal("Date >= DateTime(2024,3,5) && Type == \"ACCREC\" && Status != \"DELETED\"", HttpUtility.ParseQueryString(xero.Server.Sent("GET", "/api.xro/2.0/Invoices").Single().Query)["where"]);
        }

        /// <summary>
        /// Job: all expenses are the organisation's bills, read once and kept, not its sales
        /// invoices.
        /// </summary>
        [Fact]
        public void FetchAllExpenses_ReadsTheBills()
        {
            object Invoice(string number, string type) => new { InvoiceID = Guid.NewGuid(), InvoiceNumber = number, Type = type, Status = "AUTHORISED", Date = "2024-03-06T00:00:00", Contact = new { Name = "Acme" } };
            xero.Add("Invoices", new[] { Invoice("INV-1", "ACCREC"), Invoice("BILL-1", "ACCPAY"), Invoice("BILL-2", "ACCPAY") });
            var provider = Provider();

            Assert.Equal(new[] { "BILL-1", "BILL-2" }, provider.FetchAllExpenses().Select(i => i.Number).OrderBy(n => n));
            Assert.Equal(new[] { "BILL-1", "BILL-2" }, provider.FetchAllExpenses().Select(i => i.Number).OrderBy(n => n));
            Assert.Equal("Type == \"ACCPAY\"", HttpUtility.ParseQueryString(xero.Server.Sent("GET", "/api.xro/2.0/Invoices").Single().Query)["where"]);
        }

        /// <summary>
        /// Job: contacts marked Add are created 50 a batch and those marked Update changed; each
        /// comes back with the organisation's answer, a refused one with its validation error.
        /// </summary>
        [Fact]
        public void AddContact_CreatesInBatchesOf50AndUpdates()
        {
            var known = Guid.NewGuid();
            var contacts = Enumerable.Range(1, 60).Select(i => new XeroContact { Name = i == 55 ? "BAD Firm" : "Firm " + i, ContactNumber = "C-" + i, Action = "Add" }).ToList();
            contacts.Add(new XeroContact { Id = known, Name = "Known", ContactNumber = "C-0", Action = "Update" });
            contacts.Add(new XeroContact { Name = "Skipped", Action = "None" });

            var result = Provider().AddContact(contacts);

            Assert.Equal(contacts.Take(61).Select(c => c.Name), result.Select(c => c.Name));
            Assert.Equal(new[] { 50, 10 }, Written("PUT", "Contacts").Select(b => b.Count));
            Assert.Equal(known.ToString(), (string)Written("POST", "Contacts").Single().Single()["ContactID"]);
            Assert.Equal("BAD Firm is not valid", result[54].Errors.Single().Message);
            Assert.Equal(XeroValidationStatus.Error, result[54].ValidationStatus);
            Assert.All(result.Where(c => c.Name != "BAD Firm" && c.Name != "Known"), c => Assert.NotEqual(Guid.Empty, c.Id));
        }

        /// <summary>
        /// A batch the organisation fails as a whole comes back with every record of that batch
        /// marked as a batch error, after the records of the batches that went through.
        /// </summary>
        [Theory]
        [InlineData("Contacts")]
        [InlineData("Invoices")]
        [InlineData("Expenses")]
        public void AFailedBatch_KeepsTheBatchesBeforeIt(string collection)
        {
            var names = Enumerable.Range(1, 60).Select(i => i == 55 ? "CRASH 55" : "N-" + i).ToList();
            var provider = Provider();
            var invoices = names.Select(n => new XeroInvoice { Number = n, Contact = new XeroContact { Name = "Acme" } });

            var result = collection == "Contacts"
                ? provider.AddContact(names.Select(n => new XeroContact { Name = n, Action = "Add" })).Select(c => Tuple.Create(c.Name, c.Errors)).ToList()
                : (collection == "Invoices" ? provider.AddInvoices(invoices) : provider.AddExpenses(invoices)).Select(i => Tuple.Create(i.Number, i.Errors)).ToList();

            Assert.Equal(names, result.Select(r => r.Item1));
            Assert.All(result.Take(50), r => Assert.Empty(r.Item2));
            Assert.All(result.Skip(50), r => Assert.StartsWith("Batch Error: ", r.Item2.Single().Message));
        }

        /// <summary>
        /// Job: invoices are created for the organisation's contact of the same contact number,
        /// "(None)" items sent as no item, and come back with the currency the practice sent; a
        /// refused invoice comes back with its validation error.
        /// </summary>
        [Fact]
        public void AddInvoices_SendsForTheNumbersContactAndReportsRefusals()
        {
            var acme = Guid.NewGuid();
            xero.Add("Contacts", new object[] { new { ContactID = acme, Name = "Acme", ContactNumber = "C-1" } });
            XeroInvoice Invoice(string number) => new XeroInvoice { Number = number, Type = XeroInvoiceType.AccountsReceivable, Date = new DateTime(2024, 3, 6), Contact = new XeroContact { Name = "Acme Pty", ContactNumber = "C-1" }, IsForeignCurrency = true, ForeignCurrencyCode = "USD", LineItems = new List<XeroLineItem> { new XeroLineItem { Description = "Design", ItemCode = "(None)", AccountCode = "200", LineAmount = 100m } } };

            var result = Provider().AddInvoices(new[] { Invoice("INV-7"), Invoice("BAD-8") });

            var sent = Written("PUT", "Invoices").Single();
            Assert.Equal(new[] { acme.ToString(), "Acme", "" }, new[] { (string)sent[0]["Contact"]["ContactID"], (string)sent[0]["Contact"]["Name"], (string)sent[0]["LineItems"][0]["ItemCode"] });
            Assert.Equal(new object[] { "INV-7", true, "USD" }, new object[] { result[0].Number, result[0].IsForeignCurrency, result[0].ForeignCurrencyCode });
            Assert.NotEqual(Guid.Empty, result[0].Id);
            Assert.Equal("BAD-8 is not valid", result[1].Errors.Single().Message);
        }

        /// <summary>
        /// Job: a sync sends the contacts and invoices the user included (from the export data
        /// built for the preview), each invoice for the contact just created with its number,
        /// writes the connect history and ends with the settings' status at END.
        /// </summary>
        [Fact]
        public void SyncData_SendsTheIncludedAndRecordsTheRun()
        {
            var settings = new ConnectSettings { OrganisationId = user.Id, RemoteProviderId = 1 };
            PracticeDb.Add(settings);
            var service = Service();
            XeroContact Card(long invoice) => new XeroContact { Name = "Firm " + invoice, ContactNumber = "C-" + invoice, Action = "Add", SynergyInvoiceId = invoice, SynergyContactId = invoice };
            XeroInvoice Invoice(long id) => new XeroInvoice { SynergyInvoiceId = id, Number = "INV-" + id, Type = XeroInvoiceType.AccountsReceivable, Date = new DateTime(2024, 3, 6), Contact = Card(id), LineItems = new List<XeroLineItem> { new XeroLineItem { Description = "Fees", AccountCode = "200", LineAmount = 100m } } };
            var data = new XeroExportData { ExportContacts = new List<XeroContact> { Card(101), Card(102) }, ExportInvoices = new List<XeroInvoice> { Invoice(101), Invoice(102) } };
            ApplicationDataCache.Set(((XeroConnectService)service).GetCacheKeyForExportData(user, user.Id), data);

            var errors = service.SyncData(new ConnectSyncData { IncludedInvoiceIds = new List<long> { 101 } }, user, user.Id, settings.Id);

            service.RemoveCacheForExportData(user, user.Id);
            Assert.Empty(errors);
            Assert.Equal("Firm 101", (string)Written("PUT", "Contacts").Single().Single()["Name"]);
            var invoice = Written("PUT", "Invoices").Single().Single();
            Assert.Equal(new[] { "INV-101", (string)xero.Table("Contacts").Single()["ContactID"] }, new[] { (string)invoice["InvoiceNumber"], (string)invoice["Contact"]["ContactID"] });
            var history = PracticeDb.Read(db => db.ConnectHistory.Single(h => h.OrganisationId == user.Id));
            Assert.Equal(new object[] { settings.Id, 2L, true }, new object[] { history.ConnectSettingsId, history.RecordsTransferred, history.ConnectData.Contains("INV-101") });
            var stored = PracticeDb.Read(db => db.ConnectSettings.Single(c => c.Id == settings.Id));
            Assert.Equal(new object[] { false, "END" }, new object[] { stored.IsProcessing, stored.StatusMessage });
        }

        public void Dispose()
        {
            xero.Dispose();
        }
    }
}
