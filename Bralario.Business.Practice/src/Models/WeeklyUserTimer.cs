/*
 * Holds one row of a weekly timer view for a project, stage and task. It carries parallel lists of
 * daily hours, date strings and day numbers, plus the id of any timesheet it was applied to.
 * AppliedToTimesheet is derived from that id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Business.Practice.Models
{
    public class WeeklyUserTimer
    {
        /// <summary>
        /// The lists are created empty, so callers can add to them straight away without null
        /// checks.
        /// </summary>
        public WeeklyUserTimer()
        {
            this.DatesInWeek = new List<string>();
            this.DaysInWeek = new List<int>();
            this.DailyHours = new List<decimal>();
        }
        public string Id { get; set; }
        public string GroupId { get; set; }

        public long ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public long TaskId { get; set; }
        public string TaskName { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// These three lists are meant to be read position by position. Nothing in this class keeps
        /// them the same length.
        /// </summary>
        public List<decimal> DailyHours { get; set; }
        public List<string> DatesInWeek { get; set; }
        public List<int> DaysInWeek { get; set; }

        public long TimesheetId { get; set; }

        /// <summary>
        /// Entity Framework ignores this property. It is true exactly when TimesheetId is non-zero,
        /// so the default id of 0 gives false.
        /// </summary>
        [NotMapped]
        public bool AppliedToTimesheet
        {
            get
            {
                if (TimesheetId != 0 )
                {
                    return true;
                }
                else
                {
                    return false;
                }
              
            }  
        }

    }
}
