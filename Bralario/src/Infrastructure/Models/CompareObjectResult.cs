/*
 * Holds the outcome of a CompareNetObjects comparison: an equality flag, the differences as text,
 * and the Difference list.
 */
using KellermanSoftware.CompareNetObjects;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models
{
    public class CompareObjectResult
    {
        public bool AreEqual { get; set; }

        public string DifferencesString { get; set; }

        public List<Difference> Differences { get; set; }
    }
}
