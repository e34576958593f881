using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One budget line of a legacy project stage: task, staff, rate, units, charge and cost.
    /// </summary>
    public class Budget : BaseLegacyModel
    {
        public DateTime? BudgetDate { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long EmployeeId { get; set; }
        public decimal Charge { get; set; }
        public decimal Units { get; set; }
        public decimal Cost { get; set; }
        public string Note { get; set; }
        public long RateId { get; set; }
        public long RateMasterId { get; set; }
        public long OfficeId { get; set; }
    }
}
