using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Models;
using Bralario.Tests.Accounts;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 014's QboProvider as the container hands it to QboConnectService, against a local company
    /// on port 18765 (qboApiBaseUrl, qboOAuthBaseUrl); the connection profile is the user's
    /// stored connect session row.
    /// </summary>
    public class QboTests
    {
        private readonly Dictionary<string, List<object>> tables = new Dictionary<string, List<object>>();
        private OrganisationUser user;

        private LocalHttpServer Company()
        {
            return new LocalHttpServer(r =>
            {
                if (r.Path == "/oauth2/v1/tokens/bearer")
                {
                    return IntegKit.Json(new { access_token = "new-token", refresh_token = "new-refresh", expires_in = 3600 });
                }
                if (r.Path.EndsWith("/query"))
                {
                    var query = HttpUtility.ParseQueryString(r.Query)["query"];
                    var table = Regex.Match(query, "(?i)FROM (\\w+)").Groups[1].Value;
                    var rows = tables.ContainsKey(table) ? tables[table] : new List<object>();
                    var page = Regex.Match(query, "STARTPOSITION (\\d+) MAXRESULTS (\\d+)");
                    var answer = query.Contains("COUNT(*)") ? (JToken)rows.Count : JArray.FromObject(page.Success ? rows.Skip(int.Parse(page.Groups[1].Value) - 1).Take(int.Parse(page.Groups[2].Value)) : rows);
                    return IntegKit.Json(new JObject { { "QueryResponse", new JObject { { query.Contains("COUNT(*)") ? "totalCount" : table, answer } } } });
                }
                if (r.Query.Contains("operation=delete"))
                {
                    var sent = JObject.Parse(r.Body);
                    var row = tables["Customer"].FirstOrDefault(c => (string)JObject.FromObject(c)["Id"] == (string)sent["Id"] && (string)JObject.FromObject(c)["SyncToken"] == (string)sent["SyncToken"]);
                    if (row == null)
                    {
                        return IntegKit.Json(new { Fault = new { type = "ValidationFault", Error = new[] { new { Message = "Object Not Found", Detail = "Object Not Found : Something you're trying to use has been made inactive or is not found.", code = "610" } } } }, 400);
                    }
                    tables["Customer"].Remove(row);
                    return IntegKit.Json(new { Customer = new { Id = (string)sent["Id"], status = "Deleted" } });
                }
                if (r.Body.Contains("DOWN"))
                {
                    return new LocalHttpServer.Answer { Status = 503, ContentType = "text/plain", Body = "Service Unavailable" };
                }
                var answers = new JArray();
                foreach (JObject item in JObject.Parse(r.Body)["BatchItemRequest"])
                {
                    var entity = item.Properties().Single(p => p.Name != "bId" && p.Name != "operation");
                    var name = (string)(entity.Value["DisplayName"] ?? entity.Value["DocNumber"]);
                    var stored = (JObject)entity.Value.DeepClone();
                    stored["Id"] = string.IsNullOrEmpty((string)stored["Id"]) ? "n" + item["bId"] : stored["Id"];
                    answers.Add(name.StartsWith("BAD")
                        ? new JObject { { "bId", item["bId"] }, { "Fault", JObject.FromObject(new { type = "ValidationFault", Error = new[] { new { Message = "Duplicate Name Exists Error", Detail = "The name supplied already exists: " + name, code = "6240" } } }) } }
                        : new JObject { { "bId", item["bId"] }, { entity.Name, stored } });
                }
                return IntegKit.Json(new JObject { { "BatchItemResponse", answers } });
            }, 18765);
        }

        private IQboProvider Provider(int expiresInMinutes = 60)
        {
            var profile = new RestProfile { OAuthAccessToken = "qbo-token", RefreshToken = "qbo-refresh", RealmId = "9130", ExpiresAtUtc = DateTime.UtcNow.AddMinutes(expiresInMinutes) };
            var qbo = IntegKit.Db<IQboProvider>(out user, 3, profile);
            qbo.InitialiseUser(user);
            return qbo;
        }

        private static List<string> Queries(LocalHttpServer company)
        {
            return company.Sent("GET", "/v3/company/9130/query").Select(r => HttpUtility.ParseQueryString(r.Query)["query"]).ToList();
        }

        /// <summary>
        /// Job: the customers are read with the stored token and company: the count first, then
        /// pages of 1000 until the count is reached, every query carrying the name filter (quotes
        /// escaped).
        /// </summary>
        [Theory]
        [InlineData("", 1001, "'%%'")]
        [InlineData("O'Brien", 1, "'%O\\'Brien%'")]
        public void FetchAllCustomers_ReadsEveryPageOfTheFilteredQuery(string name, int count, string like)
        {
            tables["Customer"] = Enumerable.Range(1, count).Select(i => (object)new { Id = i.ToString(), DisplayName = "C" + i, PrimaryEmailAddr = new { Address = "c" + i + "@x.test" } }).ToList();
            using (var company = Company())
            {
                var qbo = Provider();
                var found = name == "" ? qbo.FetchAllCustomers() : qbo.FindContactsByDisplayName(name);

                Assert.Equal(count, found.Select(c => c.QboId).Distinct().Count());
                Assert.Equal(new[] { "1", "C1", "c1@x.test" }, new[] { found[0].QboId, found[0].DisplayName, found[0].Email });
                var queries = Queries(company);
                Assert.Equal(count > 1000 ? 3 : 2, queries.Count);
                Assert.StartsWith("SELECT COUNT(*) FROM Customer", queries[0]);
                Assert.All(queries, q => Assert.Contains("WHERE DisplayName like " + like, q));
                Assert.EndsWith("STARTPOSITION " + (count > 1000 ? 1001 : 1) + " MAXRESULTS 1000", queries.Last());
                Assert.All(company.Requests, r => Assert.Equal("Bearer qbo-token", r.Headers["Authorization"]));
            }
        }

        /// <summary>
        /// Job: contacts are pushed in batches of 20 (new ones created, known ones sparse-updated
        /// with the service's current sync token); a refused one comes back as that contact with
        /// the service's detail as its validation error, also in a later batch.
        /// </summary>
        [Fact]
        public void AddCustomers_SendsBatchesOf20AndMapsEachFaultToItsContact()
        {
            tables["Customer"] = new List<object> { new { Id = "58", DisplayName = "Existing", SyncToken = "3" } };
            using (var company = Company())
            {
                var contacts = Enumerable.Range(1, 20).Select(i => new StdConnectContact { DisplayName = "New " + i }).ToList();
                contacts.Add(new StdConnectContact { DisplayName = "BAD 21" });
                contacts.Add(new StdConnectContact { QboId = "58", DisplayName = "Existing", Email = "e@x.test" });

                var result = Provider().AddCustomers(contacts);

                Assert.Equal(Enumerable.Range(0, 20).Select(i => "n" + i).Concat(new[] { null, "58" }), result.Select(c => c.QboId));
                Assert.Equal("BAD 21", result[20].DisplayName);
                Assert.Equal("The name supplied already exists: BAD 21", result[20].ValidationErrors.Single().Message);
                Assert.Empty(result[21].ValidationErrors);
                var batches = company.Sent("POST", "/v3/company/9130/batch").Select(r => (JArray)JObject.Parse(r.Body)["BatchItemRequest"]).ToList();
                Assert.Equal(new[] { "0-19 create", "20-20 create", "0-0 update" }, batches.Select(b => b.First()["bId"] + "-" + b.Last()["bId"] + " " + b[0]["operation"]));
                var update = batches[2][0]["Customer"];
                Assert.Equal(new[] { "58", "3", "True", "e@x.test" }, new[] { (string)update["Id"], (string)update["SyncToken"], (string)update["sparse"], (string)update["PrimaryEmailAddr"]["Address"] });
            }
        }

        /// <summary>
        /// Job: a contact read from the company is deleted there by its id and sync token.
        /// </summary>
        [Fact]
        public void DeleteContact_RemovesTheCustomerByItsIdAndSyncToken()
        {
            tables["Customer"] = new List<object> { new { Id = "58", DisplayName = "Acme", SyncToken = "3" }, new { Id = "59", DisplayName = "Other", SyncToken = "0" } };
            using (Company())
            {
                var qbo = Provider();

                qbo.DeleteContact(qbo.FetchAllCustomers().Where(c => c.QboId == "58").ToList());

                Assert.Equal(new[] { "59" }, tables["Customer"].Select(c => (string)JObject.FromObject(c)["Id"]));
            }
        }

        /// <summary>
        /// Job: a payment for an invoice the company no longer has comes back stored, or refused
        /// with the service's detail, without an invoice number.
        /// </summary>
        [Theory]
        [InlineData("PAY-1", "n0", null)]
        [InlineData("BAD-1", "", "The name supplied already exists: BAD-1")]
        public void AddPayment_ForAnInvoiceTheCompanyLacksComesBackWithoutItsNumber(string number, string id, string error)
        {
            tables["Customer"] = new List<object> { new { Id = "58", DisplayName = "Acme" } };
            tables["PaymentMethod"] = new List<object> { new { Id = "1", Name = "Cash" } };
            using (Company())
            {
                var payment = new StdConnectPayment { DocNumber = number, InvoiceNumber = "INV-7", InvoiceDate = new DateTime(2024, 3, 6), QboInvoiceId = "130", QboCustomer = new StdConnectContact { DisplayName = "Acme" }, PaymentMethod = new StdConnectPaymentMethod { Name = "Cash" }, TxnDate = new DateTime(2024, 3, 8), TotalAmt = 50 };
                payment.LineItems = new List<QboPaymentLineItem> { new QboPaymentLineItem { Amount = 50 } };

                var stored = Provider().AddPayment(payment);

                Assert.Equal(new[] { id, number, null }, new[] { stored.QboId, stored.DocNumber, stored.InvoiceNumber });
                Assert.Equal(error, stored.ValidationErrors.SingleOrDefault()?.Message);
            }
        }

        /// <summary>
        /// Job: an invoice is pushed with the customer and line items found by name in the
        /// company; the stored invoice comes back with its id and the sent foreign currency, or,
        /// when refused, as sent with the service's detail as validation error.
        /// </summary>
        [Theory]
        [InlineData("INV-7", "n0", null)]
        [InlineData("BAD-7", null, "The name supplied already exists: BAD-7")]
        public void AddInvoice_PushesWithTheCompanysIdsAndMapsARefusal(string number, string id, string error)
        {
            tables["Customer"] = new List<object> { new { Id = "58", DisplayName = "Acme" } };
            tables["Item"] = new List<object> { new { Id = "7", Name = "Fees" } };
            using (var company = Company())
            {
                var invoice = new StdConnectInvoice { DocNumber = number, InvoiceNumber = number, TxnDate = new DateTime(2024, 3, 6), Contact = new StdConnectContact { DisplayName = "Acme" }, IsForeignCurrency = true, ForeignCurrencyCode = "USD", ForeignCurrencySymbol = "$", ExchangeRate = 0.8m };
                invoice.InvoiceLines.Add(new StdConnectInvoiceLineItem { Name = "Design", LineItem = new StdConnectItem { Name = "Fees" }, Qty = 2, UnitPrice = 50, NetAmount = 100, QboTaxCodeId = "5" });

                var stored = Provider().AddInvoice(invoice);

                Assert.Equal(new[] { id, number, "58", "7" }, new[] { stored.QboId, stored.DocNumber, stored.QboCustId, stored.InvoiceLines.Single().LineItem.Name });
                Assert.Equal(error, stored.ValidationErrors.SingleOrDefault()?.Message);
                Assert.Equal(new object[] { true, "USD", "$" }, new object[] { stored.IsForeignCurrency, stored.ForeignCurrencyCode, stored.ForeignCurrencySymbol });
                var sent = JObject.Parse(company.Sent("POST", "/batch").Single().Body)["BatchItemRequest"][0]["Invoice"];
                Assert.Equal(new[] { "58", "7", "5", "USD", "1.25" }, new[] { (string)sent["CustomerRef"]["value"], (string)sent["Line"][0]["SalesItemLineDetail"]["ItemRef"]["value"], (string)sent["Line"][0]["SalesItemLineDetail"]["TaxCodeRef"]["value"], (string)sent["CurrencyRef"]["value"], ((decimal)sent["ExchangeRate"]).ToString("0.00") });
            }
        }

        /// <summary>
        /// Job: bills go in batches of 20; a batch the service does not take at all (here it is
        /// unavailable) fails the export rather than leaving out its bills and pairing the rest
        /// with other bills' Synergy ids.
        /// </summary>
        [Fact]
        public void AddBill_FailsWhenAWholeBatchFails()
        {
            using (Company())
            {
                var bills = Enumerable.Range(0, 21).Select(i => new StdConnectBill { SynergyBillId = i, SynergyBillNumber = (i == 0 ? "DOWN-" : "B-") + i, TxnDate = new DateTime(2024, 3, 6), Supplier = new StdConnectSupplier { DisplayName = "Acme" } }).ToList();

                Assert.Throws<Intuit.Ipp.Exception.IdsException>(() => Provider().AddBill(bills));
            }
        }

        /// <summary>
        /// Job: the invoices from a date are read (inclusive, by date) with their item lines and
        /// the balance still due.
        /// </summary>
        [Fact]
        public void FetchInvoicesFromDate_ReadsTheItemLinesAndBalance()
        {
            tables["Invoice"] = new List<object> { JObject.Parse("{'Id':'130','DocNumber':'INV-7','TxnDate':'2024-03-06','CustomerRef':{'value':'58'},'Balance':55.5,'Line':[{'Description':'Design','Amount':100,'DetailType':'SalesItemLineDetail','SalesItemLineDetail':{'ItemRef':{'value':'7'},'Qty':2,'UnitPrice':50}},{'Amount':100,'DetailType':'SubTotalLineDetail'}]}") };
            using (var company = Company())
            {
                var invoice = Provider().FetchInvoicesFromDate(new DateTime(2024, 3, 5, 17, 0, 0)).Single();

                Assert.Equal(new object[] { "130", "INV-7", "58", 55.5m, new DateTime(2024, 3, 6) }, new object[] { invoice.QboId, invoice.DocNumber, invoice.QboCustId, invoice.AmountDue, invoice.TxnDate.Date });
                var line = invoice.InvoiceLines.Single();
                Assert.Equal(new object[] { "Design", "7", 2m, 50m, 100m }, new object[] { line.Name, line.LineItem.Name, line.Qty, line.UnitPrice, line.TotalAmount });
                Assert.All(Queries(company), q => Assert.Contains("FROM Invoice WHERE TxnDate >= '2024-03-05'", q));
            }
        }

        /// <summary>
        /// Job: a payment that applies a credit note to its original invoice is read as one payment
        /// of that invoice, net of the credit, also when the credit line comes first.
        /// </summary>
        [Fact]
        public void FetchPaymentsFromDate_NetsACreditLineListedBeforeItsInvoice()
        {
            tables["Invoice"] = new List<object> { new { Id = "130", DocNumber = "INV-7" } };
            tables["Payment"] = new List<object> { JObject.Parse("{'Id':'9','Line':[{'Amount':30,'LinkedTxn':[{'TxnId':'77','TxnType':'CreditMemo'}]},{'Amount':100,'LinkedTxn':[{'TxnId':'130','TxnType':'Invoice'}]}]}") };
            using (Company())
            {
                var credits = new List<StdConnectCredit> { new StdConnectCredit { QboId = "77", StatementMemo = "Original invoice #INV-7" } };
                var payment = Provider().FetchPaymentsFromDate(new DateTime(2024, 3, 1), credits).Single();

                Assert.Equal(new object[] { "INV-7", 70m }, new object[] { payment.InvoiceNumber, payment.TotalAmt });
            }
        }

        /// <summary>
        /// Job: the payments from a date are read page by page, one record per invoice a payment
        /// settles, and the provider keeps the payments of every page.
        /// </summary>
        [Fact]
        public void FetchPaymentsFromDate_ReadsAndKeepsThePaymentsOfEveryPage()
        {
            tables["Invoice"] = new List<object> { new { Id = "130", DocNumber = "INV-7" } };
            var line = new { Amount = 1, LinkedTxn = new[] { new { TxnId = "130", TxnType = "Invoice" } } };
            tables["Payment"] = Enumerable.Range(1, 1001).Select(i => (object)new { Id = i.ToString(), Line = new[] { line, line } }).ToList();
            using (Company())
            {
                var qbo = Provider();
                var payments = qbo.FetchPaymentsFromDate(new DateTime(2024, 3, 1));

                Assert.Equal(new[] { 2002, 1001 }, new[] { payments.Count, ((QboProvider)qbo).QboPayments.Count });
            }
        }

        /// <summary>
        /// Job: the accounts are read and sorted by name; bank and fixed asset accounts count as
        /// payment accounts, income as revenue, expense, other expense and cost of sales as expense.
        /// </summary>
        [Fact]
        public void FetchAccounts_SortsThemIntoTheirKinds()
        {
            tables["Account"] = new[] { "Bank:Cheque", "Fixed Asset:Van", "Income:Sales", "Other Income:Interest", "Expense:Rent", "Cost of Goods Sold:Materials", "Equity:Capital" }
                .Select((a, i) => (object)new { Id = "a" + i, Name = a.Split(':')[1], AcctNum = (100 + i).ToString(), AccountType = a.Split(':')[0] }).ToList();
            using (Company())
            {
                var qbo = Provider();

                Assert.Equal(7, qbo.FetchAllAccounts().Count);
                Assert.Equal(new[] { "Cheque", "Van" }, qbo.FetchAllPaymentAccounts().Select(a => a.AccountName));
                var revenue = qbo.FetchAllRevenueAccounts().Single();
                Assert.Equal(new object[] { "a2", "102", QboAccountTypeEnum.Income }, new object[] { revenue.QboId, revenue.AccountCode, revenue.AccountType });
                Assert.Equal(new[] { "Materials", "Rent" }, qbo.FetchAllExpenseAccounts().Select(a => a.AccountName));
            }
        }

        /// <summary>
        /// Job: 014's WiiseProvider, its company on the same port (ida:BaseUrlWiise), gives the bank
        /// accounts as payment accounts, with their type, so the bank lookup finds one.
        /// </summary>
        [Fact]
        public void Wiise_PaymentAccountsAreTheBankAccounts()
        {
            var accounts = new[] { new { id = "w1", number = "1100", displayName = "Sales", category = "Income" }, new { id = "w2", number = "1200", displayName = "Cheque", category = "Bank" } };
            using (new LocalHttpServer(r => IntegKit.Json(new { value = accounts }), 18765))
            {
                var wiise = IntegKit.Db<IWiiseProvider>(out user, 5, new RestProfile { OAuthAccessToken = "wiise-token", RemoteCompanyIdentifier = "c1" });
                wiise.InitialiseUser(user);

                Assert.Equal("w2", wiise.GetPaymentAccount());
                Assert.Equal(new[] { "1200 - Cheque" }, wiise.FetchAllPaymentAccounts().Select(a => a.AccountName));
            }
        }

        /// <summary>
        /// Job: connecting starts at the sign-in address with the client id, the accounting scope
        /// and the program's callback; disconnecting revokes the refresh token and deletes the
        /// user's stored profile. (Storing a new or refreshed token also writes the profile into
        /// the web session, which needs a hosted web request: not run here.)
        /// </summary>
        [Fact]
        public void Connection_StartsAtSignInAndDisconnectRevokesAndForgets()
        {
            using (var company = Company())
            {
                var qbo = Provider();
                var signIn = new Uri(qbo.GetAuthorizationCodeUrl(user));
                var query = HttpUtility.ParseQueryString(signIn.Query);
                Assert.Equal("http://127.0.0.1:18765/connect/oauth2", signIn.GetLeftPart(UriPartial.Path));
                Assert.Equal(new[] { "qbo-client", "com.intuit.quickbooks.accounting", "http://127.0.0.1:18765/Connect/QboOAuth/Authorize" }, new[] { query["client_id"], query["scope"], query["redirect_uri"] });

                qbo.Disconnect(user);

                Assert.Equal("qbo-refresh", (string)JObject.Parse(company.Sent("POST", "/oauth2/v1/tokens/revoke").Single().Body)["token"]);
                Assert.Null(AccountsKit.Session(user, 3));
                Assert.Null(qbo.GetRestProfile(user).OAuthAccessToken);
            }
        }
    }
}
