/*
 * Describes one numbering scheme as a prefix, which may be wrapped in dashes, plus a number
 * format, and builds two text labels for it. Both labels resolve the prefix the same way. A
 * dash-wrapped prefix yields PrefixFormat when that has text, or else the prefix with its dashes
 * removed. Any other non-empty prefix is shown unchanged, and an empty result switches to a
 * number-only label. Two static methods convert to and from the Numbering entity.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v2
{
    public class NumberingJson
    {
        public long Id { get; set; }
        public string NumberingType { get; set; }
        public string Prefix { get; set; }
        public string PrefixFormat { get; set; }
        public string Format { get; set; }

        /// <summary>
        /// Short label without the leading tag: Prefix "-P-" with no PrefixFormat and Format "0000"
        /// gives "P|0000", and Prefix "AB" gives "AB|0000".
        /// </summary>
        public string DisplayShort
        {
            get
            {
                //Default prefix display value is if its on its own.
                string prefixDisplay = "";

                bool prefixAsIs = false;
                bool prefixHasDashes = false;

                //Just get the prefix is we have one.
                if (!string.IsNullOrEmpty(Prefix))
                {
                    // A lone "-" both starts and ends with a dash, so it takes this branch, strips
                    // to empty and gives the number-only label.
                    if (Prefix.StartsWith("-") && Prefix.EndsWith("-"))
                    {
                        prefixHasDashes = true;
                    }
                    else
                    {
                        // PrefixFormat is ignored for prefixes not wrapped in dashes, such as "-P"
                        // or "P-", which are shown unchanged.
                        prefixAsIs = true;
                    }
                }

                if (prefixAsIs)
                {
                    prefixDisplay = Prefix;
                }
                else if (prefixHasDashes)
                {
                    // Whitespace-only PrefixFormat counts as absent here, and a dash prefix such
                    // as "- -" still reduces to empty after Replace and Trim.
                    if (!string.IsNullOrWhiteSpace(PrefixFormat))
                    {
                        prefixDisplay = PrefixFormat;
                    }
                    else
                    {
                        //Strip out the dashes "-P-" would become "P" 
                        prefixDisplay = Prefix.Replace("-", "").Trim();
                    }
                }

                // Also reached when Prefix is null or empty; a null Format concatenates as empty
                // text.
                if (string.IsNullOrEmpty(prefixDisplay))
                {
                    return "[Number Only] : " + Format;
                }
                else
                {
                    return prefixDisplay + "|" + Format;
                }
            }
        }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Resolves the prefix exactly as DisplayShort does but tags the result, e.g.
        /// "[Prefix|Number] : P|0000" for Prefix "-P-" and Format "0000".
        /// </summary>
        public string Display
        {
            get
            {
                //Default prefix display value is if its on its own.
                string prefixDisplay = "";

                bool prefixAsIs = false;
                bool prefixHasDashes = false;

                //Just get the prefix is we have one.
                if (!string.IsNullOrEmpty(Prefix))
                {
                    if (Prefix.StartsWith("-") && Prefix.EndsWith("-"))
                    {
                        prefixHasDashes = true;
                    }
                    else
                    {
                        prefixAsIs = true;
                    }
                }

                if (prefixAsIs)
                {
                    prefixDisplay = Prefix;
                }
                else if (prefixHasDashes)
                {
                    if (!string.IsNullOrWhiteSpace(PrefixFormat))
                    {
                        prefixDisplay = PrefixFormat;
                    }
                    else
                    {
                        //Strip out the dashes "-P-" would become "P" 
                        prefixDisplay = Prefix.Replace("-", "").Trim();
                    }
                }

                if (string.IsNullOrEmpty(prefixDisplay))
                {
                    return "[Number Only] : " + Format;
                }
                else
                {
                    return "[Prefix|Number] : " + prefixDisplay + "|" + Format;
                }
            }
        }

        /// <summary>
        /// Builds a new Numbering from the six stored fields; the two computed labels are not
        /// carried over.
        /// </summary>
        public static Numbering CopyFromJson(NumberingJson numberingJson)
        {
            return new Numbering
            {
                Id = numberingJson.Id,
                NumberingType = numberingJson.NumberingType,
                Prefix = numberingJson.Prefix,
                PrefixFormat = numberingJson.PrefixFormat,
                Format = numberingJson.Format,
                IsDefault = numberingJson.IsDefault
            };
        }

        /// <summary>
        /// Delegates to the CopyToNew extension from Bralario.Infrastructure to create the JSON
        /// copy.
        /// </summary>
        public static NumberingJson CopyToJson(Numbering numbering)
        {
            return numbering.CopyToNew<NumberingJson>();
        }
    }
}
