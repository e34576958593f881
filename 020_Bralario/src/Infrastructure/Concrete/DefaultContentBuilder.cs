using Bralario.Core.Exceptions;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Default email content builder.
    /// </summary>
    public class DefaultContentBuilder : IEmailContentBuilder
    {
        /// <summary>
        /// This compiles with no members, so IEmailContentBuilder declares none to implement.
        /// </summary>
        public DefaultContentBuilder()
        {}
    }
}
