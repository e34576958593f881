using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Stage dates worked out from a project, phase or task change: the new start and end (null
    /// when nothing could be derived), the stages that moved, and whether the stage itself needs
    /// updating. StageIds starts empty.
    /// </summary>
    public class StageDates
    {
        public StageDates()
        {
            StageIds = new List<long>();
        }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<long> StageIds { get; set; }
        public bool RequireStageUpdate { get; set; }
    }
}
