// Stand-in for the request broker server that relays requests from the cloud side (SenderUtils)
// to an on-premise agent (AgentUtils) and the agent's paged answers back (the server is not
// available here). Small HTTP server on 127.0.0.1 (HttpListener), everything kept in memory,
// with exactly the endpoints AgentUtils, SenderUtils and DatabaseUtils call:
//   POST /Request                       sender queues a request for an identifier
//   POST /Request/get                   agent takes the oldest queued request for its identifier
//   POST /Request/delete                sender cancels the identifier's requests and their answers
//   POST /Response                      agent posts one page of the answer to a request
//   POST /Response/get                  sender takes the next page of an answer (waits up to two
//                                       seconds for one; Payload null when none came)
//   POST /DatabaseManagement[/Delete]   allocates / releases a database name for an environment
//                                       (only the bookkeeping: no database server stands behind
//                                       it, so ConnectionString stays empty)
// Every answer is the OK / ErrorMessage / OriginalRequestId shape the clients read. The access
// token header is not checked (sign-in is not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SynergyBrokerDTOs;

namespace SynergyBroker
{
    public class BrokerServer
    {
        private class Page
        {
            public string Payload;
            public bool IsLastPage;
        }

        private class PendingRequest
        {
            public long Id;
            public string Payload;
        }

        private static readonly TimeSpan ResponseWait = TimeSpan.FromSeconds(2);

        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Queue<PendingRequest>> _requests = new Dictionary<string, Queue<PendingRequest>>();
        private readonly Dictionary<long, string> _openRequests = new Dictionary<long, string>();
        private readonly Dictionary<long, Queue<Page>> _responses = new Dictionary<long, Queue<Page>>();
        private readonly Dictionary<string, DatabaseCreationResponse> _databases = new Dictionary<string, DatabaseCreationResponse>();
        private long _lastRequestId;

        public BrokerServer(int port)
        {
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "broker listener" }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string answer;
            int status = 200;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var path = context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
                if (context.Request.HttpMethod != "POST")
                {
                    status = 405;
                    answer = "";
                }
                else
                {
                    answer = Dispatch(path, body, out status);
                }
            }
            catch (Exception e)
            {
                status = 200;
                answer = JsonConvert.SerializeObject(new RequestResultToSender { OK = false, ErrorMessage = e.Message });
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception)
            {
            }
        }

        private string Dispatch(string path, string body, out int status)
        {
            status = 200;
            switch (path)
            {
                case "request":
                    return Json(PostRequest(JsonConvert.DeserializeObject<RequestData>(body)));
                case "request/get":
                    return Json(PullRequest(JsonConvert.DeserializeObject<RequestData>(body)));
                case "request/delete":
                    return Json(DeleteRequest(JsonConvert.DeserializeObject<RequestData>(body)));
                case "response":
                    return Json(PostResponse(JsonConvert.DeserializeObject<ResponseData>(body)));
                case "response/get":
                    return Json(PullResponse(JsonConvert.DeserializeObject<ResponseData>(body)));
                case "databasemanagement":
                    return Json(AllocateDatabase(JsonConvert.DeserializeObject<DatabaseCreationRequest>(body)));
                case "databasemanagement/delete":
                    return Json(DeallocateDatabase(JsonConvert.DeserializeObject<DatabaseCreationRequest>(body)));
                default:
                    status = 404;
                    return "";
            }
        }

        private static string Json(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        private static string Key(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                throw new ArgumentException("Identifier is required");
            }
            return identifier;
        }

        private RequestResultToSender PostRequest(RequestData data)
        {
            lock (_lock)
            {
                var key = Key(data.Identifier);
                var request = new PendingRequest { Id = ++_lastRequestId, Payload = data.Payload };
                if (!_requests.ContainsKey(key)) _requests[key] = new Queue<PendingRequest>();
                _requests[key].Enqueue(request);
                _openRequests[request.Id] = key;
                _responses[request.Id] = new Queue<Page>();
                Console.WriteLine("request " + request.Id + " queued for " + key);
                return new RequestResultToSender { OK = true, OriginalRequestId = request.Id };
            }
        }

        private RequestResultToAgent PullRequest(RequestData data)
        {
            lock (_lock)
            {
                var key = Key(data.Identifier);
                Queue<PendingRequest> queue;
                if (!_requests.TryGetValue(key, out queue) || queue.Count == 0)
                {
                    return new RequestResultToAgent { OK = true };
                }
                var request = queue.Dequeue();
                Console.WriteLine("request " + request.Id + " handed to the agent of " + key);
                return new RequestResultToAgent { OK = true, OriginalRequestId = request.Id, Payload = request.Payload };
            }
        }

        private RequestResultToAgent DeleteRequest(RequestData data)
        {
            lock (_lock)
            {
                var key = Key(data.Identifier);
                _requests.Remove(key);
                foreach (var id in _openRequests.Where(open => open.Value == key).Select(open => open.Key).ToList())
                {
                    _openRequests.Remove(id);
                    _responses.Remove(id);
                }
                Monitor.PulseAll(_lock);
                return new RequestResultToAgent { OK = true };
            }
        }

        private ResponsResultToAgent PostResponse(ResponseData data)
        {
            lock (_lock)
            {
                var key = Key(data.Identifier);
                string owner;
                if (!_openRequests.TryGetValue(data.OriginalRequestId, out owner) || owner != key)
                {
                    return new ResponsResultToAgent { OK = false, ErrorMessage = "Unknown request " + data.OriginalRequestId + " for " + key, OriginalRequestId = data.OriginalRequestId };
                }
                _responses[data.OriginalRequestId].Enqueue(new Page { Payload = data.Payload, IsLastPage = data.IsLastPage });
                Monitor.PulseAll(_lock);
                return new ResponsResultToAgent { OK = true, OriginalRequestId = data.OriginalRequestId };
            }
        }

        private ResponsResultToSender PullResponse(ResponseData data)
        {
            lock (_lock)
            {
                var key = Key(data.Identifier);
                var waitUntil = DateTime.UtcNow + ResponseWait;
                while (true)
                {
                    string owner;
                    if (!_openRequests.TryGetValue(data.OriginalRequestId, out owner) || owner != key)
                    {
                        return new ResponsResultToSender { OK = false, ErrorMessage = "Unknown request " + data.OriginalRequestId + " for " + key, OriginalRequestId = data.OriginalRequestId };
                    }
                    var pages = _responses[data.OriginalRequestId];
                    if (pages.Count > 0)
                    {
                        var page = pages.Dequeue();
                        if (page.IsLastPage)
                        {
                            _openRequests.Remove(data.OriginalRequestId);
                            _responses.Remove(data.OriginalRequestId);
                        }
                        return new ResponsResultToSender { OK = true, OriginalRequestId = data.OriginalRequestId, Payload = page.Payload, IsLastPage = page.IsLastPage };
                    }
                    var left = waitUntil - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return new ResponsResultToSender { OK = true, OriginalRequestId = data.OriginalRequestId };
                    }
                    Monitor.Wait(_lock, left);
                }
            }
        }

        private DatabaseCreationResponse AllocateDatabase(DatabaseCreationRequest data)
        {
            lock (_lock)
            {
                var key = data.RequestingEnvironment + "/" + data.RequestingEnvironmentSlug + "/" + data.DataSetName;
                DatabaseCreationResponse allocation;
                if (_databases.TryGetValue(key, out allocation))
                {
                    allocation.IsNew = false;
                    return allocation;
                }
                allocation = new DatabaseCreationResponse
                {
                    DatabaseName = (data.RequestingEnvironment + "_" + data.RequestingEnvironmentSlug + "_" + data.DataSetName).ToLowerInvariant(),
                    Expiry = DateTime.UtcNow.AddDays(1),
                    IsNew = true,
                    ConnectionString = ""
                };
                _databases[key] = allocation;
                return allocation;
            }
        }

        private DatabaseCreationResponse DeallocateDatabase(DatabaseCreationRequest data)
        {
            lock (_lock)
            {
                var key = data.RequestingEnvironment + "/" + data.RequestingEnvironmentSlug + "/" + data.DataSetName;
                DatabaseCreationResponse allocation;
                if (!_databases.TryGetValue(key, out allocation))
                {
                    return new DatabaseCreationResponse();
                }
                _databases.Remove(key);
                allocation.IsNew = false;
                allocation.Expiry = DateTime.UtcNow;
                return allocation;
            }
        }
    }
}
