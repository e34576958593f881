/*
 * Plays a Xero organisation for tests over a local HTTP server. Answer routes each request by
 * path: first the OAuth token exchange, then, once the access token and consumer key pass, the
 * accounting collections held in Tables. Tests seed rows through Add or Table before making calls
 * and read Tables afterwards. Profile builds a stored session whose tokens are the ones Answer
 * accepts. GET filters rows with Matches, then orders and pages them; PUT and POST give every item
 * a status, and only an accepted PUT is stored. Dispose must run before another instance starts,
 * since each one binds the same port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// A Xero organisation on port 18771 (XeroBaseApiUrl): the OAuth 1.0a request and access
    /// token exchange (verifier "verifier-1"), and the accounting API (api.xro/2.0) signed with the
    /// access token "acc-1": collections read 100 a page with the where terms
    /// (== != &gt;= &lt;= joined by &amp;&amp;, DateTime(y,m,d) or quoted values) and order, written by
    /// PUT (create) and POST (update) with summarizeErrors=false, each record answered with its
    /// status: a name or number starting with BAD is refused with a validation error, and a batch
    /// holding one starting with CRASH fails as a whole (500).
    /// </summary>
    public sealed class XeroOrganisation : IDisposable
    {
        /// <summary>
        /// Keeps date strings as string tokens, so Matches parses them itself and ordering compares
        /// the text as it was sent. Json.NET would otherwise turn ISO dates into date tokens.
        /// </summary>
        private static readonly JsonSerializerSettings Raw = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        /// <summary>
        /// The id field a PUT fills in for each collection; a PUT to any collection not listed here
        /// throws at this lookup.
        /// </summary>
        private static readonly Dictionary<string, string> Ids = new Dictionary<string, string> { { "Contacts", "ContactID" }, { "Invoices", "InvoiceID" } };
        /// <summary>
        /// Rows for each collection name, shared by the tests and every request; Table creates an
        /// entry on first use.
        /// </summary>
        public readonly Dictionary<string, List<JObject>> Tables = new Dictionary<string, List<JObject>>();
        public readonly LocalHttpServer Server;
        /// <summary>
        /// Tests may replace this value; a request for Organisation returns it as the only entry.
        /// </summary>
        public object Organisation = new { Name = "Clearwater Ltd", ShortCode = "!ab12C", CountryCode = "NZ" };

        public XeroOrganisation()
        {
            Server = new LocalHttpServer(Answer, 18771);
        }

        /// <summary>The session row as stored once the user is connected, the token valid for the minutes given.</summary>
        public static string Profile(OrganisationUser user, double minutes = 30)
        {
            // TokenKey and ConsumerKey are the values Answer demands on API calls, so a profile
            // built here is accepted; a negative minutes value gives a token that has already
            // expired.
            var token = new { UserId = user.Username, OrganisationId = "!ab12C", ConsumerKey = "xero-key", ConsumerSecret = "xero-secret", TokenKey = "acc-1", TokenSecret = "acc-secret", ExpiresAt = DateTime.UtcNow.AddMinutes(minutes) };
            // The short code and the return path follow the JSON behind their markers; the short
            // code matches the one in Organisation.
            return JsonConvert.SerializeObject(new { Request = new { }, Access = new Dictionary<string, object> { { user.Username, token } } }) + "__RemoteCompanyIdentifier__!ab12C__XeroReturnUrl__/done";
        }

        public List<JObject> Table(string collection)
        {
            // Because the list is created lazily, a GET of a collection that was never seeded
            // answers with an empty array.
            if (!Tables.ContainsKey(collection))
            {
                Tables[collection] = new List<JObject>();
            }
            return Tables[collection];
        }

        public void Add(string collection, IEnumerable<object> rows)
        {
            // Serialising and reading back turns any object, anonymous ones included, into a
            // JObject; Raw keeps its dates as the ISO text that Matches parses.
            Table(collection).AddRange(rows.Select(r => JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(r), Raw)));
        }

        private LocalHttpServer.Answer Answer(LocalHttpServer.Request r)
        {
            // Collects the key="value" pairs of the OAuth header, percent-decoded. With no header
            // the map is empty, every Value is null and API calls get 401; a repeated key makes
            // ToDictionary throw.
            var oauth = Regex.Matches(r.Headers["Authorization"] ?? "", "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
            string Value(string key) => oauth.ContainsKey(key) ? oauth[key] : null;
            // Only token values are ever compared, never signatures, and the request token is
            // always granted.
            if (r.Path == "/oauth/RequestToken")
            {
                return Form("oauth_token=req-1&oauth_token_secret=req-secret&oauth_callback_confirmed=true");
            }
            if (r.Path == "/oauth/AccessToken")
            {
                // An expires_in of 1800 seconds is 30 minutes, the same span Profile uses by
                // default.
                return Value("oauth_token") == "req-1" && Value("oauth_verifier") == "verifier-1"
                    ? Form("oauth_token=acc-1&oauth_token_secret=acc-secret&oauth_expires_in=1800&oauth_session_handle=sess-1&oauth_authorization_expires_in=31536000")
                    : Form("oauth_problem=token_rejected", 401);
            }
            // Every path below this check requires the access token from the exchange together
            // with the consumer key.
            if (Value("oauth_token") != "acc-1" || Value("oauth_consumer_key") != "xero-key")
            {
                return Form("oauth_problem=token_rejected&oauth_problem_advice=Token%20does%20not%20match%20an%20expected%20REQUEST%20token", 401);
            }
            // For example, /api.xro/2.0/Contacts gives Contacts; a path shorter than the prefix
            // makes Substring throw.
            var collection = r.Path.Substring("/api.xro/2.0/".Length);
            if (collection == "Organisation")
            {
                return IntegKit.Json(new { Organisations = new[] { Organisation } });
            }
            var query = HttpUtility.ParseQueryString(r.Query);
            if (r.Method == "GET")
            {
                var rows = Table(collection).Where(row => query["where"] == null || Matches(row, query["where"])).ToList();
                if (query["order"] != null)
                {
                    // The first word names the field, and the order is descending only when the
                    // value ends in " DESC". Values compare as strings, and a missing field reads
                    // as null, which sorts first when ascending.
                    var field = query["order"].Split(' ')[0];
                    rows = query["order"].EndsWith(" DESC") ? rows.OrderByDescending(row => (string)row[field]).ToList() : rows.OrderBy(row => (string)row[field]).ToList();
                }
                // Page n returns rows (n-1)*100 through n*100-1, so page 3 skips 200. A page past
                // the end is empty, and with no page parameter every row comes back.
                var page = query["page"] == null ? rows : rows.Skip((int.Parse(query["page"]) - 1) * 100).Take(100);
                return IntegKit.Json(new JObject { { collection, new JArray(page) } });
            }
            var items = (JArray)JsonConvert.DeserializeObject<JObject>(r.Body, Raw)[collection];
            // Checked before any item is handled, so a batch that crashes stores nothing.
            if (items.Any(i => Name(i).StartsWith("CRASH")))
            {
                return IntegKit.Json(new { Title = "An error occurred", Detail = "An error occurred in Xero. Check the API Status page http://status.developer.xero.com for current service status.", Status = 500 }, 500);
            }
            foreach (JObject item in items)
            {
                var refused = Name(item).StartsWith("BAD");
                item["StatusAttributeString"] = refused ? "ERROR" : "OK";
                if (refused)
                {
                    item["ValidationErrors"] = new JArray(new JObject { { "Message", Name(item) + " is not valid" } });
                    continue;
                }
                // Only a PUT gets a new id and is stored; a POST just echoes its items with their
                // status and leaves Tables unchanged.
                if (r.Method == "PUT")
                {
                    item[Ids[collection]] = Guid.NewGuid().ToString();
                    Table(collection).Add(item);
                }
            }
            // The items were changed in place, so the answer carries each status, each message and
            // each new id.
            return IntegKit.Json(new JObject { { collection, items } });
        }

        private static string Name(JToken item)
        {
            // Contacts are named by Name and invoices by InvoiceNumber; when neither is present
            // the result is an empty string, so the prefix checks never see null.
            return (string)(item["Name"] ?? item["InvoiceNumber"]) ?? "";
        }

        private static LocalHttpServer.Answer Form(string body, int status = 200)
        {
            return new LocalHttpServer.Answer { Status = status, Body = body, ContentType = "application/x-www-form-urlencoded" };
        }

        private static bool Matches(JObject row, string where)
        {
            return Regex.Split(where, " && ").All(term =>
            {
                // The value is either a DateTime(y,m,d) literal, caught in groups 3 to 5, or a
                // quoted string, caught in group 6.
                var m = Regex.Match(term, "^(\\w+) (==|!=|>=|<=) (?:DateTime\\((\\d+),(\\d+),(\\d+)\\)|\"(.*)\")$");
                // A missing field reads as an empty string.
                var field = (string)row[m.Groups[1].Value] ?? "";
                // Dates compare by day only. A row at 2024-03-15T10:00:00 against
                // DateTime(2024,3,1) gives a positive cmp, so >= holds and <= fails. Strings
                // compare ordinally.
                var cmp = m.Groups[3].Success
                    ? DateTime.Parse(field).Date.CompareTo(new DateTime(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value)))
                    : string.Compare(field, m.Groups[6].Value, StringComparison.Ordinal);
                switch (m.Groups[2].Value)
                {
                    case "==": return cmp == 0;
                    case "!=": return cmp != 0;
                    case ">=": return cmp >= 0;
                    // The regex allows only four operators, so the default case is <=.
                    default: return cmp <= 0;
                }
            });
        }

        public void Dispose()
        {
            // Frees port 18771 for the next instance.
            Server.Dispose();
        }
    }
}
