/*
 * Converts budget rows between the TaskRateStaff model and JSON. CopyFromTaskRateStaff always
 * copies the ids, names and estimated progress. It fills the rate, rate variation and budget
 * figures only when showBudgetAndRates is true, and otherwise sends zeros and empty strings.
 * UpdateFromTaskRateStaffJson reads a zero RateId as absent, so a round trip with the figures
 * hidden keeps the stored ones.
 */
namespace Bralario.Models.Api.v2
{
    public class TaskRateStaffJson
    {
        #region Public Properties

        public long Id { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long ContactId { get; set; }
        public string Staff { get; set; }
        public long StageId { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public string RateCategory { get; set; }
        public long RateTypeId { get; set; }
        public long? RateVariationId { get; set; }
        public string RateVariationValue { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal BudgetUnits { get; set; }
        public bool Delete { get; set; }
        public decimal EstimatedProgress { get; set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Missing links become neutral values: a null TaskId or ContactId gives 0, a missing Task
        /// or Staff gives an empty name, and a missing Rate gives an empty name and RateTypeId 0.
        /// Each nested conditional tests showBudgetAndRates first, so with it false neither Rate
        /// nor RateVariation is read.
        /// </summary>
        public static TaskRateStaffJson CopyFromTaskRateStaff(TaskRateStaff model, bool showBudgetAndRates = false)
        {
            return new TaskRateStaffJson
            {
                Id = model.Id,
                StageId = model.StageId,
                TaskId = model.TaskId.GetValueOrDefault(0),
                Task = model.Task == null ? "" : model.Task.Name,
                ContactId = model.ContactId.GetValueOrDefault(0),
                Staff = model.Staff == null ? "" : model.Staff.Name,
                RateId = showBudgetAndRates ? model.RateId : 0,
                Rate = showBudgetAndRates ? model.Rate == null ? "" : model.Rate.Name : string.Empty,
                RateTypeId = showBudgetAndRates ? model.Rate == null ? 0 : model.Rate.TypeId : 0,
                EstimatedProgress = model.EstimatedProgress,
                RateVariationId = showBudgetAndRates ? model.RateVariationId.GetValueOrDefault(0) : 0,
                RateVariationValue = showBudgetAndRates ? model.RateVariation == null ? "" : model.RateVariation.DisplayValue : string.Empty,
                BudgetAmount = showBudgetAndRates ? model.BudgetAmount : 0,
                BudgetUnits = showBudgetAndRates ? model.BudgetUnits : 0
            };
        }

        public static void UpdateFromTaskRateStaffJson(TaskRateStaff taskRateStaff, TaskRateStaffJson taskRateStaffJson)
        {
            // A row serialised with showBudgetAndRates false comes back with RateId zero, so the
            // stored rate and budget figures are kept in that case.
            var hasRates = taskRateStaffJson.RateId != 0;
            if (hasRates)
            {
                taskRateStaff.RateId = taskRateStaffJson.RateId;
            }
            // ContactId 0 means no staff member. Both the key and the loaded Staff are cleared, so
            // neither still points at the previous one.
            if (taskRateStaffJson.ContactId != 0)
            {
                taskRateStaff.ContactId = taskRateStaffJson.ContactId;
            }
            else
            {
                taskRateStaff.ContactId = null;
                taskRateStaff.Staff = null;
            }

            // The same rule applies to the task: 0 clears both TaskId and the loaded Task.
            if (taskRateStaffJson.TaskId != 0)
            {
                taskRateStaff.TaskId = taskRateStaffJson.TaskId;
            }
            else
            {
                taskRateStaff.TaskId = null;
                taskRateStaff.Task = null;
            }
            if (hasRates)
            {
                taskRateStaff.BudgetAmount = taskRateStaffJson.BudgetAmount;
                taskRateStaff.BudgetUnits = taskRateStaffJson.BudgetUnits;
            }
            // Written whatever hasRates is, because CopyFromTaskRateStaff sends both values in
            // either mode.
            taskRateStaff.Delete = taskRateStaffJson.Delete;
            taskRateStaff.EstimatedProgress = taskRateStaffJson.EstimatedProgress;
        }

        #endregion
    }
}
