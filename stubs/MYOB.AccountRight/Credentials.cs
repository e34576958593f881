// Stand-in for the MYOB AccountRight SDK (not served here): the company-file sign-in and the
// holder of a user's OAuth tokens.
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK
{
    public class CompanyFileCredentials
    {
        public CompanyFileCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
    }

    public interface IOAuthKeyService
    {
        OAuthTokens OAuthResponse { get; set; }
    }
}
