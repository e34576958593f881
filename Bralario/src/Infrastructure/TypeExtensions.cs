/*
 * Converts dates to and from the eight-digit yyyyMMdd form with the invariant culture. For
 * example, 5 March 2024 becomes "20240305" or 20240305.
 */
using System;
using System.Globalization;

namespace Bralario.Infrastructure
{
    public static class TypeExtensions
    {
        public static string ToRateFormat(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static int ToRateIntFormat(this DateTime dateTime)
        {
            // Uses the invariant culture; digit-only under its Gregorian calendar, so int.Parse
            // succeeds.
            return int.Parse(dateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ParseExact throws FormatException unless the string is exactly a valid yyyyMMdd date,
        /// and ArgumentNullException on null.
        /// </summary>
        public static DateTime ParseRateDate(this String dateString)
        {
            return DateTime.ParseExact(dateString, "yyyyMMdd", CultureInfo.InvariantCulture,DateTimeStyles.None);
        }
    }
}
