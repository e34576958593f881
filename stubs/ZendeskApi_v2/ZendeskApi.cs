// Stand-in for the ZendeskApi_v2 client (not served here): the entry object with the two
// request groups that Bralario.Data.Zendesk uses. Calls go to the Zendesk URL handed in, so a run
// can point it at a stand-in on this machine.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZendeskApi_v2.Requests;

namespace ZendeskApi_v2
{
    public class ZendeskApi
    {
        public ZendeskApi(string yourZendeskUrl, string user, string apiToken, string locale)
        {
            if (string.IsNullOrWhiteSpace(yourZendeskUrl))
            {
                throw new ArgumentException("A Zendesk URL is required.", "yourZendeskUrl");
            }
            var url = yourZendeskUrl.TrimEnd('/');
            if (!url.EndsWith("/api/v2", StringComparison.OrdinalIgnoreCase))
            {
                url += "/api/v2";
            }
            var connection = new ZendeskConnection(new Uri(url + "/"), user, apiToken, locale);
            Organizations = new Organizations(connection);
            Users = new Users(connection);
        }

        public Organizations Organizations { get; private set; }

        public Users Users { get; private set; }
    }

    /// <summary>
    /// Sends JSON requests with token authentication ("user/token:apiToken") and reads the JSON
    /// answers; a status other than success throws.
    /// </summary>
    internal class ZendeskConnection
    {
        private readonly Uri baseUri;
        private readonly HttpClient client;
        private readonly string locale;

        internal ZendeskConnection(Uri baseUri, string user, string apiToken, string locale)
        {
            this.baseUri = baseUri;
            this.locale = locale;
            client = new HttpClient();
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + "/token:" + apiToken));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(locale))
            {
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(locale));
            }
        }

        internal T Send<T>(HttpMethod method, string resource, object body = null)
        {
            var uri = Uri.IsWellFormedUriString(resource, UriKind.Absolute) ? new Uri(resource) : new Uri(baseUri, resource);
            using (var request = new HttpRequestMessage(method, uri))
            {
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");
                }
                using (var response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new System.Net.WebException(string.Format("Zendesk {0} {1} failed: {2} {3}", method, uri, (int)response.StatusCode, text));
                    }
                    return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text);
                }
            }
        }
    }
}
