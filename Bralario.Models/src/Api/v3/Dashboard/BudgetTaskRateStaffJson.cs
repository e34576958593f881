/*
 * Defines two budget analysis shapes. ActualBucketJson holds an actual value keyed by optional
 * rate, task and staff ids. BudgetTaskRateStaffJson holds budget and actual figures for one
 * project, stage, rate, task and staff combination, with a sort order.
 */
namespace Bralario.Models.Api.v3.Dashboard
{
    public class ActualBucketJson
    {
        /// <summary>
        /// Nullable ids let a bucket leave any of its three keys unset.
        /// </summary>
        public long? RateId { get; set; }

        public long? TaskId { get; set; }

        public long? StaffId { get; set; }

        public decimal ActualValue { get; set; }
    }

    public class BudgetTaskRateStaffJson
    {
        public long Id { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long RateTypeId { get; set; }
        public long RateCategoryId { get; set; }
        public long TaskId { get; set; }
        public long StaffId { get; set; }
        public decimal TotalBudget { get; set; }
        public decimal TotalActual { get; set; }
        public decimal BudgetValue { get; set; }
        public decimal ActualValue { get; set; }
        public long Sort { get; set; }
    }
}
