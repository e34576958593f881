/*
 * Holds one rate attached to a task: its rate type and name, an optional rate variation, budget
 * amount and units, and a Delete flag.
 */
namespace Bralario.Models.Api.v2
{
    public class TaskRateJson
    {
        #region Properties

        public long Id { get; set; }
        public long TaskId { get; set; }
        public long RateId { get; set; }
        public long RateTypeId { get; set; }
        public string RateName { get; set; }
        /// <summary>
        /// Nullable, so a rate with no variation carries null.
        /// </summary>
        public long? RateVariationId { get; set; }
        public string RateVariationValue { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal BudgetUnits { get; set; }
        public bool Delete { get; set; }

        #endregion

        #region Constructor

        public TaskRateJson()
        {
            Delete = false;
        }

        #endregion
    }
}
