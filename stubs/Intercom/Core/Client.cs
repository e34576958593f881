// Stand-in for the Intercom client's request plumbing (the Intercom client is not served here).
using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Intercom.Core
{
    /// <summary>
    /// Sends JSON requests to the service. The base address is the IntercomApiUrl app setting,
    /// or the public service when that setting is absent. A failed request throws WebException.
    /// </summary>
    public abstract class Client
    {
        private const string DefaultApiUrl = "https://api.intercom.io/";
        private readonly Authentication authentication;
        private readonly string resource;

        protected Client(string resource, Authentication authentication)
        {
            if (authentication == null)
                throw new ArgumentNullException("authentication");

            this.resource = resource;
            this.authentication = authentication;
        }

        protected T Post<T>(T body)
        {
            string baseUrl = ConfigurationManager.AppSettings["IntercomApiUrl"] ?? DefaultApiUrl;
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + authentication.PersonalAccessToken;
                client.Headers[HttpRequestHeader.Accept] = "application/json";
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string response = client.UploadString(baseUrl.TrimEnd('/') + "/" + resource, JsonConvert.SerializeObject(body, settings));
                return JsonConvert.DeserializeObject<T>(response);
            }
        }
    }
}
