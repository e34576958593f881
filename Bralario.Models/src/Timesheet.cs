/*
 * Represents one timesheet row for a single week. The row is fixed by staff, project, stage, task,
 * rate and overtime type, and it holds hours for each of the seven days. Each day keeps its own
 * transaction id, hours, status id and approval note. A new instance gets a fresh GroupId string
 * so that rows can be told apart before they are saved.
 */
using System;

namespace Bralario.Models
{
    public class Timesheet
    {
        /// <summary>
        /// A new GUID is made for every instance. Any later assignment to GroupId, such as during
        /// deserialization, replaces it.
        /// </summary>
        public Timesheet()
        {
            GroupId = Guid.NewGuid().ToString();
        }

        public string GroupId { get; set; }

        public Int64 StaffId { get; set; }
        public string Staff { get; set; }
        /// <summary>
        /// The weekday slots below are the days of the week that starts on this date.
        /// </summary>
        public DateTime FirstDayOfTheWeek { get; set; }
        public Int64 ProjectId { get; set; }
        public string ProjectTitle { get; set; }
        public string ProjectNumber { get; set; }
        public Int64 StageId { get; set; }
        public string Stage { get; set; }
        public Int64 TaskId { get; set; }
        public string Task { get; set; }
        public Int64 RateId { get; set; }
        public string Rate { get; set; }
        public Int64 OvertimeId { get; set; }
        public string Overtime { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Each weekday has the same four fields: the transaction behind that day's entry, its
        /// hours, its approval status id and any approval note.
        /// </summary>
        public Int64 MondayTransactionId { get; set; }
        public Decimal MondayHours { get; set; }
        public Int64 MondayStatusId { get; set; }
        public string MondayApprovalNote { get; set; }

        public Int64 TuesdayTransactionId { get; set; }
        public Decimal TuesdayHours { get; set; }
        public Int64 TuesdayStatusId { get; set; }
        public string TuesdayApprovalNote { get; set; }

        public Int64 WednesdayTransactionId { get; set; }
        public Decimal WednesdayHours { get; set; }
        public Int64 WednesdayStatusId { get; set; }
        public string WednesdayApprovalNote { get; set; }

        public Int64 ThursdayTransactionId { get; set; }
        public Decimal ThursdayHours { get; set; }
        public Int64 ThursdayStatusId { get; set; }
        public string ThursdayApprovalNote { get; set; }

        public Int64 FridayTransactionId { get; set; }
        public Decimal FridayHours { get; set; }
        public Int64 FridayStatusId { get; set; }
        public string FridayApprovalNote { get; set; }

        public Int64 SaturdayTransactionId { get; set; }
        public Decimal SaturdayHours { get; set; }
        public Int64 SaturdayStatusId { get; set; }
        public string SaturdayApprovalNote { get; set; }

        public Int64 SundayTransactionId { get; set; }
        public Decimal SundayHours { get; set; }
        public Int64 SundayStatusId { get; set; }
        public string SundayApprovalNote { get; set; }
    }
}
