using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A new rate as entered or imported: name, type, its first variation's value, cost and
    /// mark-up, and the rate groups it joins.
    /// </summary>
    public class RateEntry
    {
        public long Color { get; set; }
        public long ContactId { get; set; }
        public decimal Cost { get; set; }
        public bool IsActive { get; set; }
        public bool IsSyncToConnect { get; set; }
        public decimal Markup { get; set; }
        public string Name { get; set; }
        public decimal OHCost { get; set; }
        public long ProjectId { get; set; }
        public List<long> RateGroupIds { get; set; }
        public long Sort { get; set; }
        public string Tags { get; set; }
        public long TypeId { get; set; }
        public decimal Value { get; set; }
    }
}
