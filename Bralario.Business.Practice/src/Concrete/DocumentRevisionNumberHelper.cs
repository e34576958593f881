/*
 * Classifies revision labels such as "12", "C", "3B" or "REV09" and computes the label that
 * follows a given one. DetectRevisionNumberType tries four anchored patterns in a fixed order, and
 * every other method relies on that order. Each GetMax method takes a map of version id to label
 * and skips the excluded id and blank labels. It reduces the matching labels to integers and
 * returns 0 when nothing matches. Letter runs become numbers in bijective base 26 (A=1, Z=26,
 * AA=27) through GetNumberFromString, and GetStringFromNumber converts them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentRevisionNumberHelper
    {
        /// <summary>
        /// The '*' quantifiers let an empty string match onlyDigits and onlyChars.
        /// charsAfterNumbers and numbersAfterChar also accept spaces in their first group.
        /// </summary>
        private static readonly Regex onlyDigits = new Regex(@"^[0-9]*$");
        private static readonly Regex onlyChars = new Regex(@"^[A-Za-z]*$");
        private static readonly Regex charsAfterNumbers = new Regex(@"^([0-9 ]*)([a-zA-Z]*)$");
        private static readonly Regex numbersAfterChar = new Regex(@"^([a-zA-Z ]*)([0-9]*)$");

        /// <summary>
        /// stringExtractor matches only upper-case letters, spaces and '*'. numberExtractor finds
        /// the first run of digits or '*'.
        /// </summary>
        private static readonly Regex stringExtractor = new Regex(@"[A-Z *]+");
        private static readonly Regex numberExtractor = new Regex(@"[0-9*]+");

        /// <summary>
        /// Order matters: "12" is caught by onlyDigits before charsAfterNumbers, which would also
        /// match it. "3B" gives CharactersAfterDigits, "A3" gives DigitsAfterCharacters and "A3B"
        /// gives NotSupported.
        /// </summary>
        public static RevisionNumberType DetectRevisionNumberType(string revisionNumber)
        {
            if (onlyDigits.IsMatch(revisionNumber))
            {
                return RevisionNumberType.DigitsOnly;
            }
            else if (onlyChars.IsMatch(revisionNumber))
            {
                return RevisionNumberType.CharactersOnly;
            }
            else if (charsAfterNumbers.IsMatch(revisionNumber))
            {
                return RevisionNumberType.CharactersAfterDigits;
            }
            else if (numbersAfterChar.IsMatch(revisionNumber))
            {
                return RevisionNumberType.DigitsAfterCharacters;
            }
            else
            {
                return RevisionNumberType.NotSupported;
            }
        }

        /// <summary>
        /// Example: {1:"2", 2:"10", 3:"A"} with excludeVersionId 1 yields 10, because "A" is not
        /// DigitsOnly. A label with more digits than a long can hold makes long.Parse throw.
        /// </summary>
        public static long GetMaxRevisionNumberForDigit(long excludeVersionId, Dictionary<long, string> documentVersionIdAndRevision)
        {
            // returns 0 when no revision matches, otherwise the highest number in the collection
            return documentVersionIdAndRevision
                            .Where(eachVersion => eachVersion.Key != excludeVersionId && !string.IsNullOrWhiteSpace(eachVersion.Value) && DetectRevisionNumberType(eachVersion.Value) == RevisionNumberType.DigitsOnly)
                            .Select(eachVersion => long.Parse(eachVersion.Value))
                            .DefaultIfEmpty()
                            .Max();
        }

        /// <summary>
        /// Labels rank by base-26 value, so "AA" (27) outranks "Z" (26).
        /// </summary>
        public static int GetMaxRevisionNumberForCharsOnly(long excludeVersionId, Dictionary<long, string> documentVersionIdAndRevision)
        {
            // returns 0 when no revision matches, otherwise the highest number in the collection
            return documentVersionIdAndRevision
                            .Where(eachVersion => eachVersion.Key != excludeVersionId && !string.IsNullOrWhiteSpace(eachVersion.Value) && DetectRevisionNumberType(eachVersion.Value) == RevisionNumberType.CharactersOnly)
                            .Select(eachVersion => GetNumberFromString(eachVersion.Value))
                            .DefaultIfEmpty()
                            .Max();
        }

        /// <summary>
        /// Only labels whose digit part equals that of revisionNumber are considered. Their letter
        /// part is ranked by its base-26 value, e.g. "3B" counts as 2.
        /// </summary>
        public static int GetMaxRevisionNumberForCharsAfterNumber(long excludeVersionId, Dictionary<long, string> documentVersionIdAndRevision, string revisionNumber)
        {
            // returns 0 when no revision matches, otherwise the highest number in the collection
            string numericPart = numberExtractor.Match(revisionNumber).Value;
            // Digit parts are compared as strings, so "03B" and "3B" fall into different groups.
            // Example: revisionNumber "3C" with labels "3A", "3B" and "4D" yields 2.
            return documentVersionIdAndRevision
                            .Where(eachVersion => eachVersion.Key != excludeVersionId && !string.IsNullOrWhiteSpace(eachVersion.Value) && numberExtractor.Match(eachVersion.Value).Value == numericPart && DetectRevisionNumberType(eachVersion.Value) == RevisionNumberType.CharactersAfterDigits)
                            .Select(eachVersion => GetNumberFromString(charsAfterNumbers.Match(eachVersion.Value).Groups[2].Value))
                            .DefaultIfEmpty()
                            .Max();
        }

        public static int GetMaxRevisionNumberForNumberAfterChars(long excludeVersionId, Dictionary<long, string> documentVersionIdAndRevision, string revisionNumber)
        {
            // returns 0 when no revision matches, otherwise the highest number in the collection
            var matchedString = stringExtractor.Match(revisionNumber);
            string stringPart = string.Empty;
            if (matchedString != null)
            {
                stringPart = matchedString.Value;
            }
            // revisionNumber must contain a digit run that fits an int; otherwise int.Parse throws
            // FormatException or OverflowException.
            var matchedNumber = numberExtractor.Match(revisionNumber);
            if (matchedNumber != null)
            {
                int number = int.Parse(matchedNumber.Value);
            }


            // Filtering is by substring, and an empty stringPart keeps every label. Example: "P05"
            // with labels "P03", "P12" and "Q07" yields 12. A label without digits contributes 0.
            return documentVersionIdAndRevision
                       .Where(eachVersion => eachVersion.Key != excludeVersionId
                                             && !string.IsNullOrWhiteSpace(eachVersion.Value)
                                             && eachVersion.Value.Contains(stringPart))
                       .Select(eachVersion => GetNumericPart(eachVersion.Value))
                       .DefaultIfEmpty()
                       .Max();
        }

        public static string GetNextRevisionNumber(string lastRevision, int versionOfThisDocument)
        {
            // A blank previous label falls back to the document's version number as text.
            if (string.IsNullOrWhiteSpace(lastRevision))
            {
                return versionOfThisDocument.ToString(CultureInfo.InvariantCulture);
            }

            RevisionNumberType revisionNumberType = DetectRevisionNumberType(lastRevision);

            string nextRevisionNumber = string.Empty;
            switch (revisionNumberType)
            {
                case RevisionNumberType.CharactersOnly:
                    // Example: "Z" is 26, plus 1 is 27, which gives "AA". Lower-case "az" gives
                    // 53, which becomes "BA".
                    nextRevisionNumber = GetStringFromNumber(GetNumberFromString(lastRevision) + 1).Trim().ToUpperInvariant();
                    break;
                case RevisionNumberType.DigitsOnly:
                    int digitRevisionNumber = 0;
                    // A digit label too large for int fails TryParse, and the method then returns
                    // an empty string.
                    if (int.TryParse(lastRevision, out digitRevisionNumber))
                    {
                        nextRevisionNumber = (digitRevisionNumber + 1).ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case RevisionNumberType.DigitsAfterCharacters:
                    // Example: "REV09" has prefix "REV" and digits "09", and 10 is padded to two
                    // places to give "REV10". "A99" gives "A100" because PadLeft never shortens.
                    // Letters followed only by spaces match this case with no digits, and
                    // int.Parse then throws.
                    string startingChars = numbersAfterChar.Match(lastRevision).Groups[1].Value;
                    string latestDigitsAfterChars = numberExtractor.Match(lastRevision).Value.Trim();
                    int digitsAfterChars = int.Parse(latestDigitsAfterChars);
                    digitsAfterChars++;
                    string digitsAfterCharsWithLeadingZeros = digitsAfterChars.ToString(CultureInfo.InvariantCulture).PadLeft(latestDigitsAfterChars.Length, '0');
                    nextRevisionNumber = startingChars + digitsAfterCharsWithLeadingZeros;
                    break;
                case RevisionNumberType.CharactersAfterDigits:
                    // Example: "3B" becomes "3C", and "3Z" becomes "3AA". Lower case is accepted,
                    // so "3b" gives "3C". Replace changes every occurrence of the letter run in
                    // the label.
                    string charsAfterDigit = charsAfterNumbers.Match(lastRevision).Groups[2].Value.Trim();
                    string digits = numberExtractor.Match(lastRevision).Value;
                    var numberRepresentationOfString = GetNumberFromString(charsAfterDigit) + 1;
                    var nextLetter = GetStringFromNumber(numberRepresentationOfString);
                    nextRevisionNumber = lastRevision.Replace(charsAfterDigit, nextLetter);
                    break;
                case RevisionNumberType.NotSupported:
                default:
                    // Mixed labels such as "A3B" end here.
                    throw new System.NotSupportedException();
            }

            return nextRevisionNumber;
        }

        /// <summary>
        /// Only the first run counts, so "A12B34" yields 12. A run containing '*' makes int.Parse
        /// throw.
        /// </summary>
        public static int GetNumericPart(string revisionNumber)
        {
            var matchedNumber = numberExtractor.Match(revisionNumber);
            if (matchedNumber.Success)
            {
                return int.Parse(matchedNumber.Value);
            }
            return 0;
        }

        /// <summary>
        /// Lower-case letters are not extracted. For "ab12" no run matches, so the result is the
        /// match's empty Value.
        /// </summary>
        public static string GetStringPart(string revisionNumber)
        {
            var matchedString = stringExtractor.Match(revisionNumber);
            if (matchedString != null)
            {
                return matchedString.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Digits are read right to left. Example: "AB" is 2×1 + 1×26 = 28. An empty string gives
        /// 0. Characters outside A–Z still add values, with no error.
        /// </summary>
        public static int GetNumberFromString(string toConvert)
        {
            string toCheck = toConvert.Trim().ToUpperInvariant();
            int result = 0;
            int power = 1;
            for (int i = toCheck.Length - 1; i >= 0; i--)
            {
                result += ((toCheck[i] - 'A') + 1) * power;
                power *= 26;
            }

            return result;
        }

        /// <summary>
        /// Inverse of GetNumberFromString. For 28: rest is 27 % 26 = 1, giving 'B', and the
        /// dividend becomes 1; then rest 0 gives 'A', so the result is "AB". Zero or a negative
        /// value returns an empty string.
        /// </summary>
        public static string GetStringFromNumber(int toConvert)
        {
            int dividend = toConvert;
            string retVal = string.Empty;
            int rest = 0;
            while (dividend > 0)
            {
                rest = (dividend - 1) % 26;
                retVal = (((char)('A' + rest)).ToString()) + retVal;
                dividend = (dividend - rest) / 26;
            }

            return retVal;
        }

        public enum RevisionNumberType
        {
            CharactersOnly,
            DigitsOnly,
            DigitsAfterCharacters,
            CharactersAfterDigits,
            NotSupported
        }
    }
}
