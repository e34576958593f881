// Stand-in for the QuickBooks Online SDK (not served here): the query, data and batch services.
// Each call is one HTTP request to {BaseUrl.Qbo}/v3/company/{realmId}/… with the bearer token;
// a fault in the answer becomes an IdsException (ValidationException for a ValidationFault).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Intuit.Ipp.Core;
using Intuit.Ipp.Data;
using Intuit.Ipp.Exception;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.DataService
{
    internal static class RestHandler
    {
        private static readonly HttpClient Client = new HttpClient();

        internal static JObject Send(ServiceContext context, HttpMethod method, string resource, string query, JToken body)
        {
            var baseUrl = context.IppConfiguration.BaseUrl.Qbo;
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new IdsException("No address of the QuickBooks Online API is set (AppSettings qboApiBaseUrl).");
            }
            var url = baseUrl.TrimEnd('/') + "/v3/company/" + Uri.EscapeDataString(context.RealmId ?? "") + "/" + resource;
            // The minor version is fixed at 4 in this stub, whereas the SDK takes it from the
            // IppConfiguration of the ServiceContext.
            url += "?minorversion=4" + (string.IsNullOrEmpty(query) ? "" : "&" + query);
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (context.RequestValidator != null)
                {
                    context.RequestValidator.Authorize(request);
                }
                if (body != null)
                {
                    request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
                }
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    JObject answer = null;
                    try
                    {
                        answer = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                    }
                    catch (JsonException)
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            throw;
                        }
                    }
                    if ((int)response.StatusCode == 429)
                    {
                        throw new ThrottleExceededException(text);
                    }
                    var fault = answer == null ? null : answer["Fault"] ?? answer["fault"];
                    if (fault != null)
                    {
                        throw ToException(fault);
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new IdsException(string.Format("{0} {1}: {2}", (int)response.StatusCode, response.ReasonPhrase, text), ((int)response.StatusCode).ToString(), null);
                    }
                    return answer;
                }
            }
        }

        internal static IdsException ToException(JToken fault)
        {
            var errors = new List<IdsError>();
            foreach (var error in (fault["Error"] as JArray) ?? new JArray())
            {
                errors.Add(new IdsError
                {
                    Message = (string)error["Message"],
                    Detail = (string)error["Detail"],
                    ErrorCode = (string)error["code"],
                    Element = (string)error["element"]
                });
            }
            var type = (string)fault["type"];
            var message = errors.Count > 0 ? errors[0].Message : type;
            if (type == "ValidationFault")
            {
                return new ValidationException(message, errors);
            }
            return new IdsException(message, errors.Count > 0 ? errors[0].ErrorCode : null, errors);
        }

        internal static string EntityName(Type type)
        {
            return type.Name;
        }
    }

    /// <summary>
    /// What a batch item answered with; a fault is named both Fault and Exception.
    /// </summary>
    public enum ResponseType
    {
        Entity,
        Query,
        Report,
        Fault,
        Exception = Fault
    }

    /// <summary>
    /// The answer to one item of a batch: the entity, or the fault (Exception) with its errors.
    /// </summary>
    public class IntuitBatchResponse
    {
        public string Id { get; set; }
        public ResponseType ResponseType { get; set; }
        public IEntity Entity { get; set; }
        public IdsException Exception { get; set; }
    }

    /// <summary>
    /// Up to thirty create/update/delete operations sent together (POST …/batch).
    /// </summary>
    public class Batch
    {
        private readonly ServiceContext context;
        private readonly List<Tuple<IEntity, string, OperationEnum>> items = new List<Tuple<IEntity, string, OperationEnum>>();
        private readonly List<IntuitBatchResponse> responses = new List<IntuitBatchResponse>();

        internal Batch(ServiceContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Items are added with no limit and no check for a reused id, unlike the SDK's batch,
        /// which throws an IdsException past thirty items or on a repeated id. Here a repeated id
        /// keeps only the last item's type in Execute.
        /// </summary>
        public void Add(IEntity entity, string id, OperationEnum operation)
        {
            items.Add(Tuple.Create(entity, id, operation));
        }

        public ReadOnlyCollection<IntuitBatchResponse> IntuitBatchItemResponses
        {
            get { return responses.AsReadOnly(); }
        }

        public void Execute()
        {
            var requests = new JArray();
            var types = new Dictionary<string, Type>();
            foreach (var item in items)
            {
                var name = RestHandler.EntityName(item.Item1.GetType());
                types[item.Item2] = item.Item1.GetType();
                requests.Add(new JObject
                {
                    { "bId", item.Item2 },
                    { "operation", item.Item3.ToString() },
                    { name, JToken.FromObject(item.Item1, IntuitJson.Serializer) }
                });
            }
            var answer = RestHandler.Send(context, HttpMethod.Post, "batch", null, new JObject { { "BatchItemRequest", requests } });
            responses.Clear();
            foreach (var itemAnswer in (answer["BatchItemResponse"] as JArray) ?? new JArray())
            {
                var id = (string)itemAnswer["bId"];
                var response = new IntuitBatchResponse { Id = id };
                var fault = itemAnswer["Fault"];
                Type type;
                if (fault != null)
                {
                    response.ResponseType = ResponseType.Fault;
                    response.Exception = RestHandler.ToException(fault);
                }
                else if (id != null && types.TryGetValue(id, out type) && itemAnswer[RestHandler.EntityName(type)] != null)
                {
                    response.ResponseType = ResponseType.Entity;
                    response.Entity = (IEntity)itemAnswer[RestHandler.EntityName(type)].ToObject(type, IntuitJson.Serializer);
                }
                else
                {
                    response.ResponseType = ResponseType.Query;
                }
                responses.Add(response);
            }
        }
    }

    public class DataService
    {
        private readonly ServiceContext context;

        public DataService(ServiceContext context)
        {
            this.context = context;
        }

        public Batch CreateNewBatch()
        {
            return new Batch(context);
        }

        public T Add<T>(T entity) where T : IEntity
        {
            return Write(entity, null);
        }

        public T Update<T>(T entity) where T : IEntity
        {
            return Write(entity, "operation=update");
        }

        public T Delete<T>(T entity) where T : IEntity
        {
            return Write(entity, "operation=delete");
        }

        private T Write<T>(T entity, string query) where T : IEntity
        {
            var name = RestHandler.EntityName(entity.GetType());
            var answer = RestHandler.Send(context, HttpMethod.Post, name.ToLowerInvariant(), query, JToken.FromObject(entity, IntuitJson.Serializer));
            var result = answer[name];
            return result == null ? default(T) : (T)result.ToObject(entity.GetType(), IntuitJson.Serializer);
        }
    }
}

namespace Intuit.Ipp.QueryFilter
{
    using Intuit.Ipp.DataService;

    public enum QueryOperationType
    {
        query,
        select,
        report
    }

    /// <summary>
    /// Runs a query in the service's SQL-like language (GET …/query?query=…). A COUNT(*) query
    /// answers with totalCount; the result then holds that many empty entities.
    /// </summary>
    public class QueryService<T>
    {
        private readonly ServiceContext context;

        public QueryService(ServiceContext context)
        {
            this.context = context;
        }

        public ReadOnlyCollection<T> ExecuteIdsQuery(string idsQuery, QueryOperationType queryOperationType = QueryOperationType.query)
        {
            var answer = RestHandler.Send(context, HttpMethod.Get, "query", "query=" + Uri.EscapeDataString(idsQuery ?? ""), null);
            var queryResponse = answer["QueryResponse"] as JObject ?? new JObject();
            var list = new List<T>();
            var name = typeof(T).Name;
            var rows = queryResponse[name] as JArray;
            if (rows != null)
            {
                foreach (var row in rows)
                {
                    list.Add(row.ToObject<T>(IntuitJson.Serializer));
                }
            }
            else if (queryResponse["totalCount"] != null)
            {
                var total = (int)queryResponse["totalCount"];
                for (var i = 0; i < total; i++)
                {
                    list.Add(Activator.CreateInstance<T>());
                }
            }
            return list.AsReadOnly();
        }
    }
}
