using System;
using System.Linq;
using System.Net;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Intercom.Abstract;
using Bralario.Data.Intercom.Entities;
using Bralario.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 009 (geocoding, port 18761 as GoogleGeocodingUrl names it) and 010 (Intercom, port 18762 as
    /// IntercomApiUrl names it), reached through the program's container.
    /// </summary>
    public class GeocodingIntercomTests
    {
        /// <summary>
        /// Job: an address is looked up with the configured key and the address escaped in the
        /// query; the first result's coordinates are taken and the lookup is cached.
        /// </summary>
        [Fact]
        public void LookupAddress_TakesTheFirstResultAndCachesIt()
        {
            var address = "1 George St & Co, Sydney " + Guid.NewGuid().ToString("N");
            var results = new[] { new { geometry = new { location = new { lat = -33.86, lng = 151.21 } } }, new { geometry = new { location = new { lat = 1.0, lng = 2.0 } } } };
            using (var google = new LocalHttpServer(r => IntegKit.Json(new { status = "OK", results }), 18761))
            {
                var service = IntegKit.Resolve<IGeocodingService>();
                var geocode = service.LookupAddress(address);

                Assert.Null(geocode.Error);
                Assert.Equal(-33.86f, geocode.Latitude);
                var sent = google.Requests.Single();
                Assert.Equal("/maps/api/geocode/json", sent.Path);
                Assert.Contains("key=test-google-key", sent.Query);
                Assert.Equal(address, WebUtility.UrlDecode(sent.Query.Split(new[] { "address=" }, StringSplitOptions.None)[1].Split('&')[0]));
                Assert.Equal(151.21f, service.SearchCache(address.ToUpper()).Longitude);
            }
        }

        /// <summary>
        /// A status other than OK, or a failed call, comes back as the lookup's error (no
        /// exception, no coordinates) and is not cached.
        /// </summary>
        [Theory]
        [InlineData(200, "{\"status\":\"ZERO_RESULTS\",\"results\":[]}", "ZERO_RESULTS")]
        [InlineData(500, "down", "500")]
        public void LookupAddress_Failure_IsTheErrorAndNotCached(int status, string body, string error)
        {
            var address = "Nowhere " + Guid.NewGuid().ToString("N");
            using (new LocalHttpServer(r => IntegKit.Json(body, status), 18761))
            {
                var service = IntegKit.Resolve<IGeocodingService>();
                var geocode = service.LookupAddress(address);

                Assert.Contains(error, geocode.Error);
                Assert.Equal(0f, geocode.Latitude);
                Assert.Null(service.SearchCache(address));
            }
        }

        /// <summary>
        /// Job: a practice is written as an Intercom company with the access token, its creation
        /// time in Unix seconds and its counts as custom attributes (null texts left out); the
        /// company id the service answers with is returned.
        /// </summary>
        [Fact]
        public void AddOrUpdateOrganisation_PostsTheCompanyAndReturnsTheServicesId()
        {
            using (var intercom = new LocalHttpServer(r => IntegKit.Json(new { company_id = "stored-17" }), 18762))
            {
                var proxy = IntegKit.Resolve<IIntercomProxy>();
                proxy.AccessToken = "tok-1";
                var id = proxy.AddOrUpdateOrganisation(new Company { CompanyId = "org-17", Name = "Acme Architects", Country = "AU", CreatedDate = new DateTime(2020, 1, 2), ProjectsAdded = 0, InvoicesAdded = 5 });

                Assert.Equal("stored-17", id);
                var sent = intercom.Requests.Single();
                Assert.Equal("/companies", sent.Path);
                Assert.Equal("Bearer tok-1", sent.Headers["Authorization"]);
                var body = JObject.Parse(sent.Body);
                Assert.Equal("org-17", (string)body["company_id"]);
                Assert.Equal(1577923200L, (long)body["remote_created_at"]);
                Assert.Equal("AU", (string)body["custom_attributes"]["company country"]);
                Assert.Equal(0, (int)body["custom_attributes"]["projects added"]);
                Assert.Equal(5, (int)body["custom_attributes"]["invoices added"]);
                Assert.Null(body["custom_attributes"]["company website"]);
            }
        }

        /// <summary>
        /// Job: users are sent one request each, linked to their company, and the service's answer
        /// (the user with its companies as a company list object) is read; a refused request stops
        /// the run with the error and the users after it are not sent.
        /// </summary>
        [Fact]
        public void AddOrUpdateUsers_SendsEachUserUntilOneIsRefused()
        {
            using (var intercom = new LocalHttpServer(r => r.Body.Contains("bad@") ? IntegKit.Json("{}", 422) : IntegKit.Json(AsStoredUser(r.Body)), 18762))
            {
                var proxy = IntegKit.Resolve<IIntercomProxy>();
                var users = new[] { "ann@a.test", "bad@a.test", "cy@a.test" }.Select(e => new User { Email = e, Name = e, OrganizationId = "org-17", UserLevel = "Admin" }).ToList();

                Assert.Throws<WebException>(() => proxy.AddOrUpdateUsers(users));

                Assert.Equal(new[] { "ann@a.test", "bad@a.test" }, intercom.Requests.Select(r => (string)JObject.Parse(r.Body)["email"]));
                var first = JObject.Parse(intercom.Requests.First().Body);
                Assert.Equal("/users", intercom.Requests.First().Path);
                Assert.Equal("org-17", (string)first["companies"][0]["company_id"]);
                Assert.Equal("Admin", (string)first["custom_attributes"]["user level"]);
            }
        }

        /// <summary>
        /// The user as the service answers it: the fields sent, with its companies as a company list object.
        /// </summary>
        private static JObject AsStoredUser(string body)
        {
            var user = JObject.Parse(body);
            user["companies"] = new JObject { { "type", "company.list" }, { "companies", user["companies"] } };
            return user;
        }
    }
}
