using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One rate of a legacy rate group, project or stage, valid from Start to End.
    /// </summary>
    public class RateLine : BaseLegacyModel
    {
        public long RateGroupId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long RateId { get; set; }
        public decimal Cost { get; set; }
        public decimal OHCost { get; set; }
        public decimal Charge { get; set; }
        public decimal Markup { get; set; }
        public bool IsActive { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
    }
}
