/*
 * Holds a series as two lists: period labels and decimal values.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ContactHistoricalResult
    {
        public List<string> Periods { get; set; }
        public List<decimal> Values { get; set; }
    }
}
