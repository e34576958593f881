/*
 * Computes earned-value indicators for a project: cost and schedule indices, variances and their
 * percentages, forecasts of final cost and duration, business-day durations, and a star rating.
 * Every method is static and keeps no state, so callers chain them by passing one result into the
 * next, such as CPI into EstimatedCostAtCompletion and then into EstimatedCostToComplete. Most
 * decimal results go through Decimal.Round, which uses banker's rounding at midpoints.
 * CalculateStarRating also writes the invoice index it computes back onto data.Project.IPI.
 */
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    internal class EVMCostCalculator
    {
        #region | Cost |

        public static Decimal? CPI(Decimal? EstimatedValue, Decimal? ActualCost, Decimal? BudgetAtCompleted)
        {
            // A null ActualCost or EstimatedValue is read as zero here; the later null checks
            // only guard the substitute value.
            var actualCost = ActualCost.GetValueOrDefault();
            var estimatedValue = EstimatedValue.GetValueOrDefault();

            // When estimated value is missing or zero but actual cost is positive, a substitute is
            // built as BAC*AC/(AC+BAC), so BudgetAtCompleted must be non-null here; with BAC 1000
            // and AC 250 it gives 200, and CPI comes out as 0.8.
            if (EstimatedValue == null || EstimatedValue.Value == Decimal.Zero)
            {
                if (ActualCost != null && ActualCost.Value > Decimal.Zero)
                    estimatedValue = (BudgetAtCompleted.Value * ActualCost.Value) / (ActualCost.Value + BudgetAtCompleted.Value);
            }

            // Lifted comparisons are false for null, so only a positive estimated value with an
            // actual cost of exactly zero reaches this, making the ratio 1; a null actual cost
            // stays zero and also yields 1.
            if (EstimatedValue > Decimal.Zero && ActualCost == Decimal.Zero)
                actualCost = EstimatedValue.Value;

            return Decimal.Round((actualCost == Decimal.Zero) ? Decimal.One : (estimatedValue / actualCost), 4);
        }
        /// <summary>
        /// Mirrors CPI with planned value as the denominator; the substitute estimated value
        /// PD*PV/(AT+PD) needs PlannedDuration and ActualTime non-null, e.g. PD 20, PV 500, AT 5
        /// gives 10000/25 = 400 and SPI 0.8.
        /// </summary>
        public static Decimal? SPI(Decimal? EstimatedValue, Int32? PlannedDuration, Decimal? PlannedValue, Int32? ActualTime)
        {
            // A null PlannedValue or EstimatedValue is read as zero.
            var plannedValue = PlannedValue.GetValueOrDefault();
            var estimatedValue = EstimatedValue.GetValueOrDefault();

            if (EstimatedValue == null || EstimatedValue.Value == Decimal.Zero)
            {
                if (PlannedValue != null && PlannedValue.Value > Decimal.Zero)
                    estimatedValue = ((Decimal)PlannedDuration.Value * PlannedValue.Value) / (Decimal)(ActualTime.Value + PlannedDuration.Value);
            }

            if (EstimatedValue > Decimal.Zero && PlannedValue == Decimal.Zero)
                plannedValue = EstimatedValue.Value;

            return Decimal.Round((plannedValue == Decimal.Zero) ? Decimal.One : (estimatedValue / plannedValue), 4);
        }
        /// <summary>
        /// Zero when either input is null; EV 200 and AC 250 give -50.
        /// </summary>
        public static Decimal? CostVariance(Decimal? EstimatedValue, Decimal? ActualCost)
        {
            return Decimal.Round((EstimatedValue != null && ActualCost != null) ? (EstimatedValue.Value - ActualCost.Value) : Decimal.Zero, 4);
        }
        /// <summary>
        /// Expressed against actual cost, e.g. -50 over 250 gives -20; zero when actual cost is not
        /// positive or either input is null.
        /// </summary>
        public static Decimal? CostVariancePercentage(Decimal? ActualCost, Decimal? CostVariance)
        {
            return Decimal.Round((ActualCost != null && CostVariance != null) ? ((ActualCost.Value > Decimal.Zero) ? (CostVariance.Value / ActualCost.Value) * 100 : Decimal.Zero) : Decimal.Zero, 4);
        }
        /// <summary>
        /// Zero when either input is null; EV 400 and PV 500 give -100.
        /// </summary>
        public static Decimal? ScheduleVariance(Decimal? EstimatedValue, Decimal? PlannedValue)
        {
            return Decimal.Round((EstimatedValue != null && PlannedValue != null) ? (EstimatedValue.Value - PlannedValue.Value) : Decimal.Zero, 4);
        }
        /// <summary>
        /// Expressed against planned value, e.g. -100 over 500 gives -20; zero when planned value
        /// is not positive.
        /// </summary>
        public static Decimal? ScheduleVariancePercentage(Decimal? PlannedValue, Decimal? ScheduleVariance)
        {
            return Decimal.Round((PlannedValue != null && ScheduleVariance != null) ? ((PlannedValue.Value > Decimal.Zero) ? (ScheduleVariance.Value / PlannedValue.Value) * 100 : Decimal.Zero) : Decimal.Zero, 4);
        }
        /// <summary>
        /// BAC 1000 at CPI 0.8 forecasts 1250; a null or non-positive CPI falls back to BAC, which
        /// must be non-null either way.
        /// </summary>
        public static Decimal? EstimatedCostAtCompletion(Decimal? CPI, Decimal? BudgetAtCompletion)
        {
            return Decimal.Round((CPI != null && CPI.Value > Decimal.Zero) ? (BudgetAtCompletion.Value / CPI.Value) : BudgetAtCompletion.Value, 4);
        }
        /// <summary>
        /// Both inputs must be non-null; 1250 forecast less 250 spent leaves 1000.
        /// </summary>
        public static Decimal? EstimatedCostToComplete(Decimal? EstimatedCostAtCompletion, Decimal? ActualCost)
        {
            return Decimal.Round(EstimatedCostAtCompletion.Value - ActualCost.Value, 4);
        }
        /// <summary>
        /// InvoicedValue must be non-null whenever BAC is positive; a null or non-positive BAC
        /// gives zero.
        /// </summary>
        public static Decimal? InvoicedValuePercentage(Decimal? BudgetAtCompletion, Decimal? InvoicedValue)
        {
            return Decimal.Round((BudgetAtCompletion != null) ? (BudgetAtCompletion.Value > Decimal.Zero ? (InvoicedValue.Value / BudgetAtCompletion.Value) * 100 : Decimal.Zero) : Decimal.Zero, 4);
        }

        /// <summary>
        /// CostRecovery = Invoiced - ActualCost 
        /// </summary>
        public static Decimal? CostRecovery(Decimal? InvoicedValue, Decimal? ActualCost)
        {
            // Both inputs must be non-null; the result is negative when more has been spent than
            // invoiced.
            return Decimal.Round(InvoicedValue.Value - ActualCost.Value, 4);
        }

        /// <summary>
        /// CostRecoveryPercentage = [CostRecovery / ActualExpenditure] * 100 
        /// </summary>
        public static Decimal? CostRecoveryPercentage(Decimal? ActualCost, Decimal? CostRecovery)
        {
            // Zero when actual cost is not positive, which avoids dividing by zero.
            return Decimal.Round((ActualCost != null && CostRecovery != null) ? ((ActualCost.Value > Decimal.Zero) ? (CostRecovery.Value / ActualCost.Value) * 100 : Decimal.Zero) : Decimal.Zero, 4);
        }

        #endregion

        #region | Schedule |
        public static Int32? PlannedDuration(DateTime? StartDate, DateTime? EndDate)
        {
            // Only the date parts are counted, and a missing date on either side gives 0.
            return (StartDate.HasValue && EndDate.HasValue) ? DateTimeExtensions.BusinessDaysUntil(StartDate.Value.Date, EndDate.Value.Date) : 0;
        }
        public static Int32? EstimatedDuration(Decimal? SPI, Decimal? EstimatedValue, Decimal? PlannedValue, Decimal? PlannedDuration)
        {
            // This divides by EstimatedValue when it is non-zero, otherwise the planned duration
            // is divided by SPI.
            return (SPI.HasValue && SPI.Value > Decimal.Zero && PlannedDuration.HasValue) ? Decimal.ToInt32(Decimal.Round((EstimatedValue.GetValueOrDefault() != Decimal.Zero) ? PlannedDuration.Value * PlannedValue.Value / EstimatedValue.Value : PlannedDuration.Value / SPI.Value, 0)) : 0;
        }
        public static Int32? StageEstimatedDuration(Decimal? SPI, Int32? PlannedDuration)
        {
            // PD 20 at SPI 0.8 gives 25; a missing or non-positive SPI falls back to the planned
            // duration, which must be non-null.
            return (SPI.HasValue && SPI.Value > Decimal.Zero) ? Decimal.ToInt32(Decimal.Round(PlannedDuration.Value / SPI.Value, 0)) : PlannedDuration.Value;
        }
        public static DateTime? EstimatedCompletionDate(DateTime? StartDate, Int32? EstimatedDuration)
        {
            // EstimatedDuration must be non-null whenever a start date is present; no start date
            // gives null.
            return StartDate.HasValue ? StartDate.Value.Date.CalculateCalenderEndDate(EstimatedDuration.Value) : (DateTime?)null;
        }
        public static Int32? EstimatedDurationVariance(DateTime currentDate, DateTime? EstimatedCompletionDate, DateTime? completedDate, Int32? ActualTime, Int32? PlannedDuration)
        {
            // Completed work has no remaining days; with no elapsed time the full planned duration
            // remains; otherwise it is the business days left until the estimated completion date,
            // floored at 0 once that date has passed. ActualTime must be non-null when not
            // completed.
            return (completedDate.HasValue) ? 0 :
                (ActualTime.Value != 0) ? ((currentDate.Date > EstimatedCompletionDate.Value.Date) ? 0 : DateTimeExtensions.BusinessDaysUntil(currentDate.Date, EstimatedCompletionDate.Value.Date))
                : PlannedDuration;
        }
        public static Int32? EarnedSchedule(Decimal? EstimatedValuePercentage, Int32? PlannedDuration)
        {
            // 40 percent of a 20-day plan rounds to 8 earned days; both inputs must be non-null.
            return Decimal.ToInt32(Decimal.Round(EstimatedValuePercentage.Value / 100 * PlannedDuration.Value, 0));
        }

        #endregion
        #region | Actual Time |

        public static Int32? ActualTime(DateTime? StartDate, DateTime? EndDate, DateTime currentDate, DateTime? completedDate)
        {
            // A future start or a missing date gives 0; EndDate is only checked for presence and
            // not used in the count.
            if (!StartDate.HasValue || !EndDate.HasValue || StartDate.Value.Date > currentDate.Date)
                return 0;

            // Counting stops at the completion date when there is one, otherwise at the current
            // date.
            return (completedDate == null)
                ? StartDate.Value.Date.BusinessDaysUntil(currentDate.Date)
                : StartDate.Value.Date.BusinessDaysUntil(completedDate.Value.Date);
        }
        public static Decimal? ActualTimePercentage(Int32? ActualTime, Int32? PlannedDuration)
        {
            // 5 elapsed days of a 20-day plan gives 25; a missing or non-positive plan gives zero.
            return Decimal.Round((ActualTime.HasValue && PlannedDuration.HasValue && PlannedDuration.Value > 0)
                ? 100M * ActualTime.Value / PlannedDuration.Value : Decimal.Zero, 4);
        }
        public static Int32? EarnedScheduleVariance(Int32? EarnedSchedule, Int32? ActualTime)
        {
            // 8 earned days less 5 elapsed gives 3; null when either is missing.
            return (EarnedSchedule != null && ActualTime != null) ? EarnedSchedule - ActualTime : null;
        }
        public static Decimal? EarnedScheduledVariancePercentage(Int32? EarnedScheduleVariance, Int32? ActualTime)
        {
            // 3 over 5 elapsed days gives 60; EarnedScheduleVariance must be non-null when
            // ActualTime is positive.
            return Decimal.Round((ActualTime.HasValue && ActualTime.Value > 0) ? (100M * EarnedScheduleVariance.Value / ActualTime.Value) : Decimal.Zero, 4);
        }

        #endregion

        public static Int32 CalculateStarRating(ProjectFinancialsCalculatorData data)
        {
            if (data.Project.Phases == null)
                return 0;

            // All returns true for an empty sequence, so an active project with no stages also
            // rates 0.
            var allAutoGenerated = data.Project.Phases.Where(p => p.Stages != null)
                .SelectMany(p => p.Stages).All(x => x.IsBudgetAutoGenerated);

            if (data.Project.StatusTypeId != (Int64)ProjectStatusType.Active)
                allAutoGenerated = false;

            if (allAutoGenerated)
                return 0;

            // A null CPI or SPI is scored as zero, which lands in the lowest band.
            var cpiScore = CalculateScore(data.Project.CPI ?? Decimal.Zero);
            var spiScore = CalculateScore(data.Project.SPI ?? Decimal.Zero);
            var ipi = CalculateInvoicePerformanceIndex(data);
            // Stored on the project as a side effect before scoring.
            data.Project.IPI = ipi;
            var ipiScore = CalculateScore(ipi);
            var scoreSum = cpiScore + spiScore + ipiScore;
            return CalculateStars(scoreSum);
        }

        /// <summary>
        /// Divides invoiced amount ex tax by the summed ValueTotal, e.g. 900 over 1000 gives 0.9;
        /// with no totals, or a zero sum, it returns 1.
        /// </summary>
        private static Decimal CalculateInvoicePerformanceIndex(ProjectFinancialsCalculatorData data)
        {
            var invoicedToDate = data.Project.AdjustedAmountExTax;

            var valuedToDate = Decimal.Zero;
            if (data.TransactionTotalExludingNonAgedWip != null && data.TransactionTotalExludingNonAgedWip.Count > 0)
            {
                valuedToDate = data.TransactionTotalExludingNonAgedWip
                    .Sum(totals => totals.ValueTotal);
            }

            return (valuedToDate != Decimal.Zero) ? Decimal.Round(invoicedToDate / valuedToDate, 4) : 1;
        }

        static class Percentage
        {
            public static readonly Decimal Critical = 0.7M;
            public static readonly Decimal Bad = 0.85M;
            public static readonly Decimal Good = 1.0M;
        }

        /// <summary>
        /// Bands: up to 0.7 scores -3, above 0.7 to 0.85 scores 1, above 0.85 to 1.0 scores 2, and
        /// anything above 1.0 scores 3.
        /// </summary>
        private static Int32 CalculateScore(Decimal value)
        {
            if (value <= Percentage.Critical)
                return -3;
            if (value > Percentage.Critical && value <= Percentage.Bad)
                return 1;
            if (value > Percentage.Bad && value <= Percentage.Good)
                return 2;

            return 3;
        }

        /// <summary>
        /// Sums of three scores range from -9 to 9; CPI 0.9 (2), SPI 0.8 (1) and IPI 1.1 (3) sum to
        /// 6, giving 4 stars, and only 8 or 9 reach 5.
        /// </summary>
        private static Int32 CalculateStars(Int32 scoreSum)
        {
            if (scoreSum < 1)
                return 0;

            if (scoreSum >= 1 && scoreSum <= 3)
                return 1;

            if (scoreSum == 4)
                return 2;

            if (scoreSum == 5)
                return 3;

            if (scoreSum == 6 || scoreSum == 7)
                return 4;

            return 5;
        }

        public static Decimal NetPlannedValue(Decimal? plannedValuePercentage,Decimal? budgetAtCompletion, Decimal? plannedValue)
        {
            // Above 100 percent the planned value is capped at the budget; plannedValuePercentage
            // must be non-null.
            return Decimal.Round(plannedValuePercentage.Value > 100 ? budgetAtCompletion.GetValueOrDefault() : plannedValue.GetValueOrDefault(), 4);
        }

        public static Decimal NetPlannedValuePercentage(Decimal? netPlannedValue,Decimal? budgetAtCompletion)
        {
            // A missing or zero budget gives zero, avoiding the division.
            if (budgetAtCompletion.GetValueOrDefault() == Decimal.Zero)
                return Decimal.Zero;

            return Decimal.Round(netPlannedValue.GetValueOrDefault() / budgetAtCompletion.GetValueOrDefault() * 100, 4);
        }

        public static Decimal NetEarnedValue(Decimal? netPlannedValue, Decimal? spi)
        {
            // A null input reads as zero; 1000 at SPI 0.8 gives 800.
            return Decimal.Round(netPlannedValue.GetValueOrDefault() * spi.GetValueOrDefault(), 4);
        }

        public static Decimal NetEarnedValuePercentage(Decimal? netEarnedValue, Decimal? budgetAtCompletion)
        {
            // Same guard as the planned percentage: a missing or zero budget gives zero.
            if (budgetAtCompletion.GetValueOrDefault() == Decimal.Zero)
                return Decimal.Zero;

            return Decimal.Round(netEarnedValue.GetValueOrDefault() / budgetAtCompletion.GetValueOrDefault() * 100, 4);
        }
    }
}
