using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The span of a stage's tasks after the stage moved (null when no task has that date) and
    /// the tasks that were moved. TaskIds starts empty.
    /// </summary>
    public class TaskDates
    {
        public TaskDates()
        {
            TaskIds = new List<long>();
        }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<long> TaskIds { get; set; }
    }
}
