/*
 * Reduces free text to a space-separated list of distinct lowercase words. Punctuation is turned
 * into spaces. The text is then split on spaces and periods. Words of two characters or fewer are
 * dropped, and so are words in a fixed comma-separated stop list. The kept words stay in the order
 * they first appear.
 */
using Bralario.Data.Office.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Data.Office
{
    public class KeywordsHelper : IKeywordsHelper
    {
        /// <summary>
        /// Compared against the lowercased form of each word. Entries of one or two characters can
        /// never match, because the length check already drops those words, and repeated entries
        /// have no effect.
        /// </summary>
        private const string IGNORE_KEYWORDS = "1,2,3,4,5,6,7,8,9,0,call,thank,thanks,ta,cheers,before,au,com,png,bmp,jpg,sir,madam,miss,mr,dr,from,please,take,look,at,are,or,and,it,a,the,yes,no,do,can,from,to,dear,can,will,as,i,me,you,them,their,there,hi,that,could,would,should,will,not,that,it's";

        /// <summary>
        /// If anything throws, cleanText is returned as it stood when the failure happened. A null
        /// input fails on the first Replace, so the method returns null.
        /// </summary>
        public string ExtractKeyWords(string originalText)
        {
            string cleanText = originalText;

            try
            {
                // Each listed character becomes a space so that it acts as a word break. The
                // period is not replaced here; the Split below treats it as a separator instead.
                cleanText = cleanText.Replace("\r", " ");
                cleanText = cleanText.Replace("\n", " ");
                cleanText = cleanText.Replace(",", " ");
                cleanText = cleanText.Replace("!", " ");
                cleanText = cleanText.Replace("!", " ");
                cleanText = cleanText.Replace("?", " ");
                cleanText = cleanText.Replace("~", " ");
                cleanText = cleanText.Replace("`", " ");
                cleanText = cleanText.Replace("@", " ");
                cleanText = cleanText.Replace("#", " ");
                cleanText = cleanText.Replace("$", " ");
                cleanText = cleanText.Replace("%", " ");
                cleanText = cleanText.Replace("^", " ");
                cleanText = cleanText.Replace("&", " ");
                cleanText = cleanText.Replace("(", " ");
                cleanText = cleanText.Replace("*", " ");
                cleanText = cleanText.Replace(")", " ");
                cleanText = cleanText.Replace("_", " ");
                cleanText = cleanText.Replace("-", " ");
                cleanText = cleanText.Replace("+", " ");
                cleanText = cleanText.Replace("=", " ");
                cleanText = cleanText.Replace("{", " ");
                cleanText = cleanText.Replace("}", " ");
                cleanText = cleanText.Replace("[", " ");
                cleanText = cleanText.Replace("]", " ");
                cleanText = cleanText.Replace("|", " ");
                cleanText = cleanText.Replace("\\", " ");
                cleanText = cleanText.Replace("/", " ");
                cleanText = cleanText.Replace(":", " ");
                cleanText = cleanText.Replace(";", " ");
                cleanText = cleanText.Replace("\"", " ");
                cleanText = cleanText.Replace("'", " ");
                cleanText = cleanText.Replace("<", " ");
                cleanText = cleanText.Replace(">", " ");

                // Empty entries are removed, so runs of spaces leave no blanks. Example: "Re:
                // Budget!!" becomes "Re  Budget  ", which splits into "Re" and "Budget".
                var split = cleanText.Split(new[] { " ", ".", "," }, StringSplitOptions.RemoveEmptyEntries);

                string[] ignoreKeywords = IGNORE_KEYWORDS.Split(',');
                var filtered = new List<string>();

                foreach (var word in split)
                {
                    // Continuing the example, "Re" is dropped for length and "Budget" is kept as
                    // "budget". Because filtered holds lowercase words, repeats are caught
                    // regardless of case. List.Contains scans the whole list, so the cost grows
                    // with the word count times the distinct-word count.
                    if (word.Length > 2 && !filtered.Contains(word.ToLower()) && !ignoreKeywords.Contains(word.ToLower()))
                    {
                        filtered.Add(word.ToLower());
                    }
                }

                // Joins the kept words with single spaces. If nothing survives the filters, the
                // result is an empty string.
                var sb = new StringBuilder();
                foreach (var word in filtered)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(word);
                }

                cleanText = sb.ToString();
            }
            catch
            { }

            return cleanText;
        }
    }
}
