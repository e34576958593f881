using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class RateEntry
    {
        public string Color { get; set; }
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
