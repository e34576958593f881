/*
 * Holds one legacy stage row as plain settable properties, including fee, percentage and progress
 * values that nothing here derives from one another.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy project stage (project detail) with its phase, status, fee settings and progress.
    /// </summary>
    public class Stage : BaseLegacyModel
    {
        public string Name { get; set; }
        /// <summary>
        /// PhaseId is a long even when HasPhase is false, and in that case it reads 0 unless it is
        /// set.
        /// </summary>
        public bool HasPhase { get; set; }
        public long PhaseId { get; set; }
        /// <summary>
        /// Both status type fields are kept; nothing here links them.
        /// </summary>
        public long ProjectStatusType { get; set; }
        public long StatusTypeId { get; set; }
        public long StatusId { get; set; }
        /// <summary>
        /// The owning project's id; 0 when unset.
        /// </summary>
        public long ProjectID { get; set; }
        public long FeeTypeId { get; set; }
        public long DisciplineId { get; set; }
        public long CostCentreId { get; set; }
        public long RateGroupId { get; set; }
        public bool SpecificRatesOnly { get; set; }
        public long EmployeeId { get; set; }
        public decimal StatusFactor { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Value and percent are stored separately, so changing one never updates the other here.
        /// </summary>
        public decimal ContactValue { get; set; }
        public decimal ContactPercent { get; set; }
        public decimal Fee { get; set; }
        public decimal AgreedFee { get; set; }
        /// <summary>
        /// Both progress percentages and EstimatedProgress are plain decimals, with no range limit
        /// enforced.
        /// </summary>
        public decimal PercentComplete { get; set; }
        public decimal PercentToDate { get; set; }
        public long TaxRuleId { get; set; }
        public bool SpecificTasks { get; set; }
        /// <summary>
        /// A cap of 0 cannot be told apart from one that was never set.
        /// </summary>
        public decimal CapValue { get; set; }
        public bool IsConstructionCost { get; set; }
        public string PONumber { get; set; }
        public long OfficeId { get; set; }
        public decimal EstimatedProgress { get; set; }
    }
}
