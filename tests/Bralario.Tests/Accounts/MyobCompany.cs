/*
 * Stands in for a MYOB AccountRight service so tests can exercise the MyobArl integration without
 * the real service. Every request goes through Answer, which handles token and company-file routes
 * first and then treats the rest of the path as a table name in Tables. Rows are JObjects that
 * tests seed with Add and inspect after writes. Profile builds a signed-in profile whose refresh
 * token and company-file credentials are exactly the ones Answer accepts, so a test can start from
 * it without an OAuth exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Bralario.Data.MyobArl.Entities;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// A MYOB AccountRight service on port 18770 (MyobApiBaseUrl, MyobOAuthServerUrl): the OAuth
    /// token exchange, the list of company files, and one company file (signed in as
    /// Administrator:secret) whose records are rows in memory, read with the API's OData terms
    /// ($filter eq/ge/le joined by "and", $top, $skip, $count) and written by POST and PUT. A
    /// record whose name or number starts with BAD is refused with the API's error list.
    /// </summary>
    public sealed class MyobCompany : IDisposable
    {
        public static readonly Guid FileId = Guid.Parse("3f1c2a6e-7d2b-4f7a-9c59-0a1b2c3d4e5f");
        /// <summary>
        /// Dates are kept as the strings they were sent as, so rows echo back unchanged and Matches
        /// and the Date sort parse them themselves.
        /// </summary>
        private static readonly JsonSerializerSettings Raw = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        /// <summary>
        /// Keyed by the path after the company file's URI with slashes trimmed; tests read these
        /// lists to check what POST and PUT stored.
        /// </summary>
        public readonly Dictionary<string, List<JObject>> Tables = new Dictionary<string, List<JObject>>();
        public readonly LocalHttpServer Server;
        /// <summary>
        /// Set this before calling Profile or sending requests; both the profile and the answers
        /// copy it.
        /// </summary>
        public string Country = "AU";
        /// <summary>
        /// Counts token requests, refused ones included, so the first exchange issues access-1 and
        /// refresh-1, and a refused request still uses up a number.
        /// </summary>
        private int issued;

        public MyobCompany()
        {
            Server = new LocalHttpServer(Answer, 18770);
        }

        public string FileUri => Server.BaseUrl + "accountright/" + FileId;

        /// <summary>
        /// Creates the list on first use, so a GET on a route nobody seeded answers no Items and a
        /// Count of 0.
        /// </summary>
        public List<JObject> Table(string route)
        {
            if (!Tables.ContainsKey(route))
            {
                Tables[route] = new List<JObject>();
            }
            return Tables[route];
        }

        /// <summary>
        /// Round-trips each object through JSON so anonymous objects become JObjects, with their
        /// dates held as strings under Raw.
        /// </summary>
        public void Add(string route, params object[] rows)
        {
            Table(route).AddRange(rows.Select(r => JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(r), Raw)));
        }

        /// <summary>A user's profile as stored once signed in to the company file.</summary>
        public MyobSessionProfile Profile(double tokenAgeMinutes = 1)
        {
            return new MyobSessionProfile
            {
                Tokens = new OAuthTokens { AccessToken = "access-0", RefreshToken = "refresh-0", ExpiresIn = 1200, ReceivedTime = DateTime.UtcNow.AddMinutes(-tokenAgeMinutes) },
                CompanyFile = new CompanyFileWithResources { CompanyFile = new CompanyFile { Id = FileId, Name = "Clearwater", Uri = new Uri(FileUri), Country = Country } },
                Credentials = new CompanyFileCredentials("Administrator", "secret"),
                Country = Country
            };
        }

        private LocalHttpServer.Answer Answer(LocalHttpServer.Request r)
        {
            if (r.Path == "/oauth2/v1/authorize")
            {
                var form = HttpUtility.ParseQueryString(r.Body);
                // An authorization_code grant needs the code good-code; any other grant is checked
                // as a refresh, and only refresh-0 is accepted.
                var granted = form["grant_type"] == "authorization_code" ? form["code"] == "good-code" : form["refresh_token"] == "refresh-0";
                issued++;
                return granted
                    ? IntegKit.Json(new { access_token = "access-" + issued, refresh_token = "refresh-" + issued, expires_in = 1200, token_type = "bearer", scope = "CompanyFile" })
                    : IntegKit.Json(new { error = "invalid_grant", error_description = "The grant is invalid" }, 400);
            }
            // Answered before the cftoken check, so the list of company files needs no
            // company-file sign-in.
            if (r.Path.TrimEnd('/') == "/accountright")
            {
                return IntegKit.Json(new[] { new { Id = FileId, Name = "Clearwater", LibraryPath = "Clearwater", ProductVersion = "2024.1", Uri = FileUri, Country } });
            }
            // Every route below this point, the file root included, needs the header to be the
            // Base64 of Administrator:secret.
            if (r.Headers["x-myobapi-cftoken"] != Convert.ToBase64String(Encoding.UTF8.GetBytes("Administrator:secret")))
            {
                return Errors(401, "OnlyAuthenticatedUsersAllowed", "The company file user name or password is incorrect");
            }
            // An empty route is the file root itself; any other route names a table, or a table
            // followed by a record's UID for updates.
            var route = r.Path.Substring(("/accountright/" + FileId).Length).Trim('/');
            switch (route)
            {
                case "":
                    return IntegKit.Json(new { CompanyFile = new { Id = FileId, Name = "Clearwater", Country }, Resources = new object[0] });
                case "Company/Preferences":
                    return IntegKit.Json(new { System = new { LockPeriodPriorTo = "2024-03-31T00:00:00" } });
                case "GeneralLedger/AccountingProperties":
                    return IntegKit.Json(new { CurrentFinancialYear = 2025, LastMonthFinancialYear = 6 });
            }
            var body = r.Body == "" ? null : JsonConvert.DeserializeObject<JObject>(r.Body, Raw);
            if (r.Method == "GET")
            {
                var query = HttpUtility.ParseQueryString(r.Query);
                var rows = Table(route).Where(row => query["$filter"] == null || Matches(row, query["$filter"])).ToList();
                // Only the exact term "Date desc" sorts; any other $orderby keeps the rows in
                // insertion order.
                if (query["$orderby"] == "Date desc")
                {
                    rows = rows.OrderByDescending(row => DateTime.Parse((string)row["Date"])).ToList();
                }
                // $skip defaults to 0 and $top to 400. Count is taken before paging, so with 450
                // matching rows, $skip=400 and $top=400 give 50 Items and a Count of 450.
                var page = rows.Skip(int.Parse(query["$skip"] ?? "0")).Take(int.Parse(query["$top"] ?? "400"));
                return IntegKit.Json(new JObject { { "Items", new JArray(page) }, { "Count", rows.Count } });
            }
            // CompanyName is checked before Number, for both POST and PUT; a body with neither
            // gives an empty name and passes.
            if (((string)(body["CompanyName"] ?? body["Number"]) ?? "").StartsWith("BAD"))
            {
                return Errors(400, "ValidationError", "The record " + (body["CompanyName"] ?? body["Number"]) + " is not valid");
            }
            // The new row gets a fresh UID and is stored as sent; the 201 answer has no body.
            if (r.Method == "POST")
            {
                body["UID"] = Guid.NewGuid().ToString();
                Table(route).Add(body);
                return new LocalHttpServer.Answer { Status = 201 };
            }
            // Any method other than GET and POST counts as an update: the last route segment is
            // the UID, and the row with that UID is replaced whole by the body.
            var uid = route.Substring(route.LastIndexOf('/') + 1);
            var table = Table(route.Substring(0, route.LastIndexOf('/')));
            table[table.FindIndex(row => (string)row["UID"] == uid)] = body;
            return new LocalHttpServer.Answer { Status = 200 };
        }

        private static LocalHttpServer.Answer Errors(int status, string name, string message)
        {
            return IntegKit.Json(new { Errors = new[] { new { Name = name, Message = message, AdditionalDetails = "", ErrorCode = status, Severity = "Error" } }, Information = message }, status);
        }

        private static bool Matches(JObject row, string filter)
        {
            // Every term joined by " and " must hold. For example, "Date ge datetime'2024-07-01'"
            // compares the row's Date, cut to the day, with that date. "trim(Name) eq 'O''Brien'"
            // compares against O'Brien, ignoring case. The row's field is always trimmed, and a
            // missing field counts as an empty string.
            return Regex.Split(filter, " and ").All(term =>
            {
                var m = Regex.Match(term, @"^(?:trim\()?(\w+)\)? (eq|ge|le) (datetime)?'?(.*?)'?$");
                var field = ((string)row[m.Groups[1].Value] ?? "").Trim();
                var value = m.Groups[4].Value.Replace("''", "'");
                var cmp = m.Groups[3].Success ? DateTime.Parse(field).Date.CompareTo(DateTime.Parse(value)) : string.Compare(field, value, StringComparison.OrdinalIgnoreCase);
                // Only eq, ge and le are parsed; anything that is neither eq nor ge is treated as
                // le.
                return m.Groups[2].Value == "eq" ? cmp == 0 : m.Groups[2].Value == "ge" ? cmp >= 0 : cmp <= 0;
            });
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
