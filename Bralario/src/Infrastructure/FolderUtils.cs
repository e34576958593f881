/*
 * Strips from a string every character that .NET reports as invalid in a file name or a path,
 * using one escaped regex character class built from both sets.
 */
using System;
using System.Runtime.Caching;
using System.Text.RegularExpressions;

namespace Bralario.Infrastructure
{
    public class FolderUtils
    {
        public static string RemoveInvalidChars(string input)
        {
            string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
            Regex r = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
            var output = r.Replace(input, "");

            return output;
        }
    }
}
