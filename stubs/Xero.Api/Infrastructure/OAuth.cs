// Stand-in for the Xero.Api SDK (not served here): the OAuth 1.0a consumer, token and user, and
// the signing of requests (HMAC-SHA1 with the consumer and token secrets, or RSA-SHA1 with a
// certificate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xero.Api.Infrastructure.Interfaces;

namespace Xero.Api.Infrastructure.OAuth
{
    public class Consumer : IConsumer
    {
        public Consumer(string consumerKey, string consumerSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        public string ConsumerKey { get; private set; }
        public string ConsumerSecret { get; private set; }
    }

    /// <summary>
    /// An OAuth token of one user; HasExpired compares ExpiresAt (UTC) with now.
    /// </summary>
    public class Token : IToken
    {
        public string UserId { get; set; }
        public string OrganisationId { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string TokenKey { get; set; }
        public string TokenSecret { get; set; }
        public string Session { get; set; }
        public DateTime? ExpiresAt { get; set; }
        public DateTime? SessionExpiresAt { get; set; }

        public bool HasExpired
        {
            get { return ExpiresAt.HasValue && ExpiresAt.Value <= DateTime.UtcNow; }
        }
    }

    public class ApiUser : IUser
    {
        public string Name { get; set; }
        public string OrganisationId { get; set; }
    }

    /// <summary>
    /// Builds the OAuth 1.0a Authorization header of a request.
    /// </summary>
    public static class OAuthSigner
    {
        public static string Header(Uri uri, HttpMethod verb, string consumerKey, string consumerSecret, string tokenKey, string tokenSecret, X509Certificate2 certificate, IDictionary<string, string> extra)
        {
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", consumerKey ?? "" },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", certificate == null ? "HMAC-SHA1" : "RSA-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_version", "1.0" }
            };
            if (!string.IsNullOrEmpty(tokenKey))
            {
                oauth["oauth_token"] = tokenKey;
            }
            if (extra != null)
            {
                foreach (var pair in extra)
                {
                    oauth[pair.Key] = pair.Value;
                }
            }

            var parameters = new List<KeyValuePair<string, string>>(oauth);
            if (!string.IsNullOrEmpty(uri.Query))
            {
                foreach (var part in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var pieces = part.Split(new[] { '=' }, 2);
                    parameters.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(pieces[0]), pieces.Length > 1 ? Uri.UnescapeDataString(pieces[1].Replace('+', ' ')) : ""));
                }
            }
            var normalised = string.Join("&", parameters.Select(p => Escape(p.Key) + "=" + Escape(p.Value)).OrderBy(s => s, StringComparer.Ordinal));
            var baseUrl = uri.GetLeftPart(UriPartial.Path);
            var signatureBase = verb.Method.ToUpperInvariant() + "&" + Escape(baseUrl) + "&" + Escape(normalised);

            string signature;
            if (certificate == null)
            {
                using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret ?? "") + "&" + Escape(tokenSecret ?? ""))))
                {
                    signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
                }
            }
            else
            {
                using (var rsa = certificate.GetRSAPrivateKey())
                {
                    signature = Convert.ToBase64String(rsa.SignData(Encoding.ASCII.GetBytes(signatureBase), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                }
            }
            oauth["oauth_signature"] = signature;
            return "OAuth " + string.Join(", ", oauth.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
        }

        public static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? "").Replace("!", "%21").Replace("*", "%2A").Replace("'", "%27").Replace("(", "%28").Replace(")", "%29");
        }
    }
}
