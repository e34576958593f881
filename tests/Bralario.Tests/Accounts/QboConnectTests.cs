using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// The QuickBooks company's address (qboApiBaseUrl, port 18765) is the one Integrations/QboTests
    /// serves, so these tests run on their own, after the parallel ones.
    /// </summary>
    [CollectionDefinition("QBO company, alone", DisableParallelization = true)]
    public class QboCompanyAlone
    {
    }

    /// <summary>
    /// 003's QboConnectService as the container builds it, with 014's provider against a local
    /// QuickBooks company answering its customer queries; the user's profile is the connect
    /// session row of provider 3. (Import and ImportAll write their history against the connection
    /// held in the web session, which needs a hosted web request: not run here.)
    /// </summary>
    [Collection("QBO company, alone")]
    public class QboConnectTests
    {
        /// <summary>
        /// Job: the customers to import are the company's customers whose display name holds the
        /// search, named by company name or, for a person, by display name; one the practice
        /// already holds by that name is not new; the shipping address becomes the home address
        /// and the billing address the billing one.
        /// </summary>
        [Fact]
        public void FindContactsToImport_NamesAndMatchesTheCompanysCustomers()
        {
            var customers = new[]
            {
                JObject.FromObject(new { Id = "58", DisplayName = "Acme Pty", CompanyName = "Acme Pty", PrimaryEmailAddr = new { Address = "a@x.test" } }),
                JObject.FromObject(new { Id = "59", DisplayName = "Jo Smith", GivenName = "Jo", FamilyName = "Smith", BillAddr = new { Line1 = "1 Bill St", City = "Auckland" }, ShipAddr = new { Line1 = "2 Ship St", City = "Nelson" }, Mobile = new { FreeFormNumber = "021 555" } }),
                JObject.FromObject(new { Id = "60", DisplayName = "Fresh Ltd", CompanyName = "Fresh Ltd" })
            };
            using (var company = new LocalHttpServer(r =>
            {
                var query = HttpUtility.ParseQueryString(r.Query)["query"];
                var like = Regex.Match(query, "like '%(.*)%'").Groups[1].Value.ToLower();
                var rows = customers.Where(c => ((string)c["DisplayName"]).ToLower().Contains(like)).ToList();
                var page = Regex.Match(query, "STARTPOSITION (\\d+) MAXRESULTS (\\d+)");
                JToken answer = query.Contains("COUNT(*)") ? (JToken)rows.Count : new JArray(rows.Skip(int.Parse(page.Groups[1].Value) - 1).Take(int.Parse(page.Groups[2].Value)));
                return IntegKit.Json(new JObject { { "QueryResponse", new JObject { { query.Contains("COUNT(*)") ? "totalCount" : "Customer", answer } } } });
            }, 18765))
            {
                var profile = new RestProfile { OAuthAccessToken = "qbo-token", RefreshToken = "qbo-refresh", RealmId = "9130", ExpiresAtUtc = DateTime.UtcNow.AddMinutes(60) };
                var service = IntegKit.Db<IQboConnectService>(out var user, 3, profile);
                PracticeDb.Add(new Contact { OrganisationId = user.Id, Name = "Acme Pty" }, new Contact { OrganisationId = user.Id, Name = "Jo Smith" });
                service.InitialiseUser(user);

                var found = service.FindContactsToImport(user.Id, "T");

                Assert.Equal(new[] { "Acme Pty:False", "Fresh Ltd:True", "Jo Smith:False" }, found.Select(c => c.Name + ":" + c.IsNew).OrderBy(n => n));
                var jo = found.Single(c => c.Name == "Jo Smith");
                Assert.Equal(new object[] { "Jo", "Smith", "2 Ship St", "Nelson", "1 Bill St", "Auckland", "021 555", true }, new object[] { jo.FirstName, jo.LastName, jo.Address1, jo.Town, jo.BillingAddress1, jo.BillingTown, jo.Mobile, jo.IsClient });
                Assert.All(company.Requests, r => Assert.Contains("WHERE DisplayName like '%T%'", HttpUtility.ParseQueryString(r.Query)["query"]));
            }
        }

        /// <summary>
        /// Job: each session's account lists are its own company's, cached for that session, and
        /// a refresh of the session reads them again.
        /// </summary>
        [Fact]
        public void GetAllQboAccounts_AreTheSessionsOwnCompanys()
        {
            var names = new Dictionary<string, string> { { "9130", "Cheque" }, { "9131", "Savings" } };
            using (new LocalHttpServer(r =>
            {
                var query = HttpUtility.ParseQueryString(r.Query)["query"];
                var rows = query.Contains("FROM Account") ? new JArray(JObject.FromObject(new { Id = "1", Name = names[r.Path.Contains("9131") ? "9131" : "9130"], AccountType = "Bank" })) : new JArray();
                return IntegKit.Json(new JObject { { "QueryResponse", new JObject { { query.Contains("COUNT(*)") ? "totalCount" : Regex.Match(query, "(?i)FROM (\\w+)").Groups[1].Value, query.Contains("COUNT(*)") ? (JToken)rows.Count : rows } } } });
            }, 18765))
            {
                var first = IntegKit.Db<IQboConnectService>(out var firstUser, 3, new RestProfile { OAuthAccessToken = "qbo-token", RefreshToken = "qbo-refresh", RealmId = "9130", ExpiresAtUtc = DateTime.UtcNow.AddMinutes(60) });
                var second = IntegKit.Db<IQboConnectService>(out var secondUser, 3, new RestProfile { OAuthAccessToken = "qbo-token", RefreshToken = "qbo-refresh", RealmId = "9131", ExpiresAtUtc = DateTime.UtcNow.AddMinutes(60) });
                first.InitialiseUser(firstUser);
                second.InitialiseUser(secondUser);
                string firstSession = Guid.NewGuid().ToString(), secondSession = Guid.NewGuid().ToString();

                Assert.Equal("Cheque", first.GetAllQboAccounts(firstSession).Single().AccountName);
                Assert.Equal("Savings", second.GetAllQboAccounts(secondSession).Single().AccountName);
                Assert.Equal("Savings", second.GetAllQboPaymentAccounts(secondSession).Single().AccountName);

                names["9131"] = "Reserve";
                second.RefreshQboData(secondSession);
                var again = AccountsKit.Resolve<IQboConnectService>(secondUser);
                again.InitialiseUser(secondUser);
                Assert.Equal("Reserve", again.GetAllQboAccounts(secondSession).Single().AccountName);
            }
        }
    }
}
