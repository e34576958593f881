using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Formatting, parsing and tidying helpers for strings. The parsers give 0 for text that is
    /// not a number.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// string.Format on a resource text whose placeholders are {0}, {1}, …
        /// </summary>
        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string TrimAndLower(this string value)
        {
            return value?.Trim().ToLower();
        }

        public static string TrimAndUpper(this string value)
        {
            return value?.Trim().ToUpper();
        }

        /// <summary>
        /// Trims, then cuts to at most maxLength characters; null stays null.
        /// </summary>
        public static string TruncateAndTrim(this string value, int maxLength)
        {
            if (value == null)
            {
                return null;
            }
            var trimmed = value.Trim();
            return trimmed.Length > maxLength ? trimmed.Substring(0, maxLength).Trim() : trimmed;
        }

        public static string ToNullIfEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        public static bool IsValidEmail(this string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            try
            {
                var address = new MailAddress(email.Trim());
                return address.Address == email.Trim() && address.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static int ToInt(this string value)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static int ToInt(this bool value)
        {
            return value ? 1 : 0;
        }

        public static int ToInt(this Enum value)
        {
            return Convert.ToInt32(value);
        }

        public static long ToLong(this string value)
        {
            long result;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static decimal ToDecimal(this string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Adds the suffix when apply is true, e.g. "1.5".Suffix("k", true) gives "1.5k".
        /// </summary>
        public static string Suffix(this string value, string suffix, bool apply)
        {
            return apply ? value + suffix : value;
        }

        /// <summary>
        /// Puts the prefix in front when apply is true, e.g. "001".Prefix("-", true) gives "-001".
        /// </summary>
        public static string Prefix(this string value, string prefix, bool apply)
        {
            return apply ? prefix + value : value;
        }

        /// <summary>
        /// Puts start and end around the text when apply is true, e.g. "5".WrapWith("(", ")", true)
        /// gives "(5)".
        /// </summary>
        public static string WrapWith(this string value, string start, string end, bool apply)
        {
            return apply ? start + value + end : value;
        }

        /// <summary>
        /// Blob container names need at least 3 characters: shorter names are padded with "0".
        /// </summary>
        public static string PadContainerName(this string containerName)
        {
            return containerName == null ? null : containerName.PadRight(3, '0');
        }

        /// <summary>
        /// The SHA-256 hash of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string CreateHash(this string value)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Lower case, with each run of characters other than letters and digits turned into one
        /// "-", e.g. "Set up your Office!" gives "set-up-your-office".
        /// </summary>
        public static string GenerateSlug(this string value)
        {
            if (value == null)
            {
                return null;
            }
            return Regex.Replace(value.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }

        /// <summary>
        /// Keeps letters, digits and spaces.
        /// </summary>
        public static string AlphaNumeric(this string value)
        {
            if (value == null)
            {
                return null;
            }
            return new string(value.Where(c => char.IsLetterOrDigit(c) || c == ' ').ToArray());
        }

        /// <summary>
        /// The numbers of a comma-separated list, skipping entries that are not numbers.
        /// </summary>
        public static List<long> ConvertToListOfLong(this string csv)
        {
            var result = new List<long>();
            if (string.IsNullOrWhiteSpace(csv))
            {
                return result;
            }
            foreach (var part in csv.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    result.Add(value);
                }
            }
            return result;
        }

        /// <summary>
        /// Appends the item after a comma, or gives the item alone when the list is empty.
        /// </summary>
        public static string AddToCSVList(this string csv, string item)
        {
            if (string.IsNullOrEmpty(csv))
            {
                return item;
            }
            if (string.IsNullOrEmpty(item))
            {
                return csv;
            }
            return csv + "," + item;
        }

        /// <summary>
        /// The upper-case first letters of the first two words, e.g. "Acme Design Studio" gives
        /// "AD".
        /// </summary>
        public static string ToInitials(this string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            var words = name.Split(new[] { ' ', '\t', '-' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Take(2).Select(w => char.ToUpper(w[0]))) ;
        }

        /// <summary>
        /// The extension without its dot, or defaultExtension when the name has none.
        /// </summary>
        public static string GetExtensionOfFileName(this string fileName, string defaultExtension)
        {
            var extension = string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetExtension(fileName);
            return string.IsNullOrEmpty(extension) ? defaultExtension : extension.TrimStart('.');
        }

        public static string GetNameOfFileName(this string fileName)
        {
            return string.IsNullOrEmpty(fileName) ? fileName : Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>
        /// True when the text holds something that could end or comment out a SQL statement: a
        /// quote, a semicolon, a comment marker or an extended procedure name.
        /// </summary>
        public static bool CheckForSQLInjection(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            var lower = value.ToLowerInvariant();
            return lower.Contains("'") || lower.Contains(";") || lower.Contains("--") || lower.Contains("/*") || lower.Contains("*/") || lower.Contains("xp_");
        }

        /// <summary>
        /// A date kept as text in invariant round-trip form; StringToDate reads it back.
        /// </summary>
        public static string DateToString(this DateTime dateTime)
        {
            return dateTime.ToString("o", CultureInfo.InvariantCulture);
        }

        public static DateTime StringToDate(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Replaces each "[currentdate[format]]" (with the given start and end markers) by the date
        /// in that format, e.g. "Invoice [currentdate[yyyy-MM]]" gives "Invoice 2024-05".
        /// </summary>
        public static string ReplaceDatePlaceHolders(this string value, string start, string end, DateTime date)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var pattern = Regex.Escape(start) + "(.*?)" + Regex.Escape(end);
            return Regex.Replace(value, pattern, m => date.ToString(m.Groups[1].Value));
        }

        /// <summary>
        /// The colour as "#rrggbb": a leading "#" is added when missing, and an empty colour gives
        /// white.
        /// </summary>
        public static string HexColor(this string color)
        {
            if (string.IsNullOrWhiteSpace(color))
            {
                return "#ffffff";
            }
            return color.StartsWith("#") ? color : "#" + color;
        }

        /// <summary>
        /// Black or white, whichever reads better on the colour.
        /// </summary>
        public static string HexColorContrast(this string color)
        {
            var hex = color.HexColor().TrimStart('#');
            int rgb;
            if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
            {
                return "#000000";
            }
            var brightness = (((rgb >> 16) & 0xff) * 299 + ((rgb >> 8) & 0xff) * 587 + (rgb & 0xff) * 114) / 1000;
            return brightness >= 128 ? "#000000" : "#ffffff";
        }

        /// <summary>
        /// The text without the characters XML 1.0 does not allow (control characters other than
        /// tab, line feed and carriage return).
        /// </summary>
        public static string ToXMLSafeString(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return new string(value.Where(XmlConvert.IsXmlChar).ToArray());
        }

        /// <summary>
        /// The width of the text in the font, in spreadsheet column units (the width of one
        /// character of the default 11 point font, 7 pixels at 96 dpi).
        /// </summary>
        public static double GetWidth(this string text, string fontName, int fontSize, bool bold)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(fontName, fontSize, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point))
            {
                graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                var pixels = graphics.MeasureString(text, font).Width * 96f / graphics.DpiX;
                return pixels / 7.0;
            }
        }

        /// <summary>
        /// The localised text whose resource key is the value, or the value itself when there is
        /// none.
        /// </summary>
        public static string ToLocalisedString(this string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            return L10n.Strings.ResourceManager.GetString(key, L10n.Strings.Culture) ?? key;
        }
    }
}
