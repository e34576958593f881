/*
 * Carries one Xero connection's state as settable properties: the OAuth access token, company and
 * organisation details, the return URL, and the settings, authenticators, API user and token
 * stores used with them; it has no logic, so unset properties stay null or zero.
 */
namespace Bralario.Data.Xero_Net.Concrete
{
    using System.Web;
    using Xero.Api.Example.Applications.Public;
    using Xero.Api.Infrastructure.OAuth;
    using Xero.Api.Core;
    using Xero.Api.Example.Applications.Private;
    using Xero.Api.Infrastructure.Interfaces;

    public class RestProfile
    {
        public RestProfile()
        {
        }

        public Token OAuthAccessToken { get; set; }
        public string CompanyName { get; set; }
        public string Country { get; set; }
        public string RemoteCompanyIdentifier { get; set; }
        public string Username { get; set; }
        public long OrganisationId { get; set; }
        public string XeroReturnUrl { get; set; }
        public long ConnectSessionDetailId { get; set; }

        public ApplicationSettings ApplicationSettings { get; set; }
        public IMvcAuthenticator Authenticator { get; set; }
        public ApiUser User { get; set; }
        public ITokenStore AccessTokenStore { get; set; }
        /// <summary>
        /// Kept apart from AccessTokenStore, so request and access tokens can live in different
        /// stores.
        /// </summary>
        public ITokenStore RequestTokenStore { get; set; }
        public PrivateAuthenticator PrivateAuthenticator { get; set; }
    }
}
