/*
 * Holds one row of a weekly entry grid, with the same project, stage, rate, tax rule, per-day
 * amount, note, status and edit-flag fields as Cash. Unlike Cash, it adds an optional task id and
 * a second set of per-day decimal values. The constructor marks every day editable, and CanChange
 * is true only while all seven day flags remain true.
 */
namespace Bralario.Business.Practice.Models
{
    public class Travel
    {
        /// <summary>
        /// All seven day flags start true, so a new row is fully editable until a caller clears a
        /// particular day.
        /// </summary>
        public Travel()
        {
            MonCanChange = true;
            TueCanChange = true;
            WedCanChange = true;
            ThuCanChange = true;
            FriCanChange = true;
            SatCanChange = true;
            SunCanChange = true;
        }

        public string GroupId { get; set; }

        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public string Phase { get; set; }
        /// <summary>
        /// This is nullable, so a row may have no task. A null is different from a task id of 0.
        /// </summary>
        public long? TaskId { get; set; }

        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long RateTypeId { get; set; }
        public string RateType { get; set; }
        public string RateDisplayValue { get; set; }

        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }

        /// <summary>
        /// One decimal per weekday, Monday through Sunday. Each one defaults to 0.
        /// </summary>
        public decimal Mon { get; set; }
        public decimal Tue { get; set; }
        public decimal Wed { get; set; }
        public decimal Thu { get; set; }
        public decimal Fri { get; set; }
        public decimal Sat { get; set; }
        public decimal Sun { get; set; }

        public string MonNote { get; set; }
        public string TueNote { get; set; }
        public string WedNote { get; set; }
        public string ThuNote { get; set; }
        public string FriNote { get; set; }
        public string SatNote { get; set; }
        public string SunNote { get; set; }

        /// <summary>
        /// A second set of per-day decimals, kept separate from the Mon–Sun amounts above. Nothing
        /// in this class computes one set from the other.
        /// </summary>
        public decimal MonValue { get; set; }
        public decimal TueValue { get; set; }
        public decimal WedValue { get; set; }
        public decimal ThuValue { get; set; }
        public decimal FriValue { get; set; }
        public decimal SatValue { get; set; }
        public decimal SunValue { get; set; }

        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
        public string Error { get; set; }


        /// <summary>
        /// This is derived and has no setter. It is the AND of the seven day flags, so a single
        /// false day, for example TueCanChange, makes the whole row report false.
        /// </summary>
        public bool CanChange
        {
            get
            {
                return this.MonCanChange &&
                this.TueCanChange &&
                this.WedCanChange &&
                this.ThuCanChange &&
                this.FriCanChange &&
                this.SatCanChange &&
                this.SunCanChange;
            }
        }

        public bool MonCanChange { get; set; }
        public bool TueCanChange { get; set; }
        public bool WedCanChange { get; set; }
        public bool ThuCanChange { get; set; }
        public bool FriCanChange { get; set; }
        public bool SatCanChange { get; set; }
        public bool SunCanChange { get; set; }

        /// <summary>
        /// These messages are set independently of the flags. This class neither fills nor reads
        /// them.
        /// </summary>
        public string MonCanChangeMessage { get; set; }
        public string TueCanChangeMessage { get; set; }
        public string WedCanChangeMessage { get; set; }
        public string ThuCanChangeMessage { get; set; }
        public string FriCanChangeMessage { get; set; }
        public string SatCanChangeMessage { get; set; }
        public string SunCanChangeMessage { get; set; }


    }
}
