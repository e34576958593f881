/*
 * Compares YearWeekNo values by their Year and Week pair alone, so dictionaries, sets and LINQ
 * distinct operations treat separate objects with equal pairs as the same key; the hash and
 * equality agree on that pair.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure
{
    public class YearWeekEqualityComparer : IEqualityComparer<YearWeekNo>
    {
        public Int32 GetHashCode(YearWeekNo yearWeekObject)
        {
            if (yearWeekObject == null)
            {
                return 0;
            }
            else
            {
                // Equal pairs format to identical text and therefore hash equally; null hashes to
                // 0.
                var combinedHashCode = String.Format("Year{0}Week{1}", yearWeekObject.Year, yearWeekObject.Week);
                
                return combinedHashCode.GetHashCode();
            }
        }

        public Boolean Equals(YearWeekNo item1, YearWeekNo item2)
        {
            // The same reference, including two nulls, is equal.
            if (Object.ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (Object.ReferenceEquals(item1, null) ||
                Object.ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Year == item2.Year &&
                item1.Week == item2.Week;
        }
    }
}
