using System;
using Bralario.Business.Common.Abstract;

namespace Bralario.Business.Common.Concrete
{
    /// <summary>
    /// Wraps the system clock behind an interface so tests can supply fixed times.
    /// </summary>
    public class DateTimeProvider : IDateTimeProvider
    {
        /// <summary>
        /// Gets a <see cref="T:System.DateTime"/> object that is set to the current date and time on 
        /// this computer, expressed as the local time.
        /// </summary>
        /// <returns>An object whose value is the current local date and time.</returns>
        public DateTime Now => DateTime.Now;

        /// <summary>
        /// Gets a <see cref="T:System.DateTime"/> object that is set to the current date and time on 
        /// this computer, expressed as the Coordinated Universal Time (UTC).
        /// </summary>
        /// <returns>An object whose value is the current UTC date and time.</returns>
        public DateTime UtcNow => DateTime.UtcNow;

        /// <summary>Returns today's date. </summary>
        /// <returns>An object that is set to today's date, with the time component set to 00:00:00.</returns>
        public DateTime Today => DateTime.Today;
    }
}
