/*
 * Carries one time row of weekly entries: the project, stage, phase, task, rate, tax rule and
 * overtime with their ids, a decimal value, note and attachment per weekday, and per-day
 * permission and lock flags. TaskId is a plain long here, so a row with no task reads 0 rather
 * than null. The constructor sets every per-day CanChange and ShowTransactionLock flag to true, so
 * CanChange reads true until a caller clears a day.
 */
namespace Bralario.Models.Api.v2
{
    public class TimeEntriesJson
    {
        /// <summary>
        /// The fourteen flags start true because bool defaults to false. A deserialiser that runs
        /// this constructor first leaves any flag the JSON omits at true.
        /// </summary>
        public TimeEntriesJson()
        {
            MonCanChange = true;
            TueCanChange = true;
            WedCanChange = true;
            ThuCanChange = true;
            FriCanChange = true;
            SatCanChange = true;
            SunCanChange = true;
            MonShowTransactionLock = true;
            TueShowTransactionLock = true;
            WedShowTransactionLock = true;
            ThuShowTransactionLock = true;
            FriShowTransactionLock = true;
            SatShowTransactionLock = true;
            SunShowTransactionLock = true;
        }

        #region Properties

        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public string Phase { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long RateTypeId { get; set; }
        public string RateType { get; set; }
        public string RateDisplayValue { get; set; }
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public long OvertimeId { get; set; }
        public string Overtime { get; set; }
        /// <summary>
        /// Seven day values. Every per-day group in this class uses the same Mon to Sun names, so
        /// changing how one day is handled means touching all seven members of each group.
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

        public string MonAttachment { get; set; }
        public string TueAttachment { get; set; }
        public string WedAttachment { get; set; }
        public string ThuAttachment { get; set; }
        public string FriAttachment { get; set; }
        public string SatAttachment { get; set; }
        public string SunAttachment { get; set; }

        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public long LeaveId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }
        public string Error { get; set; }
        public string ErrorMessageType { get; set; }
        /// <summary>
        /// Read-only and recomputed from the seven flags on every read. Example: SatCanChange false
        /// with the rest true gives false.
        /// </summary>
        public bool CanChange
        {
            get
            {
                return MonCanChange && TueCanChange && WedCanChange && ThuCanChange && FriCanChange && SatCanChange
                       && SunCanChange;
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
        /// Stored apart from the flags. Nothing here links a message to its day's flag, so a
        /// message may be set or null whatever that flag says.
        /// </summary>
        public string MonCanChangeMessage { get; set; }
        public string TueCanChangeMessage { get; set; }
        public string WedCanChangeMessage { get; set; }
        public string ThuCanChangeMessage { get; set; }
        public string FriCanChangeMessage { get; set; }
        public string SatCanChangeMessage { get; set; }
        public string SunCanChangeMessage { get; set; }

        /// <summary>
        /// A single string, not a list; the shown code sets no format for it.
        /// </summary>
        public string TimerIds { get; set; }

        public bool MonShowTransactionLock { get; set; }
        public bool TueShowTransactionLock { get; set; }
        public bool WedShowTransactionLock { get; set; }
        public bool ThuShowTransactionLock { get; set; }
        public bool FriShowTransactionLock { get; set; }
        public bool SatShowTransactionLock { get; set; }
        public bool SunShowTransactionLock { get; set; }
        public long FeeTypeId { get; set; }
        #endregion
    }
}
