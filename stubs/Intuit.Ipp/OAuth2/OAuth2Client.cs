// Stand-in for the QuickBooks Online SDK's OAuth 2.0 client (Intuit.Ipp.OAuth2PlatformClient, not
// served here): builds the sign-in address and exchanges, refreshes and revokes tokens at the
// OAuth server whose address comes from AppSettings "qboOAuthBaseUrl" ({base}/connect/oauth2,
// {base}/oauth2/v1/tokens/bearer, {base}/oauth2/v1/tokens/revoke).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.OAuth2PlatformClient
{
    public enum OidcScopes
    {
        Accounting,
        Payment,
        OpenId,
        Email,
        Profile
    }

    public class TokenResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public long AccessTokenExpiresIn { get; set; }
        public long RefreshTokenExpiresIn { get; set; }
        public string TokenType { get; set; }
        public bool IsError { get; set; }
        public string Error { get; set; }
        public string Raw { get; set; }
    }

    public class TokenRevocationResponse
    {
        public bool IsError { get; set; }
        public string Error { get; set; }
        public string Raw { get; set; }
    }

    public class OAuth2Client
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The environment argument is only stored and never chooses the endpoints, unlike the
        /// SDK's client, which picks its sandbox or production endpoints by environment.
        /// </summary>
        public OAuth2Client(string clientID, string clientSecret, string redirectURI, string environment)
        {
            ClientID = clientID;
            ClientSecret = clientSecret;
            RedirectURI = redirectURI;
            ApplicationEnvironment = environment;
            BaseUrl = ConfigurationManager.AppSettings["qboOAuthBaseUrl"];
        }

        public string ClientID { get; private set; }
        public string ClientSecret { get; private set; }
        public string RedirectURI { get; private set; }
        public string ApplicationEnvironment { get; private set; }

        /// <summary>
        /// Address of the OAuth server; AppSettings "qboOAuthBaseUrl".
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// Where the user signs in and grants the scopes; the answer comes back to RedirectURI with
        /// a code and the company's realmId.
        /// </summary>
        public string GetAuthorizationURL(List<OidcScopes> scopes)
        {
            var scope = string.Join(" ", scopes.Select(s => s == OidcScopes.Accounting ? "com.intuit.quickbooks.accounting" : s == OidcScopes.Payment ? "com.intuit.quickbooks.payment" : s.ToString().ToLowerInvariant()));
            return Address("connect/oauth2") + "?client_id=" + Uri.EscapeDataString(ClientID ?? "") + "&response_type=code&scope=" + Uri.EscapeDataString(scope)
                + "&redirect_uri=" + Uri.EscapeDataString(RedirectURI ?? "") + "&state=" + Guid.NewGuid().ToString("N");
        }

        public Task<TokenResponse> GetBearerTokenAsync(string code)
        {
            return RequestToken(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", code }, { "redirect_uri", RedirectURI } });
        }

        public Task<TokenResponse> RefreshTokenAsync(string refreshToken)
        {
            return RequestToken(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refreshToken } });
        }

        public async Task<TokenRevocationResponse> RevokeTokenAsync(string refreshOrAccessToken)
        {
            using (var request = Request("oauth2/v1/tokens/revoke", new StringContent(JsonConvert.SerializeObject(new { token = refreshOrAccessToken }), Encoding.UTF8, "application/json")))
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return new TokenRevocationResponse { IsError = !response.IsSuccessStatusCode, Error = response.IsSuccessStatusCode ? null : response.ReasonPhrase, Raw = text };
            }
        }

        private async Task<TokenResponse> RequestToken(Dictionary<string, string> form)
        {
            using (var request = Request("oauth2/v1/tokens/bearer", new FormUrlEncodedContent(form)))
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var answer = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                // A refused token request throws here, and IsError is never set to true, unlike
                // the SDK's client, which returns the TokenResponse with IsError and Error filled
                // in.
                if (!response.IsSuccessStatusCode || answer["error"] != null)
                {
                    throw new InvalidOperationException("The QuickBooks OAuth server refused the token request: " + ((string)answer["error"] ?? response.ReasonPhrase));
                }
                return new TokenResponse
                {
                    AccessToken = (string)answer["access_token"],
                    RefreshToken = (string)answer["refresh_token"],
                    AccessTokenExpiresIn = (long?)answer["expires_in"] ?? 0,
                    RefreshTokenExpiresIn = (long?)answer["x_refresh_token_expires_in"] ?? 0,
                    TokenType = (string)answer["token_type"],
                    Raw = text
                };
            }
        }

        private HttpRequestMessage Request(string path, HttpContent content)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Address(path)) { Content = content };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(ClientID + ":" + ClientSecret)));
            return request;
        }

        private string Address(string path)
        {
            if (string.IsNullOrWhiteSpace(BaseUrl))
            {
                throw new InvalidOperationException("No address of the QuickBooks OAuth server is set (AppSettings qboOAuthBaseUrl).");
            }
            return BaseUrl.TrimEnd('/') + "/" + path;
        }
    }
}
