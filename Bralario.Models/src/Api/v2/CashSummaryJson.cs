/*
 * Carries one summary row of a week: the project, stage, expense type, rate and tax rule with
 * their ids, a decimal value and note per weekday, and lock and status fields. Unlike the entry
 * rows it has no per-day flags, and it adds a computed total.
 */
namespace Bralario.Models.Api.v2
{
    public class CashSummaryJson
    {
        #region Properties

        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public decimal Mon { get; set; }
        public string MonNote { get; set; }
        public decimal Tue { get; set; }
        public string TueNote { get; set; }
        public decimal Wed { get; set; }
        public string WedNote { get; set; }
        public decimal Thu { get; set; }
        public string ThuNote { get; set; }
        public decimal Fri { get; set; }
        public string FriNote { get; set; }
        public decimal Sat { get; set; }
        public string SatNote { get; set; }
        public decimal Sun { get; set; }
        public string SunNote { get; set; }
        /// <summary>
        /// Recomputed on every read as the plain sum of the seven days, with no rounding. Example:
        /// Mon 7.5, Wed 4 and the rest 0 gives 11.5.
        /// </summary>
        public decimal Total
        {
            get { return Mon + Tue + Wed + Thu + Fri + Sat + Sun; }
        }
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }

        #endregion
    }
}
