using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Bralario.Tests.Support
{
    /// <summary>
    /// A service on 127.0.0.1, on a free port, for tests of the parts that call outside services:
    /// each request is recorded and answered by the test's own handler.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        public class Request
        {
            public string Method;
            public string Path;
            public string Query;
            public string Body;
            public WebHeaderCollection Headers;
        }

        public class Answer
        {
            public int Status = 200;
            public string ContentType = "application/json";
            public string Body = "";
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, Answer> _handler;
        public readonly ConcurrentQueue<Request> Requests = new ConcurrentQueue<Request>();
        public string BaseUrl { get; }

        /// <summary>
        /// Under Mono the first use of System.Web's HttpUtility (the HTTP libraries the parts use
        /// call it) reads the encoder from the web configuration, which then replaces the
        /// process's own: every app setting reads empty from then on. An encoder set beforehand
        /// (the default one) keeps the test App.config in force.
        /// </summary>
        static LocalHttpServer()
        {
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }

        /// <summary>
        /// A port of 0 takes a free one; a fixed port serves a service whose address a setting
        /// names.
        /// </summary>
        public LocalHttpServer(Func<Request, Answer> handler, int port = 0)
        {
            _handler = handler;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath,
                    Query = context.Request.Url.Query,
                    Body = body,
                    Headers = new WebHeaderCollection { context.Request.Headers }
                };
                Requests.Enqueue(request);
                Answer answer;
                try { answer = _handler(request) ?? new Answer { Status = 404 }; }
                catch (Exception e) { answer = new Answer { Status = 500, Body = e.Message, ContentType = "text/plain" }; }
                var bytes = Encoding.UTF8.GetBytes(answer.Body ?? "");
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = answer.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
