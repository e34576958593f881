/*
 * Holds one rate variation's values for a spreadsheet export: its id, name, type, tags, cost,
 * markup and value, its active and standard flags, and the span it applies to. It has no
 * behaviour, and each nullable amount can be left unset.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One variation of a rate as exported to a spreadsheet.
    /// </summary>
    public class RateExportEntry
    {
        public bool Active { get; set; }
        public decimal? Cost { get; set; }
        public DateTime EffectiveFrom { get; set; }
        /// <summary>
        /// StartDate and EndDate are ints kept beside the DateTime EffectiveFrom and EffectiveTo,
        /// and nothing in this class derives one pair from the other.
        /// </summary>
        public int EndDate { get; set; }
        public DateTime? EffectiveTo { get; set; }
        public bool IsStandardRate { get; set; }
        public decimal? Markup { get; set; }
        public string Name { get; set; }
        public long RateId { get; set; }
        public string RateType { get; set; }
        public long? RateTypeId { get; set; }
        public int StartDate { get; set; }
        public string Tags { get; set; }
        public decimal? Value { get; set; }
    }
}
