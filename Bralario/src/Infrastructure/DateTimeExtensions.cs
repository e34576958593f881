using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bralario.Infrastructure.Models;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Time zone conversions and calendar helpers. Dates are also held as yyyyMMdd numbers, e.g.
    /// 2024-03-05 as 20240305. Weeks run Monday to Sunday, as ISO 8601 weeks do.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// A UTC time as the local time of the time zone (a Windows or an Olson id).
        /// </summary>
        public static DateTime AsLocalTime(this DateTime utcDateTime, string timeZoneId)
        {
            var utc = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(utc, OlsonTimeZoneConverter.FindTimeZone(timeZoneId)), DateTimeKind.Unspecified);
        }

        public static DateTime? AsLocalTime(this DateTime? utcDateTime, string timeZoneId)
        {
            return utcDateTime.HasValue ? utcDateTime.Value.AsLocalTime(timeZoneId) : (DateTime?)null;
        }

        /// <summary>
        /// A local time of the time zone as UTC.
        /// </summary>
        public static DateTime ToUtcTime(this DateTime localDateTime, string timeZoneId)
        {
            var local = DateTime.SpecifyKind(localDateTime, DateTimeKind.Unspecified);
            return TimeZoneInfo.ConvertTimeToUtc(local, OlsonTimeZoneConverter.FindTimeZone(timeZoneId));
        }

        public static DateTime? ToUtcTime(this DateTime? localDateTime, string timeZoneId)
        {
            return localDateTime.HasValue ? localDateTime.Value.ToUtcTime(timeZoneId) : (DateTime?)null;
        }

        /// <summary>
        /// Reads the time as UTC whatever its kind says, and gives the zone's local time.
        /// </summary>
        public static DateTime EnforceUtcAsLocalTime(this DateTime dateTime, string timeZoneId)
        {
            return dateTime.AsLocalTime(timeZoneId);
        }

        /// <summary>
        /// Reads the time as the zone's local time whatever its kind says, and gives UTC.
        /// </summary>
        public static DateTime EnforceLocalTimeAsUTC(this DateTime dateTime, string timeZoneId)
        {
            return dateTime.ToUtcTime(timeZoneId);
        }

        /// <summary>
        /// A time of this machine's time zone as UTC.
        /// </summary>
        public static DateTime LocalMachineToUtcTime(this DateTime localDateTime)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDateTime, DateTimeKind.Local));
        }

        public static DateTime? LocalMachineToUtcTime(this DateTime? localDateTime)
        {
            return localDateTime.HasValue ? localDateTime.Value.LocalMachineToUtcTime() : (DateTime?)null;
        }

        public static int DateToInt(this DateTime dateTime)
        {
            return dateTime.Year * 10000 + dateTime.Month * 100 + dateTime.Day;
        }

        public static int? DateToInt(this DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.DateToInt() : (int?)null;
        }

        /// <summary>
        /// The date of a yyyyMMdd number; 0 or less gives DateTime.MinValue.
        /// </summary>
        public static DateTime IntToDate(this int value)
        {
            if (value <= 0)
            {
                return DateTime.MinValue;
            }
            return new DateTime(value / 10000, value / 100 % 100, value % 100);
        }

        public static DateTime IntToDate(this long value)
        {
            return ((int)value).IntToDate();
        }

        public static DateTime? IntToDate(this int? value)
        {
            return value.HasValue ? value.Value.IntToDate() : (DateTime?)null;
        }

        public static DateTime IntToDateUTC(this int value)
        {
            return DateTime.SpecifyKind(value.IntToDate(), DateTimeKind.Utc);
        }

        public static DateTime? IntToDateUTC(this int? value)
        {
            return value.HasValue ? value.Value.IntToDateUTC() : (DateTime?)null;
        }

        public static DateTime FirstDayOfMonth(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }

        public static DateTime LastDayOfMonth(this DateTime dateTime)
        {
            return dateTime.FirstDayOfMonth().AddMonths(1).AddDays(-1);
        }

        public static DateTime FirstDayOfQuarter(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, (dateTime.Month - 1) / 3 * 3 + 1, 1);
        }

        public static DateTime LastDayOfQuarter(this DateTime dateTime)
        {
            return dateTime.FirstDayOfQuarter().AddMonths(3).AddDays(-1);
        }

        public static DateTime FirstDayOfYear(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, 1, 1);
        }

        public static DateTime LastDayOfYear(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, 12, 31);
        }

        /// <summary>
        /// The Monday of the date's week.
        /// </summary>
        public static DateTime FirstDayOfWeek(this DateTime dateTime)
        {
            var daysSinceMonday = ((int)dateTime.DayOfWeek + 6) % 7;
            return dateTime.Date.AddDays(-daysSinceMonday);
        }

        /// <summary>
        /// The Sunday of the date's week.
        /// </summary>
        public static DateTime LastDayOfWeek(this DateTime dateTime)
        {
            return dateTime.FirstDayOfWeek().AddDays(6);
        }

        /// <summary>
        /// The Monday of ISO week weekOfYear of the year; week 1 holds the year's first Thursday.
        /// </summary>
        public static DateTime FirstDateOfWeekISO8601(this int year, int weekOfYear)
        {
            var jan4 = new DateTime(year, 1, 4);
            return jan4.FirstDayOfWeek().AddDays((weekOfYear - 1) * 7);
        }

        /// <summary>
        /// The ISO week of the date; its Key reads "year-week", e.g. "2024-09".
        /// </summary>
        public static ISO8601Week GetISO8601Week(this DateTime dateTime)
        {
            // The Thursday of the date's week decides the week's year.
            var thursday = dateTime.FirstDayOfWeek().AddDays(3);
            var weekNo = (thursday.DayOfYear - 1) / 7 + 1;
            return new ISO8601Week
            {
                WeekNo = weekNo,
                Year = thursday.Year,
                Key = string.Format(CultureInfo.InvariantCulture, "{0}-{1:00}", thursday.Year, weekNo)
            };
        }

        /// <summary>
        /// The weekdays (Monday to Friday) from start to end, both included; 0 when end is before
        /// start.
        /// </summary>
        public static int BusinessDaysUntil(this DateTime start, DateTime end)
        {
            var days = 0;
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
                {
                    days++;
                }
            }
            return days;
        }

        /// <summary>
        /// ISO 8601 date and time with milliseconds, read as UTC, e.g. "2024-03-05T14:30:00.000Z".
        /// </summary>
        public static string ToISODateTime(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// How long ago the time was, e.g. "just now", "5 minutes ago", "3 days ago"; the time is
        /// read as this machine's local time when isLocalTime is set, else as UTC.
        /// </summary>
        public static string Elapsed(this DateTime dateTime, bool isLocalTime = false)
        {
            var span = (isLocalTime ? DateTime.Now : DateTime.UtcNow) - dateTime;
            if (span.TotalMinutes < 1)
            {
                return "just now";
            }
            if (span.TotalHours < 1)
            {
                return Ago((int)span.TotalMinutes, "minute");
            }
            if (span.TotalDays < 1)
            {
                return Ago((int)span.TotalHours, "hour");
            }
            if (span.TotalDays < 30)
            {
                return Ago((int)span.TotalDays, "day");
            }
            if (span.TotalDays < 365)
            {
                return Ago((int)(span.TotalDays / 30), "month");
            }
            return Ago((int)(span.TotalDays / 365), "year");
        }

        /// <summary>
        /// The expiry as the user's local date and time, e.g. "expires 5 Mar 2024 17:00".
        /// </summary>
        public static string ExpiryDateDisplay(this DateTime expiryDate, string timeZoneId)
        {
            return "expires " + expiryDate.AsLocalTime(timeZoneId).ToString("d MMM yyyy HH:mm", CultureInfo.InvariantCulture);
        }

        private static string Ago(int count, string unit)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}{2} ago", count, unit, count == 1 ? "" : "s");
        }

        /// <summary>
        /// The Elapsed text for a UTC time, e.g. "3 days ago".
        /// </summary>
        public static string ElapsedTime(this DateTime utcDateTime)
        {
            return utcDateTime.Elapsed(false);
        }

        /// <summary>
        /// The last calendar day of a span of days starting on the date (weekends count), e.g. 5
        /// days from Monday end on Friday; a span of 0 or less ends on the start date.
        /// </summary>
        public static DateTime CalculateCalenderEndDate(this DateTime startDate, int days)
        {
            return days <= 1 ? startDate : startDate.AddDays(days - 1);
        }

        /// <summary>
        /// Whether the date lies from from to to, both included.
        /// </summary>
        public static bool IsBetween(this DateTime dateTime, DateTime from, DateTime to)
        {
            return dateTime >= from && dateTime <= to;
        }

        /// <summary>
        /// The seven dates from the date's day on.
        /// </summary>
        public static IEnumerable<DateTime> DatesInWeek(this DateTime startDate)
        {
            return Enumerable.Range(0, 7).Select(i => startDate.Date.AddDays(i));
        }

        public static string ToISODate(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
