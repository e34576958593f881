/*
 * Sends HTTP requests with HttpWebRequest and returns the response body as a string. DoPost, DoPut
 * and DoDelete write a JSON message as the request body and put the access token in a header
 * before reading the reply; DoGet sends no body and takes its settings from SetRequestProperties.
 * DoPut and DoDelete turn an HTTP error that carries a response into a plain Exception whose
 * message is the server's body, while DoPost and DoGet pass the error on as it comes.
 * ToQueryString builds a URL query string from name/value pairs.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using System.Linq;
using SynergyBrokerDTOs;

namespace BralarioRequests
{
    public class RestUtils
    {
        public static string DoGet( string accessToken, string fullUrl )
        {
            string response = string.Empty;

            HttpWebRequest request = ( HttpWebRequest ) WebRequest.Create( fullUrl );

            // The header is set after SetRequestProperties, which does not touch headers, so the
            // order matters only for readability.
            SetRequestProperties( request, "GET" );
            request.Headers[ "access-token" ] = accessToken;

            // GetResponse throws a WebException for a non-success status; DoGet does not catch it,
            // so the caller receives it unchanged.
            using ( HttpWebResponse httpResponse = ( HttpWebResponse ) request.GetResponse() )
            {
                using ( var reader = new StreamReader( httpResponse.GetResponseStream() ) )
                {
                    response = reader.ReadToEnd();
                }
            }
            return response;
        }


        /// <summary>
        /// Set default request parameters
        /// </summary>
        private static void SetRequestProperties( HttpWebRequest request, string method )
        {
            request.Method = method;
            request.AllowWriteStreamBuffering = true;
            request.KeepAlive = false;
            // A GET carries no body, so this content type only labels the request.
            request.ContentType = "application/x-www-form-urlencoded";
            request.SendChunked = false;
            request.UserAgent = "my mobile user agent";
            // This 60000 ms is overwritten by -1 below, which HttpWebRequest treats as no timeout;
            // KeepAlive likewise ends as true.
            request.Timeout = 60000;  //toggle this value from default 100 seconds to 60(s)

            // Sometimes you must have
            request.Timeout = -1;
            request.KeepAlive = true;
        }


        public static string DoPost( string accessToken, string fullUrl, string message )
        {
            HttpWebRequest request = ( HttpWebRequest ) WebRequest.Create( fullUrl );

            request.ContentType = "application/json";
            request.Method = "Post";
            // The header name comes from Constants.ACCESS_TOKEN here, while DoGet, DoPut and
            // DoDelete use the literal "access-token".
            request.Headers[ Constants.ACCESS_TOKEN ] = accessToken;

            // Sometimes you must have
            request.Timeout = -1;
            request.KeepAlive = true;

            // The whole message is written and the stream closed before GetResponse, which is when
            // the request is actually completed; StreamWriter encodes the text as UTF-8.
            using ( var stream = new StreamWriter( request.GetRequestStream() ) )
            {
                stream.Write( message );
                stream.Flush();
                stream.Close();
            }

            try
            {
                using ( var response = ( HttpWebResponse ) request.GetResponse() )
                {
                    using ( var reader = new StreamReader( response.GetResponseStream() ) )
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch ( WebException exc )
            {
                throw exc;
            }
            catch ( Exception exc )
            {
                throw exc;
            }
        }

        public static string DoPut( string accessToken, string fullUrl, string message )
        {
            HttpWebRequest request = ( HttpWebRequest ) WebRequest.Create( fullUrl );

            request.ContentType = "application/json";
            request.Method = "Put";
            request.Headers[ "access-token" ] = accessToken;

            // Sometimes you must have
            request.Timeout = -1;
            request.KeepAlive = true;

            using ( var stream = new StreamWriter( request.GetRequestStream() ) )
            {
                stream.Write( message );
                stream.Flush();
                stream.Close();
            }

            try
            {
                using ( var response = ( HttpWebResponse ) request.GetResponse() )
                {
                    using ( var reader = new StreamReader( response.GetResponseStream() ) )
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch ( WebException exc )
            {
                // With no response, as when the host cannot be reached, there is no body to read,
                // so the original WebException is rethrown.
                if ( exc.Response == null )
                    throw;
                using ( var stream = exc.Response.GetResponseStream() )
                using ( var reader = new StreamReader( stream ) )
                {
                    // For example, a 400 reply with body "bad id" becomes Exception("bad id"),
                    // with the WebException kept as InnerException.
                    var responseValue = reader.ReadToEnd();
                    // add the response body as message of a new exception
                    throw new Exception( responseValue, exc );
                }
            }
            catch ( Exception exc )
            {
                // An exception thrown inside the WebException handler above is not caught here,
                // since sibling catch clauses of one try do not catch each other's throws.
                throw exc;
            }
        }

        /// <summary>
        /// Like DoPut, this writes the message as a body even though the method is DELETE.
        /// </summary>
        public static string DoDelete( string accessToken, string fullUrl, string message )
        {
            HttpWebRequest request = ( HttpWebRequest ) WebRequest.Create( fullUrl );

            request.ContentType = "application/json";
            request.Method = "Delete";
            request.Headers[ "access-token" ] = accessToken;

            // Sometimes you must have
            request.Timeout = -1;
            request.KeepAlive = true;

            using ( var stream = new StreamWriter( request.GetRequestStream() ) )
            {
                stream.Write( message );
                stream.Flush();
                stream.Close();
            }

            try
            {
                using ( var response = ( HttpWebResponse ) request.GetResponse() )
                {
                    using ( var reader = new StreamReader( response.GetResponseStream() ) )
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch ( WebException exc )
            {
                if ( exc.Response == null )
                    throw;
                using ( var stream = exc.Response.GetResponseStream() )
                using ( var reader = new StreamReader( stream ) )
                {
                    var responseValue = reader.ReadToEnd();
                    // add the response body as message of a new exception
                    throw new Exception( responseValue, exc );
                }
            }
            catch ( Exception exc )
            {
                throw exc;
            }
        }

        public static string ToQueryString( NameValueCollection nvc )
        {
            // Each value of a key becomes its own pair, so a key "a" holding "1" and "2" plus a
            // key "b" holding "x y" gives "?a=1&a=2&b=x+y"; HttpUtility.UrlEncode turns a space
            // into "+".
            var array = ( from key in nvc.AllKeys
                          from value in nvc.GetValues( key )
                          select string.Format( "{0}={1}",
                              HttpUtility.UrlEncode( key ),
                              HttpUtility.UrlEncode( value ) ) ).ToArray();
            // An empty collection yields just "?".
            return "?" + string.Join( "&", array );
        }
    }
}
