// Stand-in for Microsoft.AspNet.Identity.IdentityResult (ASP.NET Identity Core is not served here).
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Outcome of an identity operation: succeeded, or failed with its error messages.
    /// </summary>
    public class IdentityResult
    {
        private static readonly IdentityResult _success = new IdentityResult(true);

        public IdentityResult(params string[] errors) : this((IEnumerable<string>)errors)
        {
        }

        public IdentityResult(IEnumerable<string> errors)
        {
            Errors = (errors ?? new string[0]).ToList();
            Succeeded = false;
        }

        protected IdentityResult(bool success)
        {
            Succeeded = success;
            Errors = new string[0];
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }

        public static IdentityResult Success
        {
            get { return _success; }
        }

        public static IdentityResult Failed(params string[] errors)
        {
            return new IdentityResult(errors);
        }
    }
}
