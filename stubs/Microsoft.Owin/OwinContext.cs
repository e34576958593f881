// Stand-in for Microsoft.Owin's request context (not served here): a context over an OWIN
// environment dictionary, its request path and cookies read from the usual environment keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        IDictionary<string, object> Environment { get; }

        IOwinRequest Request { get; }
    }

    public interface IOwinRequest
    {
        PathString Path { get; }

        RequestCookieCollection Cookies { get; }
    }

    public class OwinContext : IOwinContext
    {
        /// <summary>
        /// A null environment gives an empty dictionary in this stub, unlike Microsoft.Owin, whose
        /// OwinContext throws ArgumentNullException.
        /// </summary>
        public OwinContext(IDictionary<string, object> environment)
        {
            Environment = environment ?? new Dictionary<string, object>(StringComparer.Ordinal);
            Request = new OwinRequest(Environment);
        }

        public IDictionary<string, object> Environment { get; private set; }

        public IOwinRequest Request { get; private set; }
    }

    /// <summary>
    /// The request as its environment holds it: "owin.RequestPath" and the raw Cookie header.
    /// </summary>
    public class OwinRequest : IOwinRequest
    {
        private readonly IDictionary<string, object> _environment;

        public OwinRequest(IDictionary<string, object> environment)
        {
            _environment = environment;
        }

        public PathString Path
        {
            get
            {
                object value;
                return new PathString(_environment.TryGetValue("owin.RequestPath", out value) ? value as string : null);
            }
        }

        public RequestCookieCollection Cookies
        {
            get
            {
                object value;
                var headers = _environment.TryGetValue("owin.RequestHeaders", out value) ? value as IDictionary<string, string[]> : null;
                string[] cookieHeader = null;
                if (headers != null)
                {
                    headers.TryGetValue("Cookie", out cookieHeader);
                }
                return new RequestCookieCollection(cookieHeader == null ? "" : string.Join("; ", cookieHeader));
            }
        }
    }

    public struct PathString
    {
        private readonly string _value;

        /// <summary>
        /// Any string is accepted here, unlike Microsoft.Owin's PathString, which throws
        /// ArgumentException for a non-empty value that does not start with '/'.
        /// </summary>
        public PathString(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// This stub returns the raw value, whereas Microsoft.Owin's ToString returns the escaped
        /// form from ToUriComponent.
        /// </summary>
        public override string ToString()
        {
            return _value ?? string.Empty;
        }

        public bool Equals(PathString other)
        {
            return string.Equals(_value, other._value, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is PathString && Equals((PathString)obj);
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_value);
        }

        public static bool operator ==(PathString left, PathString right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(PathString left, PathString right)
        {
            return !left.Equals(right);
        }
    }

    /// <summary>
    /// The request's cookies, parsed from a Cookie header ("a=1; b=2").
    /// </summary>
    public class RequestCookieCollection : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>(StringComparer.Ordinal);

        public RequestCookieCollection(string cookieHeader)
        {
            foreach (var part in (cookieHeader ?? "").Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var equals = part.IndexOf('=');
                var name = equals < 0 ? part : part.Substring(0, equals);
                if (!_cookies.ContainsKey(name))
                {
                    _cookies[name] = equals < 0 ? "" : Uri.UnescapeDataString(part.Substring(equals + 1));
                }
            }
        }

        public string this[string key]
        {
            get
            {
                string value;
                return _cookies.TryGetValue(key, out value) ? value : null;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _cookies.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
