/*
 * Pairs one timer timesheet with a list of staff ids; both start initialised, and Timesheet is a
 * public field rather than a property.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class TeamTimerTimesheetJson
    {
        public List<long> StaffIdList { get; set; } = new List<long>();
        public TimerTimesheetJson Timesheet = new TimerTimesheetJson();
        public int SourceApplication { get; set; }
    }
}
