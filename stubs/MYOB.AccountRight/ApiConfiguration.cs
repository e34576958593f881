// Stand-in for the MYOB AccountRight SDK (not served here): the client settings. The API and
// OAuth server addresses come from AppSettings "MyobApiBaseUrl" and "MyobOAuthServerUrl", so a run
// can point them at a stand-in on this machine.
using System.Configuration;

namespace MYOB.AccountRight.SDK
{
    public class ApiConfiguration
    {
        public ApiConfiguration(string clientId, string clientSecret, string redirectUrl)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUrl = redirectUrl;
            ApiBaseUrl = ConfigurationManager.AppSettings["MyobApiBaseUrl"];
            OAuthServerUrl = ConfigurationManager.AppSettings["MyobOAuthServerUrl"];
        }

        public string ClientId { get; private set; }

        public string ClientSecret { get; private set; }

        public string RedirectUrl { get; private set; }

        /// <summary>
        /// Address of the list of company files; each company file's own Uri is used after that.
        /// </summary>
        public string ApiBaseUrl { get; set; }

        /// <summary>
        /// Address that exchanges an authorisation code or a refresh token for access tokens.
        /// </summary>
        public string OAuthServerUrl { get; set; }
    }
}
