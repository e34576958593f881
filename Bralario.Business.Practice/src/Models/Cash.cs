/*
 * Holds one row of a weekly entry grid. It carries project, stage, expense type, rate and tax rule
 * ids with their display names, then a decimal amount and a note for each weekday. It also has
 * approval and status fields and, per day, an edit flag with a message. The constructor marks
 * every day editable, and CanChange is true only while all seven day flags stay true.
 */
namespace Bralario.Business.Practice.Models
{
    public class Cash
    {
        /// <summary>
        /// All seven day flags start true, so a new row counts as fully editable until a caller
        /// clears a particular day.
        /// </summary>
        public Cash()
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
        public string ProjectNumber{ get; set; }

        public long StageId { get; set; }
        public string Stage { get; set; }
        public string Phase { get; set; }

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
        /// One amount per weekday, Monday through Sunday. Each one defaults to 0 when not set.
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
        /// These status fields are plain values. Nothing in this class connects Locked to the
        /// per-day edit flags or to CanChange.
        /// </summary>
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
        public string Error { get; set; }


        /// <summary>
        /// This is derived and has no setter. It is the AND of the seven day flags, so if only
        /// SatCanChange is false, CanChange is false.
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
