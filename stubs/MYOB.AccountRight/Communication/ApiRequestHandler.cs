// Stand-in for the MYOB AccountRight SDK (not served here): sends the service calls over HTTP
// with the key, version, bearer token and company-file sign-in headers, and turns failed answers
// into ApiValidationException (400) or ApiCommunicationException.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace MYOB.AccountRight.SDK.Communication
{
    /// <summary>
    /// Place holder for the SDK's request factory argument; the services accept null.
    /// </summary>
    public interface IWebRequestFactory
    {
    }

    internal static class ApiRequestHandler
    {
        private static readonly HttpClient Client = new HttpClient();

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        internal static Uri Combine(string baseUrl, string resource, string queryString)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                // In this stub the API address comes only from the MyobApiBaseUrl app setting, so
                // a missing setting ends here; the SDK's ApiConfiguration instead falls back to
                // the public AccountRight cloud API address when none is given.
                throw new InvalidOperationException("No address of the MYOB AccountRight API is set (AppSettings MyobApiBaseUrl).");
            }
            var url = baseUrl.TrimEnd('/');
            if (!string.IsNullOrEmpty(resource))
            {
                url += "/" + resource.Trim('/');
            }
            if (!string.IsNullOrEmpty(queryString))
            {
                url += "?" + queryString.TrimStart('?');
            }
            return new Uri(url);
        }

        /// <summary>
        /// Sends one call and returns the body and the Location header of the answer.
        /// </summary>
        internal static string Send(HttpMethod method, Uri uri, ApiConfiguration configuration, IOAuthKeyService keyService, CompanyFileCredentials credentials, object body, out string location)
        {
            using (var request = new HttpRequestMessage(method, uri))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                request.Headers.Add("x-myobapi-version", "v2");
                if (configuration != null && !string.IsNullOrEmpty(configuration.ClientId))
                {
                    request.Headers.Add("x-myobapi-key", configuration.ClientId);
                }
                if (keyService != null && keyService.OAuthResponse != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", keyService.OAuthResponse.AccessToken);
                }
                if (credentials != null)
                {
                    request.Headers.Add("x-myobapi-cftoken", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials.Username + ":" + credentials.Password)));
                }
                if (body is HttpContent)
                {
                    request.Content = (HttpContent)body;
                }
                else if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, Settings), Encoding.UTF8, "application/json");
                }
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    var text = response.Content == null ? null : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw CreateException(response.StatusCode, uri, text, response);
                    }
                    return text;
                }
            }
        }

        internal static T Send<T>(HttpMethod method, Uri uri, ApiConfiguration configuration, IOAuthKeyService keyService, CompanyFileCredentials credentials, object body = null)
        {
            string location;
            var text = Send(method, uri, configuration, keyService, credentials, body, out location);
            return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text, Settings);
        }

        private static ApiCommunicationException CreateException(HttpStatusCode statusCode, Uri uri, string text, HttpResponseMessage response)
        {
            IList<Error> errors = null;
            string information = null;
            try
            {
                var answer = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text) as JObject;
                if (answer != null)
                {
                    var errorList = answer["Errors"] ?? answer["errors"];
                    if (errorList != null)
                    {
                        errors = errorList.ToObject<List<Error>>();
                    }
                    information = (string)(answer["Information"] ?? answer["error_description"] ?? answer["error"]);
                }
            }
            catch (JsonException)
            {
                information = text;
            }
            IEnumerable<string> ids;
            var requestId = response.Headers.TryGetValues("x-myobapi-requestid", out ids) ? string.Join(",", ids) : null;
            var message = string.Format("Encountered a communication error ({0}) with {1}", (int)statusCode, uri);
            if (statusCode == HttpStatusCode.BadRequest)
            {
                return new ApiValidationException(message, statusCode, null, uri, errors, information, requestId);
            }
            return new ApiCommunicationException(message, statusCode, null, uri, errors, information, requestId);
        }
    }
}
