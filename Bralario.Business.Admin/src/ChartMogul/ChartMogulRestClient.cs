/*
 * Talks to the ChartMogul REST service with blocking JSON calls. The constructor builds one
 * HttpClient that carries the base address, the Basic credentials and a JSON Accept header. Every
 * public method passes a relative path and an optional body to Send or TrySend. Both go through
 * Call, which serializes the body and waits for the response, and both read the answer text before
 * they look at the status. Send throws on an error status, while TrySend logs it and returns null,
 * so AddCustomer, AddInvoice and CancelSubscription report failure with null or false instead of
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Bralario.Infrastructure;
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    /// <summary>
    /// JSON over HTTP to the ChartMogul service. The address comes from the ChartMogulApiUrl
    /// setting and the basic credentials from ChartMogulAccountToken and ChartMogulSecretKey.
    /// </summary>
    public class ChartMogulRestClient : IChartMogulRestClient
    {
        /// <summary>
        /// Null properties are left out of request bodies, so a PATCH from UpdateCustomer carries
        /// only the fields that are set; value-type fields such as ints and bools are always sent.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly HttpClient _client;

        public ChartMogulRestClient()
        {
            string baseUrl = ConfigurationManager.AppSettings["ChartMogulApiUrl"] ?? "https://api.chartmogul.com/v1/";
            // The trailing slash matters because relative paths resolve against the base address:
            // with a base ending in v1 and no slash, that segment would be replaced, and customers
            // would land beside v1 instead of under it.
            _client = new HttpClient { BaseAddress = new Uri(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/") };
            string credentials = ConfigurationManager.AppSettings["ChartMogulAccountToken"] + ":" + ConfigurationManager.AppSettings["ChartMogulSecretKey"];
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public List<DataSource> GetDataSources()
        {
            return Send<DataSourceCollection>(HttpMethod.Get, "data_sources", null).DataSources;
        }

        public PlanCollection GetPlans()
        {
            // Asks for a single page of up to 200 plans; no further pages are requested.
            return Send<PlanCollection>(HttpMethod.Get, "plans?per_page=200", null);
        }

        public Customer GetCustomer(string customerUuid)
        {
            return Send<Customer>(HttpMethod.Get, "customers/" + customerUuid, null);
        }

        public Customer AddCustomer(Customer customer, DataSource dataSource)
        {
            // The data source is filled only when the customer names none, and it is set on the
            // caller's object, which keeps the value afterwards.
            if (String.IsNullOrEmpty(customer.DataSource) && dataSource != null)
            {
                customer.DataSource = dataSource.Uuid;
            }
            return TrySend<Customer>(HttpMethod.Post, "customers", customer);
        }

        public Customer UpdateCustomer(Customer customer)
        {
            return Send<Customer>(new HttpMethod("PATCH"), "customers/" + customer.Uuid, customer);
        }

        public InvoiceCollection AddInvoice(InvoiceCollection invoices, string customerUuid)
        {
            return TrySend<InvoiceCollection>(HttpMethod.Post, "import/customers/" + customerUuid + "/invoices", invoices);
        }

        public Invoice GetInvoice(string invoiceUuid)
        {
            return Send<Invoice>(HttpMethod.Get, "invoices/" + invoiceUuid, null);
        }

        public SubscriptionCollection GetSubscriptions(string customerUuid)
        {
            return Send<SubscriptionCollection>(HttpMethod.Get, "import/customers/" + customerUuid + "/subscriptions", null);
        }

        public bool CancelSubscription(Subscription subscription, DateTime cancelledAt)
        {
            var body = new Dictionary<string, string> { { "cancelled_at", cancelledAt.ToUniversalTime().ToISODateTime() } };
            // The body is a one-key dictionary that serializes to a cancelled_at object. Any
            // non-null result from TrySend counts as success, including the empty Subscription it
            // makes when the answer holds no JSON.
            return TrySend<Subscription>(new HttpMethod("PATCH"), "import/subscriptions/" + subscription.Uuid, body) != null;
        }

        /// <summary>
        /// Throws when the service answers with an error status.
        /// </summary>
        private T Send<T>(HttpMethod method, string path, object body) where T : class
        {
            using (HttpResponseMessage response = Call(method, path, body))
            {
                // The body is read before the status check so that the exception text can include
                // the service's error answer.
                string json = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(String.Format("ChartMogul {0} {1} answered {2}: {3}", method, path, (int)response.StatusCode, json));
                }
                return JsonConvert.DeserializeObject<T>(json);
            }
        }

        /// <summary>
        /// Returns null, after logging the answer, when the service answers with an error status.
        /// </summary>
        private T TrySend<T>(HttpMethod method, string path, object body) where T : class
        {
            using (HttpResponseMessage response = Call(method, path, body))
            {
                string json = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    TraceLogger.LogTrace(String.Format("ChartMogul {0} {1} answered {2}: {3}", method, path, (int)response.StatusCode, json));
                    return null;
                }
                // An empty JSON answer deserializes to null, and a new empty T is returned in its
                // place, so a null from TrySend means an error status.
                return JsonConvert.DeserializeObject<T>(json) ?? Activator.CreateInstance<T>();
            }
        }

        private HttpResponseMessage Call(HttpMethod method, string path, object body)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            }
            // Blocks on the asynchronous send; a transport failure surfaces from Result as an
            // AggregateException, not as an error status.
            return _client.SendAsync(request).Result;
        }
    }
}
