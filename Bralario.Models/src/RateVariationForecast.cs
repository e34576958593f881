using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A rate variation as the forecast reads it: its dates as yyyymmdd numbers, value and mark-up,
    /// and what it applies to.
    /// </summary>
    public class RateVariationForecast
    {
        public long ContactId { get; set; }
        public long CostCenterId { get; set; }
        public long DisciplineId { get; set; }
        public int End { get; set; }
        public long? Id { get; set; }
        public decimal Markup { get; set; }
        public long ProjectId { get; set; }
        public long RateGroupId { get; set; }
        public long RateId { get; set; }
        public long StaffId { get; set; }
        public long StageId { get; set; }
        public int Start { get; set; }
        public decimal Value { get; set; }
    }
}
