/*
 * Holds a project's work breakdown: phase and stage lists, construction cost figures, and flags
 * for phases, a flat layout, conversion and dismissed help messages and videos.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class WorkBreakdownStructure
    {
        /// <summary>
        /// Starts both lists empty and ProjectConstructionCosts as a zeroed object, so callers can
        /// add to them or read them without null checks.
        /// </summary>
        public WorkBreakdownStructure()
        {
            this.Phases = new List<Phase>();
            this.Stages = new List<Stage>();
            this.ProjectConstructionCosts = new ProjectConstructionCosts();
        }

        public bool ProjectPhases { get; set; }
        public bool EnablePhases { get; set; }

        /// <summary>
        /// True if the project has no project structur elements
        /// </summary>
        public bool IsFlat { get; set; }

        public bool WbsEditHeaderMessageDismissed { get; set; }
        public bool WbsVideoDismissed { get; set; }
        public bool Converting { get; set; }
        public ProjectConstructionCosts ProjectConstructionCosts { get; set; }
        public List<Phase> Phases { get; set; }
        public List<Stage> Stages { get; set; }

        public long ProjectStatusTypeId { get; set; }
    }

    public class ProjectConstructionCosts
    {
        public decimal ConstructionTotalValue { get; set; }
        public decimal ConstructionTotalVariations { get; set; }
        public decimal ConstructionPercent { get; set; }
        public decimal ConstructionFee { get; set; }
        /// <summary>
        /// Nullable, so it has three states: null when no choice has been made, and true or false
        /// once set.
        /// </summary>
        public bool? ConstructionFeeAllocateToCompleteStages { get; set; }
    }
}
