using System.Linq;
using Bralario.Data.Zendesk.Abstract;
using Bralario.Data.Zendesk.Entities;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 018 against a local Zendesk (its URL is handed to CreateApiConnection, as the caller does).
    /// </summary>
    public class ZendeskTests
    {
        private static IZendeskProxy Connect(LocalHttpServer zendesk)
        {
            var proxy = IntegKit.Resolve<IZendeskProxy>();
            Assert.True(proxy.CreateApiConnection(zendesk.BaseUrl, "agent@practice.test", "tok", "en-AU"));
            return proxy;
        }

        /// <summary>
        /// Job: the practice's organisation is found by external id: none is created (country
        /// field, domains, shared tickets), one is updated with only the domains it lacks, and with
        /// several matches nothing is written and 0 is returned.
        /// </summary>
        [Theory]
        [InlineData(0, "POST", 501L)]
        [InlineData(1, "PUT", 77L)]
        [InlineData(2, null, 0L)]
        public void AddOrUpdateOrganisation_CreatesUpdatesOrLeavesAlone(int matches, string write, long expectedId)
        {
            var found = Enumerable.Range(0, matches).Select(i => new { id = 77 + i, external_id = "org-17", name = "Old", domain_names = new[] { "acme.test" } }).ToArray();
            using (var zendesk = new LocalHttpServer(r => r.Method == "GET"
                ? IntegKit.Json(new { count = matches, organizations = found })
                : IntegKit.Json(new { organization = new { id = r.Method == "POST" ? 501 : 77 } })))
            {
                var organisation = new Organisation { ExternalId = "org-17", Name = "Acme Architects", Country = "Australia" };
                organisation.Domain_Names.AddRange(new[] { "acme.test", "acme-arch.test" });

                Assert.Equal(expectedId, Connect(zendesk).AddOrUpdateOrganistaion(organisation));

                Assert.Equal("?external_id=org-17", zendesk.Requests.First().Query);
                var writes = zendesk.Requests.Where(r => r.Method != "GET").ToList();
                Assert.Equal(write, writes.SingleOrDefault()?.Method);
                if (write != null)
                {
                    var sent = JObject.Parse(writes[0].Body)["organization"];
                    Assert.Equal(write == "POST" ? "/api/v2/organizations.json" : "/api/v2/organizations/77.json", writes[0].Path);
                    Assert.Equal("Acme Architects", (string)sent["name"]);
                    Assert.Equal("Australia", (string)sent["organization_fields"]["org_country"]);
                    Assert.Equal(new[] { "acme.test", "acme-arch.test" }, sent["domain_names"].Select(d => (string)d));
                }
            }
        }

        /// <summary>
        /// Job: each user is matched by e-mail against every page of the organisation's users and
        /// the account-wide search: a member is updated (a UTC time zone keeps the stored one), a
        /// member of several organisations is updated with memberships re-sent, a user without an
        /// organisation is linked, a user of another organisation gets a second membership, and an
        /// unknown address becomes a new end user.
        /// </summary>
        [Fact]
        public void AddOrUpdateUsers_UpdatesLinksOrCreatesEachUser()
        {
            LocalHttpServer zendesk = null;
            zendesk = new LocalHttpServer(r =>
            {
                if (r.Path == "/api/v2/organizations/55/users.json")
                {
                    return r.Query.Contains("page=2")
                        ? IntegKit.Json(new { users = new[] { new { id = 3, email = "late@x.test" } } })
                        : IntegKit.Json(new { users = new object[] { new { id = 1, email = "Ann@x.test", time_zone = "Sydney" }, new { id = 2, email = "multi@x.test" } }, next_page = zendesk.BaseUrl + "api/v2/organizations/55/users.json?page=2" });
                }
                if (r.Path == "/api/v2/users/search.json")
                {
                    var found = r.Query.Contains("linked") ? new object[] { new { id = 10 } } : r.Query.Contains("other") ? new object[] { new { id = 11, organization_id = 99 } } : new object[0];
                    return IntegKit.Json(new { users = found });
                }
                if (r.Path.EndsWith("/organization_memberships.json") && r.Method == "GET")
                {
                    var count = r.Path.Contains("/users/2/") ? 2 : 1;
                    return IntegKit.Json(new { count, organization_memberships = Enumerable.Range(0, count).Select(i => new { user_id = 2, organization_id = 55 + i }) });
                }
                return IntegKit.Json(r.Method == "POST" && r.Path == "/api/v2/users.json" ? "{\"user\":{\"id\":20}}" : r.Body);
            });
            using (zendesk)
            {
                var users = new[] { "ann@x.test", "multi@x.test", "late@x.test", "linked@x.test", "other@x.test", "new@x.test" }
                    .Select(e => new User { Email = e, Name = "N " + e, Time_zone = "UTC" }).ToList();

                Connect(zendesk).AddOrUpdateUsers(55, users);

                var writes = zendesk.Requests.Where(r => r.Method != "GET").Select(r => r.Method + " " + r.Path).ToList();
                Assert.Equal(new[] { "PUT /api/v2/users/1.json", "PUT /api/v2/users/2.json", "POST /api/v2/organization_memberships/create_many.json", "PUT /api/v2/users/3.json", "PUT /api/v2/users/10.json", "POST /api/v2/users/11/organization_memberships.json", "POST /api/v2/users.json" }, writes);
                var ann = JObject.Parse(zendesk.Sent("PUT", "/users/1.json").Single().Body)["user"];
                Assert.Equal("N ann@x.test", (string)ann["name"]);
                Assert.Equal("Sydney", (string)ann["time_zone"]);
                Assert.Equal(55, (long)JObject.Parse(zendesk.Sent("PUT", "/users/10.json").Single().Body)["user"]["organization_id"]);
                var membership = JObject.Parse(zendesk.Sent("POST", "/users/11/").Single().Body)["organization_membership"];
                Assert.Equal(55, (long)membership["organization_id"]);
                Assert.False((bool)membership["default"]);
                var created = JObject.Parse(zendesk.Sent("POST", "/api/v2/users.json").Single().Body)["user"];
                Assert.Equal(new object[] { "new@x.test", 55L, "end-user", "organization" }, new object[] { (string)created["email"], (long)created["organization_id"], (string)created["role"], (string)created["ticket_restriction"] });
            }
        }
    }
}
