using Bralario.Models;
using Bralario.Infrastructure;

using System;

namespace Bralario.Business.Practice.Models
{
    /// <summary>
    /// Timer payload whose Duration is in seconds; it replaces the Units value when converted.
    /// </summary>
    public class TimerTimesheetJson : TimesheetCreateJson
    {
        public TimerTimesheetJson()
        {
        }
        
        /*
        * Duration passed down from client is in seconds, converted into decimal break down before being saved. (/ 3600)
        */
        public decimal Duration { get; set; }

        /*
         * SourceApplication passed down from the teamTimer is the intended source (EG 0), any timesheet created with timers get source modified after the fact.
         */
        public int SourceApplication { get; set; }

        public override Transaction TransactionFromJson()
        {
            Transaction t = base.TransactionFromJson();
            // Seconds become hours rounded to two places, for example 5400 / 3600 = 1.5 and 1000
            // gives 0.28.
            t.Units = Math.Round((Duration / 3600), 2);
            t.SourceApplication = SourceApplication;
            return t;
        }

        /// <summary>
        /// Only the fields listed here are copied; a null staff or task becomes 0.
        /// </summary>
        public static TimerTimesheetJson ToJson(Transaction transaction)
        {
            return new TimerTimesheetJson {
                Units = transaction.Units,
                Staff_Id = transaction.StaffId.GetValueOrDefault(),
                ProjectId = transaction.ProjectId,
                StageId = transaction.StageId,
                TaskId = transaction.TaskId.GetValueOrDefault(),
                DateAsInt = transaction.Date.DateToInt(),
                Note = transaction.Note
            };
        }
    }
}
