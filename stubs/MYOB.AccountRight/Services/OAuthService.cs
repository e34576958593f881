// Stand-in for the MYOB AccountRight SDK (not served here): exchanges an authorisation code or a
// refresh token for access tokens at the OAuth server set in AppSettings "MyobOAuthServerUrl".
using System;
using System.Collections.Generic;
using System.Net.Http;
using MYOB.AccountRight.SDK.Communication;
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK.Services
{
    public class OAuthService
    {
        private readonly ApiConfiguration configuration;

        public OAuthService(ApiConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public OAuthTokens GetTokens(string code)
        {
            return Request(new Dictionary<string, string>
            {
                { "client_id", configuration.ClientId },
                { "client_secret", configuration.ClientSecret },
                { "scope", "CompanyFile" },
                { "code", code },
                { "redirect_uri", configuration.RedirectUrl },
                { "grant_type", "authorization_code" }
            });
        }

        public OAuthTokens RenewTokens(OAuthTokens oauthTokens)
        {
            return Request(new Dictionary<string, string>
            {
                { "client_id", configuration.ClientId },
                { "client_secret", configuration.ClientSecret },
                { "refresh_token", oauthTokens.RefreshToken },
                { "grant_type", "refresh_token" }
            });
        }

        private OAuthTokens Request(Dictionary<string, string> form)
        {
            // This stub posts to the configured OAuthServerUrl and throws when it is blank,
            // whereas the MYOB SDK posts to its own fixed MYOB OAuth address.
            if (string.IsNullOrWhiteSpace(configuration.OAuthServerUrl))
            {
                throw new InvalidOperationException("No address of the MYOB OAuth server is set (AppSettings MyobOAuthServerUrl).");
            }
            var tokens = ApiRequestHandler.Send<OAuthTokens>(HttpMethod.Post, new Uri(configuration.OAuthServerUrl), null, null, null, new FormUrlEncodedContent(form));
            if (tokens != null)
            {
                tokens.ReceivedTime = DateTime.UtcNow;
            }
            return tokens;
        }
    }
}
