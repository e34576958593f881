// Stand-in for Microsoft.Owin.Security.Cookies' provider (not served here): the hook that a cookie
// sign-in calls so that an application can add claims before the cookie is written.
using System;
using System.Security.Claims;

namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationProvider
    {
        public CookieAuthenticationProvider()
        {
            OnResponseSignIn = context => { };
        }

        public Action<CookieResponseSignInContext> OnResponseSignIn { get; set; }

        public virtual void ResponseSignIn(CookieResponseSignInContext context)
        {
            OnResponseSignIn.Invoke(context);
        }
    }

    /// <summary>
    /// The sign-in being written: the request's context and the identity the cookie will carry.
    /// </summary>
    public class CookieResponseSignInContext
    {
        public CookieResponseSignInContext(IOwinContext context, ClaimsIdentity identity)
        {
            OwinContext = context;
            Identity = identity;
        }

        public IOwinContext OwinContext { get; private set; }

        public IOwinRequest Request
        {
            get { return OwinContext == null ? null : OwinContext.Request; }
        }

        public ClaimsIdentity Identity { get; set; }
    }
}
