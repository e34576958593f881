/*
 * Holds one staff member's allocation to a stage for a date. It keeps project, stage and rate
 * names beside their ids, a success factor, and hours and percentages both as allocated totals and
 * as standard figures.
 */
using System;

namespace Bralario.Models
{
    public class StaffAllocation
    {
        public long StaffId { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public decimal SuccessFactor { get; set; }
        public long RateId { get; set; }
        public string RateName { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public DateTime Date { get; set; }
        public decimal StaffTotalHours { get; set; }
        public decimal StaffPercentage { get; set; }
        public decimal StandardHours { get; set; }
        public decimal StandardPecent { get; set; }
    }
}
