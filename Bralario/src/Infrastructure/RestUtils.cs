/*
 * HTTP helpers over HttpWebRequest that send an access-token header and return the response body
 * as a string, in synchronous and awaitable forms. GET requests take their settings from
 * SetRequestProperties, while POST, PUT and DELETE each set a JSON content type, write the message
 * as the body and then read the response. On failure, the POST, PUT and DELETE helpers turn a
 * WebException that carries a response into an Exception whose message is that response body, and
 * failures without one into an Exception naming the URL. ToQueryString builds a query string from
 * a NameValueCollection.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using System.Web;

namespace Bralario.Infrastructure
{
    public class RestUtils
    {
        /// <summary>
        /// Synchronous GET returning the body as text; with no error handling here, a non-success
        /// status makes GetResponse throw a WebException straight to the caller.
        /// </summary>
        public static string DoGet(string accessToken, string fullUrl)
        {
            string responseString = string.Empty;

            var request = (HttpWebRequest)WebRequest.Create(fullUrl);

            SetRequestProperties(request, "GET");

            // The token travels in a custom access-token header rather than in Authorization.
            request.Headers["access-token"] = accessToken;
          
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = streamReader.ReadToEnd();
                }
            }

            return responseString;
        }

        public static async Task<string> DoGetAsync(string accessToken, string fullUrl)
        {
            string responseString = string.Empty;

            HttpClient client = new HttpClient();

            var request = (HttpWebRequest)WebRequest.Create(fullUrl);

            SetRequestProperties(request, "GET");

            request.Headers["access-token"] = accessToken;

            // FromAsync wraps the Begin/End response pair in an awaitable task; failures surface
            // as the same WebException that GetResponse would throw, and they are not caught here.
            using (WebResponse response = await Task.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null))
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = await reader.ReadToEndAsync();
                }
            }

            return responseString;
        }

        /// <summary>
        /// Later assignments override earlier ones, so the request ends with Timeout -1, which is
        /// infinite, and KeepAlive true.
        /// </summary>
        private static void SetRequestProperties(HttpWebRequest request, string method)
        {
            request.Method = method;
            request.AllowWriteStreamBuffering = true;
            request.KeepAlive = false;
            request.ContentType = "application/x-www-form-urlencoded";
            request.SendChunked = false;
            request.UserAgent = "my mobile user agent";
            request.Timeout = 60000;
            request.Timeout = -1; // no timeout
            request.KeepAlive = true;
        }

        public static string DoPost(string accessToken, string fullUrl, string message)
        {
            string messageBody = message;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(fullUrl);
            // The message is written unchanged, so callers must pass text that is already
            // serialized JSON.
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "Post";

            httpWebRequest.Headers["access-token"] = accessToken;
            httpWebRequest.Timeout = -1; // no timeout
            httpWebRequest.KeepAlive = true;

            // The body is written before the try block, so a failure while opening the request
            // stream, such as a connection error, leaves as the raw exception without the URL
            // wrapping below.
            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(messageBody); // json string
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        // Every successful response body goes to the trace log.
                        TraceLogger.LogTrace("result " + result);

                        return result;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // A timeout, or a failure such as a DNS or connection error, carries no response,
                // so only the URL and the message are reported.
                if (ex.Status == WebExceptionStatus.Timeout || ex.Response == null)
                {
                    throw new Exception("Error calling " + fullUrl + ex.Message, ex);
                }
                else
                {
                    // Other WebExceptions carry a response.
                    using (var stream = ex.Response.GetResponseStream())
                    {
                        using (var reader = new System.IO.StreamReader(stream))
                        {
                            var responseMessage = reader.ReadToEnd();

                            // The error response body becomes the whole message of the thrown
                            // Exception; the status code reaches callers only through the inner
                            // WebException.
                            throw new Exception(responseMessage, ex);
                        }
                    }
                }
            }
            catch(Exception whoops)
            {
                // Exceptions thrown from the WebException handler above are not caught here; this
                // handler wraps only other failures from the try body, such as errors while
                // reading the response.
                throw new Exception("Error calling " + fullUrl + whoops.Message, whoops);
            }
        }

        /// <summary>
        /// Same steps as DoPost, except the response is awaited through FromAsync; writing the
        /// request body is still synchronous.
        /// </summary>
        public static async Task<string> DoPostAsync(string accessToken, string fullUrl, string message)
        {
            string messageBody = message;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(fullUrl);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "Post";

            httpWebRequest.Headers["access-token"] = accessToken;
            httpWebRequest.Timeout = -1; // no timeout
            httpWebRequest.KeepAlive = true;

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(messageBody); // json string
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                using (WebResponse httpResponse = await Task.Factory.FromAsync(httpWebRequest.BeginGetResponse, httpWebRequest.EndGetResponse, null))
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = await streamReader.ReadToEndAsync();

                        TraceLogger.LogTrace("result " + result);

                        return result;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout || ex.Response == null)
                {
                    throw new Exception("Error calling " + fullUrl + ex.Message, ex);
                }
                else
                {
                    using (var stream = ex.Response.GetResponseStream())
                    {
                        using (var reader = new System.IO.StreamReader(stream))
                        {
                            var responseMessage = reader.ReadToEnd();

                            throw new Exception(responseMessage, ex);
                        }
                    }
                }
            }
            catch (Exception whoops)
            {
                throw new Exception("Error calling " + fullUrl + whoops.Message, whoops);
            }
        }

        /// <summary>
        /// PUT follows the same pattern as DoPost, but every WebException that carries a response,
        /// timeouts included, is read for a response body.
        /// </summary>
        public static string DoPut(string accessToken, string fullUrl, string message)
        {
            string messageBody = message;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(fullUrl);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "Put";

            httpWebRequest.Headers["access-token"] = accessToken;
            httpWebRequest.Timeout = -1; // no timeout
            httpWebRequest.KeepAlive = true;

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(messageBody);
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        TraceLogger.LogTrace("result " + result);

                        return result;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Response == null)
                {
                    throw new Exception("Error calling " + fullUrl + ex.Message, ex);
                }

                using (var stream = ex.Response.GetResponseStream())
                {
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        var responseMessage = reader.ReadToEnd();

                        throw new Exception(responseMessage, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures other than WebException are rethrown without the URL wrapping that
                // DoPost adds.
                throw ex;
            }
        }

        /// <summary>
        /// Sends message as the body of a DELETE request, with the same error handling as DoPut.
        /// </summary>
        public static string DoDelete(string accessToken, string fullUrl, string message)
        {
            string messageBody = message;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(fullUrl);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "Delete";

            httpWebRequest.Headers["access-token"] = accessToken;
            httpWebRequest.Timeout = -1; // no timeout
            httpWebRequest.KeepAlive = true;

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(messageBody);
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        TraceLogger.LogTrace("result " + result);

                        return result;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Response == null)
                {
                    throw new Exception("Error calling " + fullUrl + ex.Message, ex);
                }

                using (var stream = ex.Response.GetResponseStream())
                {
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        var responseMessage = reader.ReadToEnd();

                        throw new Exception(responseMessage, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// One key=value pair is emitted per value, both sides URL-encoded, so a=1, a=2 and b="x y"
        /// give "?a=1&amp;a=2&amp;b=x+y"; an empty collection gives just "?".
        /// </summary>
        public static string ToQueryString(NameValueCollection nvc)
        {
            var array = (from key in nvc.AllKeys
                         from value in nvc.GetValues(key)
                         select string.Format("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value)))
                .ToArray();

            return "?" + string.Join("&", array);
        }
    }

}
