/*
 * Flat record that pairs ids with display text for project, stage, task, rate, overtime, expense
 * type and tax rule. It also has a few ids without matching text, a phase string and an attachment
 * string. It holds no logic or validation, so callers must keep each id and its text in step.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class HistoryTimesheet
    {
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long TransactionTypeId { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        /// <summary>
        /// Phase has no matching id field, unlike the stage and task fields around it.
        /// </summary>
        public string Phase { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long OvertimeId { get; set; }
        public string Overtime { get; set; }
        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public string Attachment { get; set; }
        public long FeeTypeId { get; set; }

    }
}
