using System;
using System.Runtime.Remoting.Messaging;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Use in a using block: while it is open, PracticeDbContext skips its organisation access check
    /// for the entities this logical flow reads and writes (queries that must span organisations,
    /// such as finding organisations due for deletion). Dispose restores the value it replaced.
    /// </summary>
    public class ContextIgnoreOrganisationScope : IDisposable
    {
        private readonly bool _previous;

        public ContextIgnoreOrganisationScope(bool ignoreOrganisation)
        {
            _previous = IgnoreOrganisation;
            IgnoreOrganisation = ignoreOrganisation;
        }

        /// <summary>
        /// The flag lives in the logical call context, so it follows this logical flow across async
        /// continuations; when unset it reads as false.
        /// </summary>
        public static bool IgnoreOrganisation
        {
            get { return (bool?)CallContext.LogicalGetData("ContextIgnoreOrganisationScope") ?? false; }
            private set { CallContext.LogicalSetData("ContextIgnoreOrganisationScope", value); }
        }

        public void Dispose()
        {
            IgnoreOrganisation = _previous;
        }
    }
}
