using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A project's stages as they stood at one point in time (Project.Snapshot), read by the
    /// draft invoice's pre-billing adjustment. No table, view or service stores or builds
    /// snapshots yet.
    /// </summary>
    public class ProjectSnapshot
    {
        public List<ProjectSnapshotStage> ProjectSnapshotStages { get; set; }
    }

    /// <summary>
    /// One stage of a project snapshot: its fee type (ProjectStageFeeType ids) and how far the
    /// project was complete (percent) when the snapshot was taken.
    /// </summary>
    public class ProjectSnapshotStage
    {
        public long StageId { get; set; }
        public long ProjectFeeTypeId { get; set; }
        public decimal ProjectPercentComplete { get; set; }
    }
}
