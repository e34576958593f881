using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// Checks on the options of a list-type custom field before it is saved.
    /// </summary>
    public static class CustomFieldOptionExtensions
    {
        /// <summary>
        /// True when any option has no name (blank counts as none).
        /// </summary>
        public static bool AreNamesEmpty(this ICollection<CustomFieldOption> options)
        {
            return options.Any(o => string.IsNullOrWhiteSpace(o.Name));
        }

        /// <summary>
        /// True when no two options share a name, ignoring case and surrounding spaces.
        /// </summary>
        public static bool AreNamesUnique(this ICollection<CustomFieldOption> options)
        {
            var names = options.Select(o => (o.Name ?? "").Trim()).ToList();
            return names.Distinct(StringComparer.OrdinalIgnoreCase).Count() == names.Count;
        }
    }
}
