using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Bralario.Data.MailChimp.Abstract;
using Bralario.Data.MailChimp.Entities;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 011 against a local MailChimp on port 18763 (MailChimpBaseUrl "…/{0}/3.0/", key
    /// "abc123-us9", list "list1").
    /// </summary>
    public class MailChimpTests
    {
        private const string Members = "/us9/3.0/lists/list1/members";

        private static string Hash(string email)
        {
            return string.Concat(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(email.ToLower())).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Job: a new address is put on the list at its subscriber hash (data centre from the key)
        /// as subscribed with sign-up "App" and every merge field sent; an address already on the
        /// list is updated without a status, so one who opted out is not subscribed again.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AddEmailToList_SubscribesOnlyNewAddresses(bool existing)
        {
            var path = Members + "/" + Hash("Ann@Example.com");
            using (var mailChimp = new LocalHttpServer(r => r.Method == "GET"
                ? (existing ? IntegKit.Json(new { email_address = "ann@example.com", status = "unsubscribed" }) : IntegKit.Json(new { status = 404 }, 404))
                : IntegKit.Json(new { id = "m1", email_address = "ann@example.com", status = existing ? "unsubscribed" : "subscribed" }), 18763))
            {
                var member = new Member { email_address = "Ann@Example.com" };
                member.merge_fields.FNAME = "Ann";
                var stored = IntegKit.Resolve<IMailChimpProxy>().AddEmailToList(member);

                Assert.Equal("m1", stored.id);
                var put = mailChimp.Sent("PUT", path).Single();
                Assert.StartsWith("Basic ", put.Headers["Authorization"]);
                var body = JObject.Parse(put.Body);
                Assert.Equal("Ann", (string)body["merge_fields"]["FNAME"]);
                Assert.Equal("", (string)body["merge_fields"]["LNAME"]);
                Assert.Equal(existing ? null : "subscribed", (string)body["status"]);
                Assert.Equal(existing ? null : "App", (string)body["merge_fields"]["SIGNUP"]);
            }
        }

        /// <summary>
        /// Job: when the look-up of an address fails for another reason than "not found" (a server
        /// error), nothing is put, so one who opted out is not subscribed again.
        /// </summary>
        [Fact]
        public void AddEmailToList_PutsNothingWhenTheLookupFails()
        {
            using (var mailChimp = new LocalHttpServer(r => r.Method == "GET"
                ? IntegKit.Json(new { status = 500 }, 500)
                : IntegKit.Json(new { id = "m1", email_address = "ann@example.com", status = "subscribed" }), 18763))
            {
                var member = new Member { email_address = "ann@example.com" };

                Assert.Null(IntegKit.Resolve<IMailChimpProxy>().AddEmailToList(member));
                Assert.Empty(mailChimp.Sent("PUT", Members));
            }
        }

        /// <summary>
        /// Job: members changed between two dates are read in pages of 100 until total_items is
        /// reached; an unsubscribed member is given its activity.
        /// </summary>
        [Fact]
        public void GetMailChimpUpdates_ReadsEveryPageAndTheActivityOfUnsubscribers()
        {
            using (var mailChimp = new LocalHttpServer(r =>
            {
                if (r.Path.EndsWith("/activity"))
                {
                    return IntegKit.Json(new { activity = new[] { new { action = "unsub", campaign_id = "c9" } }, total_items = 1 });
                }
                var offset = int.Parse(r.Query.Split('&').First(q => q.TrimStart('?').StartsWith("offset=")).Split('=')[1]);
                var page = Enumerable.Range(offset, Math.Min(100, 150 - offset)).Select(i => new { email_address = "m" + i + "@x.test", status = i == 120 ? "unsubscribed" : "subscribed" });
                return IntegKit.Json(new { total_items = 150, members = page });
            }, 18763))
            {
                var members = IntegKit.Resolve<IMailChimpProxy>().GetMailChimpUpdates(new DateTime(2024, 1, 1), new DateTime(2024, 2, 1));

                Assert.Equal(150, members.Select(m => m.email_address).Distinct().Count());
                Assert.Equal(2, mailChimp.Sent("GET", Members + "?").Count);
                Assert.Contains("since_last_changed=2024-01-01T00%3a00%3a00", mailChimp.Requests.First().Query, StringComparison.OrdinalIgnoreCase);
                Assert.Equal("c9", members.Single(m => m.email_address == "m120@x.test").activity.Single().campaign_id);
                Assert.Single(mailChimp.Sent("GET", Hash("m120@x.test") + "/activity"));
            }
        }

        /// <summary>
        /// A page that fails (here the second) fails the read, rather than giving what came before.
        /// </summary>
        [Fact]
        public void GetMailChimpUpdates_FailsWhenAPageFails()
        {
            using (new LocalHttpServer(r => r.Query.Contains("offset=0")
                ? IntegKit.Json(new { total_items = 150, members = new[] { new { email_address = "m0@x.test", status = "subscribed" } } })
                : IntegKit.Json(new { status = 500 }, 500), 18763))
            {
                Assert.ThrowsAny<Exception>(() => IntegKit.Resolve<IMailChimpProxy>().GetMailChimpUpdates(new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)));
            }
        }

        /// <summary>
        /// Unsubscribing patches only the status; a refused call gives null.
        /// </summary>
        [Theory]
        [InlineData(200, "unsubscribed")]
        [InlineData(404, null)]
        public void UnsubscribeMember_PatchesTheStatus(int status, string expected)
        {
            using (var mailChimp = new LocalHttpServer(r => IntegKit.Json(new { email_address = "ann@example.com", status = "unsubscribed" }, status), 18763))
            {
                var member = IntegKit.Resolve<IMailChimpProxy>().UnsubscribeMember("ann@example.com");

                Assert.Equal(expected, member?.status);
                var patch = mailChimp.Sent("PATCH", Members + "/" + Hash("ann@example.com")).Single();
                Assert.Equal("unsubscribed", (string)JObject.Parse(patch.Body)["status"]);
                Assert.Single(JObject.Parse(patch.Body).Properties());
            }
        }
    }
}
