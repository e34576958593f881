using System;
using System.Globalization;
using System.Linq;

namespace Bralario.Infrastructure
{
	/// <summary>
	/// Extension helpers for decimal amounts: short labels, currency strings, currency words, used
	/// and remaining amounts and percentages, and tolerance comparisons.
	/// </summary>
	public static class DecimalExtensions
	{
		/// <summary>
		/// Bands are inclusive and checked in order. Negative values match no band and return an
		/// empty string. 1234 gives "1.2k", 12345 gives "12k" and 2500000 gives "2.5m".
		/// </summary>
		public static string ToShortFormat(this decimal value)
		{
			string retVal = "";

			if (value >= 0m && value < 1000)
			{
				retVal = value.ToString("0.##");
			}
			else if (value >= 1000 && value < 10000)
			{
				retVal = string.Format("{0}k", Math.Round((float)value / 1000f, 1));
			}
			else if (value >= 10000 && value < 1000000)
			{
				// This band rounds to whole thousands, so 999999 gives "1000k" rather than moving
				// to "m".
				retVal = string.Format("{0}k", Math.Round((float)(value / 1000), 0));
			}
			else if (value >= 1000000 && value < 100000000)
			{
				retVal = string.Format("{0}m", Math.Round((float)value / 1000000f, 1));
			}
			else if (value >= 100000000 && value < 1000000000)
			{
				retVal = string.Format("{0}m", Math.Round((float)value / 1000000f, 0));
			}
			else if (value >= 1000000000 && value < 100000000000)
			{
				retVal = string.Format("{0}b", Math.Round((float)value / 1000000000f, 1));
			}
			else if (value >= 100000000000 && value < 1000000000000)
			{
				retVal = string.Format("{0}b", Math.Round((float)value / 1000000000f, 0));
			}
			else if (value >= 1000000000000)
			{
				retVal = string.Format("{0}t", Math.Round((float)value / 1000000000000f, 1));
			}
			return retVal;
		}

		/// <summary>
		/// Same bands as ToShortFormat, but always shows one decimal via N1. So 12 gives "12.0" and
		/// 1234 gives "1.2k".
		/// </summary>
		public static string ToShortFormatOneDecimalPlaces(this decimal value)
		{
			string retVal = "";
			// The sign is dropped here. Only isNegative, which is passed to WrapWith with the
			// parentheses, carries it from now on.
			var isNegative = value < 0;
            if (isNegative)
                value = Math.Abs(value);

            if (value >= 0m && value < 1000)
            {
				retVal = value.ToString("N1").WrapWith("(", ")", isNegative);
            }
            else if (value >= 1000 && value < 10000)
            {
                retVal = Math.Round((float)value / 1000f, 1).ToString("N1").Suffix("k", true).WrapWith("(", ")", isNegative);
			}
            else if (value >= 10000 && value < 1000000)
            {
                retVal = Math.Round((float)(value / 1000), 0).ToString("N1").Suffix("k", true).WrapWith("(", ")", isNegative);
			}
            else if (value >= 1000000 && value < 100000000)
            {
                retVal = Math.Round((float)value / 1000000f, 1).ToString("N1").Suffix("m", true).WrapWith("(", ")", isNegative);
			}
            else if (value >= 100000000 && value < 1000000000)
            {
                retVal = Math.Round((float)value / 1000000f, 0).ToString("N1").Suffix("m", true).WrapWith("(", ")", isNegative);
            }
            else if (value >= 1000000000 && value < 100000000000)
            {
                retVal = Math.Round((float)value / 1000000000f, 1).ToString("N1").Suffix("b", true).WrapWith("(", ")", isNegative);
            }
            else if (value >= 100000000000 && value < 1000000000000)
            {
                retVal = Math.Round((float)value / 1000000000f, 0).ToString("N1").Suffix("b", true).WrapWith("(", ")", isNegative);
            }
            else if (value >= 1000000000000)
            {
                retVal = Math.Round((float)value / 1000000000000f, 1).ToString("N1").Suffix("t", true).WrapWith("(", ")", isNegative);
			}
            return retVal;
		}

		/// <summary>
		/// Uses the current culture's currency symbol. Negative values match no band and return an
		/// empty string.
		/// </summary>
		public static string ToShortCurrencyFormat(this decimal value)
		{
			string retVal = "";

			if (value >= 0m && value < 1000)
			{
				retVal = string.Format("{0:C0}", value);
			}
			else if (value >= 1000 && value < 10000)
			{
				// The Replace drops a trailing ".0" only where the culture's decimal separator is
				// a period. For example, 1000 formats as "$1.0k" and becomes "$1k" under en-AU.
				retVal = string.Format("{0:C1}k", Math.Round((float)value / 1000f, 1)).Replace(".0k", "k");
			}
			else if (value >= 10000 && value < 1000000)
			{
				retVal = string.Format("{0:C1}k", Math.Round((float)(value / 1000), 1)).Replace(".0k", "k");
			}
			else if (value >= 1000000 && value < 100000000)
			{
				retVal = string.Format("{0:C1}m", Math.Round((float)value / 1000000f, 1)).Replace(".0m", "m");
			}
			else if (value >= 100000000 && value < 1000000000)
			{
				retVal = string.Format("{0:C1}m", Math.Round((float)value / 1000000f, 0)).Replace(".0m", "m");
			}
			else if (value >= 1000000000 && value < 100000000000)
			{
				retVal = string.Format("{0:C1}b", Math.Round((float)value / 1000000000f, 1)).Replace(".0b", "b");
			}
			else if (value >= 100000000000 && value < 1000000000000)
			{
				retVal = string.Format("{0:C1}b", Math.Round((float)value / 1000000000f, 0)).Replace(".0b", "b");
			}
			else if (value >= 1000000000000)
			{
				retVal = string.Format("{0:C1}t", Math.Round((float)value / 1000000000000f, 1)).Replace(".0t", "t");
			}
			return retVal;
		}

		/// <summary>
		/// The method uses a reverse parsing technique, by chopping the largest scale of the decimal and processing its textual equivalent first,
		/// then returning for the smaller chops (chunks) and concatenating down until it reaches the final blank value.
		/// The cut off on the decimal is basically and statically done, considering the fact that .Net decimal has got always two digit behind decimal point.
		/// Scale also has fixed terms and lengthy and fun process happens here.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string SpellNumber(this decimal value, string currencyCode = "AUD", string currencySymbol = "$", bool isCurrency = true)
		{
			// Words are produced only for AUD, USD, NZD, GBP, CAD and EUR. Any other code gets the
			// symbol, an N2 number and the code.
			return CurrencyToWords(value, currencyCode, currencySymbol);
		}

		/// <summary>
		/// Converts decimal number to words upto hundreds like this example 325 "Three Hundred Twenty Five"
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string GetHundreds(this decimal value)
		{
			string retVal = "";
			try
			{
				if (value == 0)
					return "";

				// Left-pads with zeros and keeps the last three characters, so 25 becomes "025"
				// and 7 becomes "007".
				string amountWith3Digits = string.Format("{0}{1}", "000", value);
				amountWith3Digits = amountWith3Digits.Substring(amountWith3Digits.Length - 3, 3);

				if (amountWith3Digits.Substring(0, 1) != "0")
				{
					retVal = string.Format("{0}{1}", GetDigit(amountWith3Digits.Substring(0, 1).ToDecimal()), " Hundred ");
				}
				// A zero tens digit skips GetTens, so 305 reads as "Three Hundred Five".
				if (amountWith3Digits.Substring(1, 1) != "0")
				{
					retVal = string.Format("{0}{1}", retVal, GetTens(amountWith3Digits.Substring(1).ToDecimal()));
				}
				else
				{
					retVal = string.Format("{0}{1}", retVal, GetDigit(amountWith3Digits.Substring(2).ToDecimal()));
				}
			}
			catch (Exception)
			{
			}
			return retVal;
		}

		/// <summary>
		/// Converts decimal number to words upto tens place like this example 25 "Twenty Five"
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string GetTens(this decimal value)
		{
			string retVal = "";
			try
			{
				// A leading "1" means the teens, looked up by the whole string. Otherwise the tens
				// word is followed by the unit digit, e.g. 25 gives "Twenty Five" and 20 gives
				// "Twenty " with a trailing space.
				if (value.ToString().Substring(0, 1) == "1")
				{
					switch (value.ToString())
					{
						case "10":
							retVal = "Ten";
							break;
						case "11":
							retVal = "Eleven";
							break;
						case "12":
							retVal = "Twelve";
							break;
						case "13":
							retVal = "Thirteen";
							break;
						case "14":
							retVal = "Fourteen";
							break;
						case "15":
							retVal = "Fifteen";
							break;
						case "16":
							retVal = "Sixteen";
							break;
						case "17":
							retVal = "Seventeen";
							break;
						case "18":
							retVal = "Eighteen";
							break;
						case "19":
							retVal = "Nineteen";
							break;
					}
				}
				else
				{
					switch (value.ToString().Substring(0, 1))
					{
						case "2":
							retVal = "Twenty ";
							break;
						case "3":
							retVal = "Thirty ";
							break;
						case "4":
							retVal = "Forty ";
							break;
						case "5":
							retVal = "Fifty ";
							break;
						case "6":
							retVal = "Sixty ";
							break;
						case "7":
							retVal = "Seventy ";
							break;
						case "8":
							retVal = "Eighty ";
							break;
						case "9":
							retVal = "Ninety ";
							break;
						default:
							break;
					}
					retVal = string.Format("{0}{1}", retVal, GetDigit(value));
				}
			}
			catch (Exception)
			{
			}
			return retVal;
		}

		/// <summary>
		/// Converts decimal number to words upto unit place like this example 5 "Five"
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string GetDigit(this decimal value)
		{
			string retVal = "";
			try
			{
				// Only the last character is read, so 0 and any unmatched character give an empty
				// string.
				switch (value.ToString().Substring(value.ToString().Length - 1, 1))
				{
					case "1":
						retVal = "One";
						break;
					case "2":
						retVal = "Two";
						break;
					case "3":
						retVal = "Three";
						break;
					case "4":
						retVal = "Four";
						break;
					case "5":
						retVal = "Five";
						break;
					case "6":
						retVal = "Six";
						break;
					case "7":
						retVal = "Seven";
						break;
					case "8":
						retVal = "Eight";
						break;
					case "9":
						retVal = "Nine";
						break;
					default:
						break;
				}
			}
			catch (Exception)
			{
			}
			return retVal;
		}

		/// <summary>
		/// Calculate Used of Valule Onto UsedOf eg 5 Used Of 10 = 5, 12 Used Of 10 = 10 when capped.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="usedOf"></param>
		/// <param name="capped"></param>
		/// <returns></returns>
		public static decimal CalculateUsed(this decimal value, decimal usedOf, bool capped = false)
		{
			// 5 of 10 gives 5. 12 of 10 gives 12, or 10 when capped. A non-positive value or total
			// gives 0.
			if (value <= 0)
				return 0;
			else if (usedOf <= 0)
				return 0;
			else if (value > usedOf)
				return capped ? usedOf : value;
			else
				return value;
		}

		/// <summary>
		/// Calculate Remaining eg e.g. Used 3 Used Of 10, Remaining = 7.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="usedOf"></param>
		/// <returns></returns>
		public static decimal CalculateRemaining(this decimal value, decimal usedOf)
		{
			// A non-positive value means nothing is used, so the whole usedOf remains. Overuse
			// gives 0 rather than a negative amount.
			if (usedOf <= 0)
				return 0;
			else if (value <= 0)
				return usedOf;
			else if (value > usedOf)
				return 0;
			else
				return usedOf - value;
		}

		/// <summary>
		/// Calculate as a percentage 0-100  5 Percent of 10 = 50%, 12 Used Of 10 = 100%.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="percentOf"></param>
		/// <param name="decimalplaces"></param>
		/// <returns></returns>
		public static decimal CalculatePercentUsedTo100(this decimal value, decimal percentOf, int decimalplaces = 2)
		{
			// Decimal Math.Round rounds midpoints to even, so 1 of 8 with 0 places gives 12 rather
			// than 13. 3 of 8 gives 37.5.
			if (value <= 0)
				return 0;
			else if (percentOf <= 0)
				return 0;
			else if (value > percentOf)
				return 100;
			else
				return Math.Round(((value / percentOf) * 100), decimalplaces);
		}

		/// <summary>
		/// Calculate as a remaining percentage eg Used 3 Percent Of 10, Remaining = 70%.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="percentOf"></param>
		/// <param name="decimalplaces"></param>
		/// <returns></returns>
		public static decimal CalculatePercentRemainingTo100(this decimal value, decimal percentOf, int decimalplaces = 2)
		{
			// 3 of 10 gives 70. A non-positive value gives 100, and overuse gives 0.
			if (percentOf <= 0)
				return 0;
			else if (value <= 0)
				return 100;
			else if (value > percentOf)
				return 0;
			else
				return Math.Round((((percentOf - value) / percentOf) * 100), decimalplaces);
		}

		/// <summary>
		/// Both ends are inclusive.
		/// </summary>
		public static bool IsBetween(this decimal number, int min, int max)
		{
			return number >= min && number <= max;
		}

		public static string FormatCurrencyUsingCode(this decimal amount, string currencyCode, bool includeCodeAsSuffix)
		{
			var result = amount.ToString("C");
			CultureInfo culture = null;

			if (!string.IsNullOrWhiteSpace(currencyCode))
			{
				// Takes the first specific culture whose region uses the code. For a code shared
				// by many regions, such as EUR, the format follows whichever culture is enumerated
				// first.
				culture = (from c in CultureInfo.GetCultures(CultureTypes.SpecificCultures)
						   let r = new RegionInfo(c.Name)
						   where r != null && r.ISOCurrencySymbol.ToUpper() == currencyCode.ToUpper()
						   select c).FirstOrDefault();
			}

			// An unknown or empty code falls back to the current culture's currency format.
			if (culture == null)
			{
				result = amount.ToString("C");
			}
			else
			{
				result = string.Format(culture, "{0:C}", amount);
			}

			if (includeCodeAsSuffix)
			{
				result += " " + currencyCode;
			}

			return result;
		}

		private static string fmt_negative = "negative {0}";
		#region Words needing translation
		/// <summary>
		/// CurrencyToWords picks its own words on every call and builds its own format from
		/// them, so these start values never reach the output.
		/// </summary>
		private static string fmt_dollars = "";
		private static string fmt_cents = "";
		#endregion Words needing translation
		private static string fmt_dollars_and_cents = "{0} " + fmt_dollars + " and {1} " + fmt_cents;
		private static string fmt_tens_ones = "{0} {1}";
		private static string fmt_large_small = "{0} {1}";
		private static string fmt_amount_scale = "{0} {1}";

		/// <summary>
		/// Indexed directly by the number for 0–19, so it must keep exactly twenty entries in
		/// order.
		/// </summary>
		private static string[] ones = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
		private static string[] tens = { "Zero", "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
		/// <summary>
		/// Index 0 is the hundreds scale. Index t is the name for 1000^t.
		/// </summary>
		private static string[] thous = { "Hundred", "Thousand", "Million", "Billion", "Trillion", "Quadrillion" };
		/*
		 * Function ToWords
		 *
		 * Converts a number to a textual phrase.
		 *
		 * Positive integer numbers only.
		 */
		/// <summary>
		/// Converts a value to words
		/// e.g. 801202 (Eight Hundred One Thousand Two Hundred Two)
		/// </summary>
		/// <param name="number"></param>
		/// <param name="appendScale"></param>
		/// <returns></returns>
		private static string ToWords(int number, string appendScale = "")
		{
			string numberWord = "";
			if (number < 100)
			{
				if (number < 20)
					numberWord = ones[number];
				else
				{
					numberWord = tens[number / 10];
					if ((number % 10) > 0)
						numberWord = String.Format(fmt_tens_ones, numberWord, ones[number % 10]);
				}
			}
			else
			{
				int bas = 0;
				string scaleName = "";
				if (number < 1000)
				{
					bas = 100;
					scaleName = thous[0];
				}
				else
				{
					int t = (int)Math.Log(number, 1000);
					bas = (int)Math.Pow(1000, t);
					scaleName = thous[t];
				}
				int low = number % bas;
				var lowWord = ToWords(low);
				int high = number / bas;
				var highWord = ToWords(high, scaleName);
				if (low > 0 && high > 0)
				{
					numberWord = string.Format(fmt_large_small, highWord, lowWord).Trim();
				}
				else if (low > 0)
				{
					numberWord = lowWord.Trim();
				}
				else if (high > 0)
				{
					numberWord = highWord.Trim();
				}
			}
			// An empty appendScale leaves a trailing space, which Trim removes.
			return String.Format(fmt_amount_scale, numberWord, appendScale).Trim();
		}

		/// <summary>
		/// Converts a currency value to currency words
		/// e.g. 801234.45 (Eight Hundred One Thousand Two Hundred Thirty Four Dollars and Forty Five Cents)
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		private static string CurrencyToWords(decimal number, string currencyCode = "AUD", string currencySymbol = "$")
		{
			if (number < 0)
				return String.Format(fmt_negative, CurrencyToWords(Math.Abs(number), currencyCode, currencySymbol));
			else if (currencyCode != "AUD" && currencyCode != "USD" && currencyCode != "NZD" && currencyCode != "GBP" && currencyCode != "CAD" && currencyCode != "EUR")
			{
				return $"{currencySymbol}{number.ToString("N2")} {currencyCode}";
			}

			// The explicit decimal-to-int conversion truncates, and it throws OverflowException
			// above int.MaxValue.
			var integer = (int)number;
			// Cents are truncated, not rounded, so 12.345 gives 34.
			var fraction = (int)((number - integer) * 100);
			string scale = "s";
			string fmt_dollars = "", fmt_cents = "";
			#region Words translatable
			switch (currencyCode)
			{
				case "GBP":
					// Only exactly 1 is singular. Zero reads as "Zero Pounds".
					if (integer > 1 || integer == 0)
					{
						fmt_dollars = "Pounds";
					}
					else
					{
						fmt_dollars = "Pound";
					}
					// GBP always uses "Pence", even for one.
					fmt_cents = "Pence";
					break;
				case "EUR":
					if (integer > 1 || integer == 0)
					{
						fmt_dollars = "Euros";
					}
					else
					{
						fmt_dollars = "Euro";
					}
					if (fraction != 1)
					{
						fmt_cents = "Cents";
					}
					else
					{
						fmt_cents = "Cent";
					}
					break;
				default:
					if (integer > 1 || integer == 0)
					{
						fmt_dollars = "Dollars";
					}
					else
					{
						fmt_dollars = "Dollar";
					}
					if (fraction != 1)
					{
						fmt_cents = "Cents";
					}
					else
					{
						fmt_cents = "Cent";
					}
					break;
			}
			#endregion Words translatable
			// Built after the switch from the word values chosen above.
			var fmt_dollars_and_cents = "{0} " + fmt_dollars + " and {1} " + fmt_cents;

			return String.Format(fmt_dollars_and_cents, ToWords(integer), ToWords(fraction));
		}

		/// <summary>
		/// Checks if lhs - rhs > 0 within tolerance
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="tolerance"></param>
		/// <returns></returns>
		public static bool GreaterThanTolerance(this decimal lhs, decimal rhs, decimal tolerance)
		{
			decimal abs = lhs - rhs;
			// The difference must be strictly above the tolerance, and above zero whatever the
			// tolerance. So 1.05 against 1.00 with tolerance 0.05 gives false.
			return abs > 0 && abs > tolerance;
		}

		/// <summary>
		/// Returns if lhs == rhs withing tolerance
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="tolerance"></param>
		/// <returns></returns>
		public static bool EqualsTolerance(this decimal lhs, decimal rhs, decimal tolerance)
		{
			decimal abs = Math.Abs(lhs - rhs);
			// Strictly less than, so a zero tolerance never reports equality, even for identical
			// values.
			return abs < tolerance;
		}
	}
}
