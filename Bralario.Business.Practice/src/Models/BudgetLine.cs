/*
 * Holds one budget line as a settable record. It ties a stage, task, rate and staff member to
 * units, value and markup, and carries a note and a delete flag.
 */
namespace Bralario.Business.Practice.Models
{
    public class BudgetLine
    {
        public BudgetLine()
        {
        }

        public long Id { get; set; }

        public long StageId { get; set; }

        public long TaskId { get; set; }

        public string TaskName { get; set; }

        public long RateId { get; set; }

        public long StaffId { get; set; }

        public decimal Units { get; set; }

        public decimal Value { get; set; }

        public decimal Markup { get; set; }

        public string Note { get; set; }

        public bool Delete { get; set; }

        /// <summary>
        /// Unlike the other identifiers this one is nullable, so a line can carry no rate variation
        /// at all.
        /// </summary>
        public long? RateVariationId { get; set; }
    }
}
