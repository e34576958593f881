// Stand-in for the Xero.Api SDK's example authenticators (not served here): OAuth 1.0a sign-in
// of a public application (request token, user authorisation, access token, kept in the token
// stores handed in) and the signing of a private application's calls with its certificate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Xero.Api.Infrastructure.Exceptions;
using Xero.Api.Infrastructure.Interfaces;
using Xero.Api.Infrastructure.OAuth;

namespace Xero.Api.Example.Applications.Public
{
    public interface IMvcAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Gets a request token for the user and returns the address where the user authorises it.
        /// </summary>
        string GetRequestTokenAuthorizeUrl(string userId);

        /// <summary>
        /// Exchanges the authorised request token and its verifier for an access token, which is
        /// kept in the access token store and returned.
        /// </summary>
        IToken RetrieveAndStoreAccessToken(string userId, string tokenKey, string verifier, string organisationShortCode);
    }

    public class PublicMvcAuthenticator : IMvcAuthenticator
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string baseUri;
        private readonly string authorizeUri;
        private readonly string callBackUri;
        private readonly ITokenStore accessTokenStore;
        private readonly ITokenStore requestTokenStore;
        private readonly IConsumer consumer;

        public PublicMvcAuthenticator(string baseUri, string authorizeUri, string callBackUri, ITokenStore store, IConsumer consumer, ITokenStore requestTokenStore)
        {
            this.baseUri = (baseUri ?? "").TrimEnd('/');
            this.authorizeUri = (authorizeUri ?? "").TrimEnd('/');
            this.callBackUri = callBackUri;
            this.accessTokenStore = store;
            this.consumer = consumer;
            this.requestTokenStore = requestTokenStore;
        }

        /// <summary>
        /// Asks for payroll access as well when the user authorises.
        /// </summary>
        public bool Payroll { get; set; }

        public ITokenStore GetRequestTokenStore()
        {
            return requestTokenStore;
        }

        public ITokenStore GetAccessTokenStore()
        {
            return accessTokenStore;
        }

        public string GetRequestTokenAuthorizeUrl(string userId)
        {
            var answer = Post(baseUri + "/oauth/RequestToken", null, null, new Dictionary<string, string> { { "oauth_callback", callBackUri ?? "oob" } });
            var token = new Token
            {
                UserId = userId,
                ConsumerKey = consumer.ConsumerKey,
                ConsumerSecret = consumer.ConsumerSecret,
                TokenKey = Value(answer, "oauth_token"),
                TokenSecret = Value(answer, "oauth_token_secret")
            };
            requestTokenStore.Add(token);
            var url = authorizeUri + "/oauth/Authorize?oauth_token=" + Uri.EscapeDataString(token.TokenKey ?? "");
            if (Payroll)
            {
                url += "&scope=" + Uri.EscapeDataString("payroll.employees,payroll.payruns,payroll.timesheets");
            }
            return url;
        }

        public IToken RetrieveAndStoreAccessToken(string userId, string tokenKey, string verifier, string organisationShortCode)
        {
            var requestToken = requestTokenStore.Find(userId);
            if (requestToken == null || requestToken.TokenKey != tokenKey)
            {
                throw new XeroApiException(System.Net.HttpStatusCode.Unauthorized, "No request token is held for this user and token key.");
            }
            var answer = Post(baseUri + "/oauth/AccessToken", requestToken.TokenKey, requestToken.TokenSecret, new Dictionary<string, string> { { "oauth_verifier", verifier } });
            var token = new Token
            {
                UserId = userId,
                OrganisationId = organisationShortCode,
                ConsumerKey = consumer.ConsumerKey,
                ConsumerSecret = consumer.ConsumerSecret,
                TokenKey = Value(answer, "oauth_token"),
                TokenSecret = Value(answer, "oauth_token_secret"),
                Session = Value(answer, "oauth_session_handle")
            };
            int seconds;
            if (int.TryParse(Value(answer, "oauth_expires_in"), out seconds))
            {
                token.ExpiresAt = DateTime.UtcNow.AddSeconds(seconds);
            }
            if (int.TryParse(Value(answer, "oauth_authorization_expires_in"), out seconds))
            {
                token.SessionExpiresAt = DateTime.UtcNow.AddSeconds(seconds);
            }
            accessTokenStore.Add(token);
            requestTokenStore.Delete(requestToken);
            return token;
        }

        public string GetSignature(IConsumer consumer, IUser user, Uri uri, HttpMethod verb, IConsumer signingConsumer)
        {
            var token = user == null ? null : accessTokenStore.Find(user.Name);
            var signer = signingConsumer ?? consumer ?? this.consumer;
            return OAuthSigner.Header(uri, verb, signer.ConsumerKey, signer.ConsumerSecret, token == null ? null : token.TokenKey, token == null ? null : token.TokenSecret, null, null);
        }

        private Dictionary<string, string> Post(string url, string tokenKey, string tokenSecret, Dictionary<string, string> oauthExtra)
        {
            var uri = new Uri(url);
            using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
            {
                request.Headers.TryAddWithoutValidation("Authorization", OAuthSigner.Header(uri, HttpMethod.Post, consumer.ConsumerKey, consumer.ConsumerSecret, tokenKey, tokenSecret, null, oauthExtra));
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new XeroApiException(response.StatusCode, text);
                    }
                    return text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(new[] { '=' }, 2))
                        .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
                }
            }
        }

        private static string Value(Dictionary<string, string> answer, string key)
        {
            string value;
            return answer.TryGetValue(key, out value) ? value : null;
        }
    }
}

namespace Xero.Api.Example.Applications.Private
{
    /// <summary>
    /// A private application signs every call with its certificate (RSA-SHA1), the consumer key
    /// standing as the token.
    /// </summary>
    public class PrivateAuthenticator : IAuthenticator
    {
        private readonly X509Certificate2 certificate;

        public PrivateAuthenticator(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        public string GetSignature(IConsumer consumer, IUser user, Uri uri, HttpMethod verb, IConsumer signingConsumer)
        {
            var signer = signingConsumer ?? consumer;
            return OAuthSigner.Header(uri, verb, signer.ConsumerKey, signer.ConsumerSecret, signer.ConsumerKey, null, certificate, null);
        }
    }
}
