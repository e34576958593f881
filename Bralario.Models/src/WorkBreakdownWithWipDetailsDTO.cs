using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Work-breakdown view that carries WIP details for each phase and stage.
    /// </summary>
    public class WorkBreakdownWithWipDetailsDTO
    {
        public long ProjectId { get; set; }

        /// <summary>
        /// Indicates whether to show phases on the workbreakdown
        /// </summary>
        public bool ShowPhases { get; set; }

        public IEnumerable<PhaseWithWipDetailsDTO> Phases { get; set; }
        public IEnumerable<StageWithWipDetailsDTO> Stages { get; set; }

        /// <summary>
        /// Single WIP figure held at the project level of this view.
        /// </summary>
        public decimal WIP { get; set; }
    }
}
