// Stand-in for the Intercom client's Authentication (the Intercom client is not served here).
namespace Intercom.Core
{
    /// <summary>
    /// Credentials sent with each request: an access token, as a bearer token.
    /// </summary>
    public class Authentication
    {
        public Authentication(string personalAccessToken)
        {
            PersonalAccessToken = personalAccessToken;
        }

        public string PersonalAccessToken { get; private set; }
    }
}
