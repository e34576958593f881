/*
 * Abstract holder of earned-value figures for one organisation, over an optional date range. It
 * does no calculation of its own, so every amount, percentage, index and duration is whatever the
 * code that fills it assigns. Subclasses add identity and child rows.
 */
using System;

namespace Bralario.Models
{
    public abstract class EarnedValuation
    {
        public long OrganisationId { get; set; }

        /// <summary>
        /// Both bounds are nullable, so a valuation can exist without a period. NoDates is a
        /// separate flag, and nothing here keeps it in step with these values.
        /// </summary>
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }

        /// <summary>
        /// These flags are plain settable values. No property in this class reads them or clears
        /// any figure when they are true.
        /// </summary>
        public bool NoDates { get; set; }
        public bool NoBudget { get; set; }
        public bool NoBilling { get; set; }

        public Nullable<DateTime> CurrentDate { get; set; }

        public Nullable<DateTime> CompletedDate { get; set; }
        public bool CompletedStatus { get; set; }

        public int ProgressReportingStatus { get; set; }

        /// <summary>
        /// Most figures come paired with a percentage property, but neither is derived from the
        /// other here, so both have to be assigned by the caller.
        /// </summary>
        public decimal PlannedValuePercentage { get; set; }
        public decimal PlannedValue { get; set; }

        public decimal EstimatedValuePercentage { get; set; }
        public decimal EstimatedValue { get; set; }

        public decimal ActualCostPercentage { get; set; }
        public decimal ActualCost { get; set; }

        public decimal CPI { get; set; }
        public decimal SPI { get; set; }

        public decimal BudgetAtCompletion { get; set; }

        public decimal CostVariance { get; set; }
        public decimal CostVariancePercentage { get; set; }

        public decimal ScheduleVariance { get; set; }
        public decimal ScheduleVariancePercentage { get; set; }

        public decimal EstimatedCostAtCompletion { get; set; }

        public decimal EstimatedCostToComplete { get; set; }

        public decimal InvoicedValue { get; set; }
        public decimal InvoicedValuePercentage { get; set; }

        public decimal CostRecovery { get; set; }
        public decimal CostRecoveryPercentage { get; set; }

        /// <summary>
        /// Durations and schedule values are ints, unlike the decimal money fields, so any
        /// fractional result has to be rounded before it is stored here.
        /// </summary>
        public int PlannedDuration { get; set; }

        public int EstimatedDuration { get; set; }

        public Nullable<DateTime> EstimatedCompletionDate { get; set; }

        public int EstimatedDurationVariance { get; set; }

        public int EarnedSchedule { get; set; }
        public int ActualTime { get; set; }
        public decimal ActualTimePercentage { get; set; }

        public int EarnedScheduleVariance { get; set; }
        public decimal EarnedScheduledVariancePercentage { get; set; }

        public decimal NetPlannedValue { get; set; }
        public decimal NetPlannedValuePercentage { get; set; }

        public decimal NetEarnedValue { get; set; }
        public decimal NetEarnedValuePercentage { get; set; }
    }
}
