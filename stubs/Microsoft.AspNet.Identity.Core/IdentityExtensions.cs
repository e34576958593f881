// Stand-in for Microsoft.AspNet.Identity.IdentityExtensions (ASP.NET Identity Core is not served
// here): reading claims from an identity.
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        /// <summary>
        /// The user id, from the NameIdentifier claim; null when the identity has none.
        /// </summary>
        public static string GetUserId(this IIdentity identity)
        {
            var claimsIdentity = identity as ClaimsIdentity;
            return claimsIdentity == null ? null : claimsIdentity.FindFirstValue(ClaimTypes.NameIdentifier);
        }

        /// <summary>
        /// The value of the first claim of the given type; null when there is none.
        /// </summary>
        public static string FindFirstValue(this ClaimsIdentity identity, string claimType)
        {
            var claim = identity == null ? null : identity.FindFirst(claimType);
            return claim == null ? null : claim.Value;
        }
    }
}
