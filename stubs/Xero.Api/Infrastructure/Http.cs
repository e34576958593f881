// Stand-in for the Xero.Api SDK (not served here): sends the calls over HTTP, signed by the
// authenticator, and reads the JSON answers; the query endpoint keeps the filter, order, page and
// summarizeErrors terms of one call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xero.Api.Infrastructure.Exceptions;
using Xero.Api.Infrastructure.Interfaces;
using Xero.Api.Infrastructure.Model;
using Xero.Api.Serialization;

namespace Xero.Api.Infrastructure.Http
{
    public class XeroHttpClient
    {
        private static readonly HttpClient Client = new HttpClient();

        public XeroHttpClient(string baseUri, IAuthenticator auth, IConsumer consumer, IUser user, IJsonObjectMapper readMapper, IXmlObjectMapper writeMapper)
        {
            if (string.IsNullOrWhiteSpace(baseUri))
            {
                throw new InvalidOperationException("No address of the Xero API is set (AppSettings XeroBaseApiUrl).");
            }
            BaseUri = baseUri.TrimEnd('/');
            Authenticator = auth;
            Consumer = consumer;
            User = user;
            ReadMapper = readMapper ?? new DefaultMapper();
            WriteMapper = writeMapper ?? new DefaultMapper();
        }

        public string BaseUri { get; private set; }
        public IAuthenticator Authenticator { get; private set; }
        public IConsumer Consumer { get; private set; }
        public IUser User { get; private set; }
        public IJsonObjectMapper ReadMapper { get; private set; }
        public IXmlObjectMapper WriteMapper { get; private set; }
        public string UserAgent { get; set; }

        public string Send(HttpMethod method, string path, IDictionary<string, string> query, string body)
        {
            var url = BaseUri + "/" + path.TrimStart('/');
            if (query != null && query.Count > 0)
            {
                url += "?" + string.Join("&", query.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value)));
            }
            var uri = new Uri(url);
            using (var request = new HttpRequestMessage(method, uri))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (!string.IsNullOrEmpty(UserAgent))
                {
                    request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
                }
                if (Authenticator != null)
                {
                    request.Headers.TryAddWithoutValidation("Authorization", Authenticator.GetSignature(Consumer, User, uri, method, Consumer));
                }
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    var text = response.Content == null ? "" : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw CreateException(response.StatusCode, text);
                    }
                    return text;
                }
            }
        }

        private static Exception CreateException(HttpStatusCode status, string text)
        {
            if ((int)status == 503 || (int)status == 429)
            {
                return new RateExceededException(string.IsNullOrWhiteSpace(text) ? "Rate limit exceeded" : text);
            }
            if (status == HttpStatusCode.BadRequest)
            {
                var errors = new List<ValidationError>();
                string message = text;
                try
                {
                    var answer = JObject.Parse(text);
                    message = (string)answer["Message"] ?? text;
                    foreach (var element in (answer["Elements"] as JArray) ?? new JArray())
                    {
                        foreach (var error in (element["ValidationErrors"] as JArray) ?? new JArray())
                        {
                            errors.Add(new ValidationError { Message = (string)error["Message"] });
                        }
                    }
                }
                catch (JsonException)
                {
                }
                if (errors.Count == 0)
                {
                    errors.Add(new ValidationError { Message = message });
                }
                return new ValidationException(message, errors);
            }
            return new XeroApiException(status, text);
        }
    }

    /// <summary>
    /// One collection of the service, e.g. api.xro/2.0/Contacts. The query terms set by Page,
    /// Where, And, OrderBy and SummarizeErrors apply to the next call and are then cleared.
    /// </summary>
    public class XeroUpdateEndpoint<T>
    {
        private readonly XeroHttpClient client;
        private readonly string path;
        private readonly string collection;
        private int? page;
        private string where;
        private string order;
        private bool? summarizeErrors;

        public XeroUpdateEndpoint(XeroHttpClient client, string path, string collection)
        {
            this.client = client;
            this.path = path;
            this.collection = collection;
        }

        public XeroUpdateEndpoint<T> Page(int pageNumber)
        {
            page = pageNumber;
            return this;
        }

        public XeroUpdateEndpoint<T> Where(string filter)
        {
            where = filter;
            return this;
        }

        public XeroUpdateEndpoint<T> And(string filter)
        {
            where = string.IsNullOrEmpty(where) ? filter : where + " && " + filter;
            return this;
        }

        public XeroUpdateEndpoint<T> Or(string filter)
        {
            where = string.IsNullOrEmpty(where) ? filter : where + " || " + filter;
            return this;
        }

        public XeroUpdateEndpoint<T> OrderBy(string field)
        {
            order = field;
            return this;
        }

        public XeroUpdateEndpoint<T> OrderByDescending(string field)
        {
            order = field + " DESC";
            return this;
        }

        public XeroUpdateEndpoint<T> SummarizeErrors(bool summarize)
        {
            summarizeErrors = summarize;
            return this;
        }

        public IEnumerable<T> Find()
        {
            return Read(client.Send(HttpMethod.Get, path, TakeQuery(), null));
        }

        public T Find(Guid id)
        {
            return Read(client.Send(HttpMethod.Get, path + "/" + id, TakeQuery(), null)).FirstOrDefault();
        }

        /// <summary>
        /// Adds the records (PUT) and returns them as the service holds them.
        /// </summary>
        public IEnumerable<T> Create(IEnumerable<T> items)
        {
            return Write(HttpMethod.Put, items);
        }

        public T Create(T item)
        {
            return Write(HttpMethod.Put, new[] { item }).FirstOrDefault();
        }

        /// <summary>
        /// Changes the records (POST) and returns them as the service holds them.
        /// </summary>
        public IEnumerable<T> Update(IEnumerable<T> items)
        {
            return Write(HttpMethod.Post, items);
        }

        public T Update(T item)
        {
            return Write(HttpMethod.Post, new[] { item }).FirstOrDefault();
        }

        private IEnumerable<T> Write(HttpMethod method, IEnumerable<T> items)
        {
            // The body is JSON from WriteMapper, keyed by the collection name, and Send sends it
            // as application/json; Xero.Api itself writes its request bodies as XML.
            var body = client.WriteMapper.To(new Dictionary<string, List<T>> { { collection, items.ToList() } });
            return Read(client.Send(method, path, TakeQuery(), body));
        }

        private IDictionary<string, string> TakeQuery()
        {
            var query = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(where))
            {
                query["where"] = where;
            }
            if (!string.IsNullOrEmpty(order))
            {
                query["order"] = order;
            }
            if (page.HasValue)
            {
                query["page"] = page.Value.ToString();
            }
            if (summarizeErrors.HasValue)
            {
                query["summarizeErrors"] = summarizeErrors.Value ? "true" : "false";
            }
            page = null;
            where = null;
            order = null;
            summarizeErrors = null;
            return query;
        }

        private List<T> Read(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new List<T>();
            }
            var answer = client.ReadMapper.From<Dictionary<string, JToken>>(text);
            JToken list;
            if (answer == null || !answer.TryGetValue(collection, out list) || list == null || list.Type == JTokenType.Null)
            {
                return new List<T>();
            }
            return client.ReadMapper.From<List<T>>(list.ToString());
        }
    }
}

namespace Xero.Api.Serialization
{
    /// <summary>
    /// Reads and writes the JSON bodies; enumerations are written as the service's codes.
    /// </summary>
    public class DefaultMapper : IJsonObjectMapper, IXmlObjectMapper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() }
        };

        public T From<T>(string result)
        {
            return JsonConvert.DeserializeObject<T>(result, Settings);
        }

        public string To<T>(T request)
        {
            return JsonConvert.SerializeObject(request, Settings);
        }
    }
}
