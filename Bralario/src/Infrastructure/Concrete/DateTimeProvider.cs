using System;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Standard provider for date and time.
    /// </summary>
    public class DateTimeProvider : IDateTimeProvider
    {
        /// <summary>
        /// Gets the current local date and time.
        /// </summary>
        public DateTime Now => DateTime.Now;

        /// <summary>
        /// Gets the current UTC date and time.
        /// </summary>
        public DateTime UtcNow => DateTime.UtcNow;

        /// <summary>
        /// Gets the current local date.
        /// </summary>
        public DateTime Today => DateTime.Today;
    }
}
