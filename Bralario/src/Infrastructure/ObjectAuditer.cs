/*
 * Builds a readable change log across calls: Audit compares listed properties of two objects and
 * records each one whose text differs, while Add and AddText append entries directly. All three
 * share one StringBuilder and one change count, and that count decides whether Audit writes the
 * title and whether an entry gets a dash prefix. Neither audited object is modified. ToString
 * returns the collected log, adding a count header when more than one change was recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Infrastructure
{
    public class ObjectAuditer
    {

        /// <summary>
        /// Holds every entry for the life of the instance; no member of this class ever clears it.
        /// </summary>
        StringBuilder auditLog;
        int count;

        public ObjectAuditer()
        {
            auditLog = new StringBuilder();
            count = 0;
            IncludeChangeCount = true;
        }

        public bool IncludeChangeCount { get; set; }

        /// <summary>
        /// Only names in properties are compared, and each source property is matched to the
        /// same-named destination property whose type accepts it. Messages report a change from the
        /// destination's value to the source's value.
        /// </summary>
        public void Audit(object value, object destination, List<string> properties, string title = "")
        {
            PropertyInfo[] destinationProperties = destination.GetType().GetProperties();

            foreach (PropertyInfo sourcePropertyInfo in value.GetType().GetProperties())
            {
                if (properties.Contains(sourcePropertyInfo.Name))
                {
                    foreach (PropertyInfo destinationPropertyInfo in destinationProperties)
                    {
                        if (destinationPropertyInfo.Name == sourcePropertyInfo.Name)
                        {
                            if (destinationPropertyInfo.PropertyType.IsAssignableFrom(sourcePropertyInfo.PropertyType))
                            {
                                var curr = destinationPropertyInfo.GetValue(destination, null);
                                var other = sourcePropertyInfo.GetValue(value, null);
                                string currText = "";
                                string otherText = "";

                                // Only the exact decimal type is formatted to four places, so 1.5
                                // and 1.50 both become 1.5000 and compare equal; a nullable
                                // decimal takes the ToString path.
                                if(destinationPropertyInfo.PropertyType.FullName=="System.Decimal")
                                {
                                    // otherText holds the destination's text and currText the
                                    // source's; the message choice below depends on that split.
                                    otherText = curr == null ? "" : ((decimal)curr).ToString("0.0000");
                                    currText = other == null ? "" : ((decimal)other).ToString("0.0000");
                                }
                                else
                                {
                                    otherText = curr == null ? "" : curr.ToString();
                                    currText = other == null ? "" : other.ToString();
                                }

                                // A trailing " 12:00:00 AM" is removed from either side, so values
                                // at midnight compare and print as plain dates.
                                if (otherText.EndsWith(" 12:00:00 AM")) otherText = otherText.Replace(" 12:00:00 AM", "");
                                if (currText.EndsWith(" 12:00:00 AM")) currText = currText.Replace(" 12:00:00 AM", "");

                                if (otherText != currText)
                                {
                                    // if new audit then insert header
                                    if (count == 0 && title!="")
                                    {
                                        // The title goes only before the very first entry of the
                                        // instance, so a later Audit call, or one after Add,
                                        // writes no title.
                                        auditLog.Append(title).Append(": ");
                                    }

                                    string friendlyName = destinationPropertyInfo.Name;

                                    var displayValue = destinationPropertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).SingleOrDefault();

                                    if (displayValue != null)
                                    {
                                        friendlyName = ((DisplayAttribute)displayValue).GetName();
                                    }

                                    // Every entry after the first starts with a dash, including
                                    // the first entry of a later Audit call.
                                    if (count > 0)
                                    {
                                        auditLog.Append("- ");
                                    }

                                    count++;

                                    // An empty destination text gives the changed-to message, an
                                    // empty source text the removed message, and otherwise the
                                    // from-to message with both texts.
                                    if(string.IsNullOrEmpty(otherText))
                                    {
                                        auditLog.AppendLine(StringExtensions.FormatString(L10n.Strings.XYZChangedToABC, friendlyName, currText));
                                    }
                                    else if (string.IsNullOrEmpty(currText))
                                    {
                                        auditLog.AppendLine(StringExtensions.FormatString(L10n.Strings.XYZWasRemoved, friendlyName));
                                    }
                                    else
                                    {
                                        auditLog.AppendLine(StringExtensions.FormatString(L10n.Strings.XYZChangeFromABCToDEF, friendlyName, otherText, currText));
                                    }
                                }

                                // Only the first assignable same-named destination property is
                                // used; a same-named property of an unassignable type is passed
                                // over.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records one from-to entry using the property's DisplayAttribute name when present; an
        /// unknown property name records nothing, and unlike Audit no title or dash is written.
        /// </summary>
        public void Add(object value, string property, string from, string to)
        {
            var prop = value.GetType().GetProperty(property);

            if (prop == null) return;

            string name = prop.Name;       // use the property

            var displayValue = prop.GetCustomAttributes(typeof(DisplayAttribute), true).SingleOrDefault();

            if (displayValue != null)
            {
                name = ((DisplayAttribute)displayValue).GetName();
            }

            count++;
            auditLog.AppendLine(StringExtensions.FormatString(L10n.Strings.XYZChangeFromABCToDEF, name, from, to));
        }

        public void AddText(string text)
        {
            count++;
            auditLog.AppendLine(text);
        }

        public override string ToString()
        {
            if (count == 0) return "";

            StringBuilder sb = new StringBuilder();

            // The count header appears only for two or more entries; with IncludeChangeCount off,
            // the log alone is returned.
            if(count>1 && IncludeChangeCount) sb.AppendLine(StringExtensions.FormatString(L10n.Strings.UpdatesXYZFields, count) + " - ");

            sb.AppendLine(auditLog.ToString());

            return sb.ToString();
        }

    }

}
