/*
 * Holds posted timesheet fields and turns them into a Transaction; derived types extend that
 * mapping through the virtual TransactionFromJson.
 */
using Bralario.Models;

using System;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Models
{
    public class TimesheetBaseJson
    {
        public TimesheetBaseJson() { }

        public Int64 Staff_Id { get; set; }
        public Int32 DateAsInt { get; set; }
        public Int64 ProjectId { get; set; }
        public Int64 StageId { get; set; }
        public Int64 TaskId { get; set; }
        public Int64 RateId { get; set; }
        public Int64 OvertimeId { get; set; }
        public Decimal Units { get; set; }
        public String Note { get; set; }

        /// <summary>
        /// Each override calls base first and then adds to the result. TimesheetCreateJson sets
        /// ExternalId, TimesheetUpdateJson sets Id, and TimerTimesheetJson replaces Units with
        /// Duration divided by 3600 and rounded to two places, so 5400 gives 1.5.
        /// </summary>
        public virtual Transaction TransactionFromJson()
        {
            Transaction transaction = new Transaction()
            {
                TransactionTypeId = 100,
                ProjectId = this.ProjectId,
                StageId = this.StageId,
                StaffId = this.Staff_Id,
                TaskId = this.TaskId,
                RateId = this.RateId,
                Note = this.Note,
                OvertimeId = this.OvertimeId,
                Date = DateAsInt.IntToDate(),
                Units = this.Units
            };
            return transaction;
        }
    }
}
