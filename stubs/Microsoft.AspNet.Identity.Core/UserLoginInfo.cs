// Stand-in for Microsoft.AspNet.Identity.UserLoginInfo (ASP.NET Identity Core is not served here).
namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// A login provider name and the key that provider gives the user.
    /// </summary>
    public sealed class UserLoginInfo
    {
        public UserLoginInfo(string loginProvider, string providerKey)
        {
            LoginProvider = loginProvider;
            ProviderKey = providerKey;
        }

        public string LoginProvider { get; set; }

        public string ProviderKey { get; set; }
    }
}
