/*
 * Earned-value figures arranged as project, then phases, then stages. The project holds a
 * WBDEarnedValuation wrapping its phases, and each phase lists its stages.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class PhaseEarnedValuation : EarnedValuation
    {
        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// No constructor creates these lists, so Stages and Phases stay null until they are
        /// assigned.
        /// </summary>
        public List<StageEarnedValuation> Stages { get; set; }
    }

    public class ProjectEarnedValuation : EarnedValuation
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public bool ShowPhases { get; set; }

        public decimal IPI { get; set; }

        public WBDEarnedValuation WorkbreakdownEarnedValuations { get; set; }
    }

    public class StageEarnedValuation : EarnedValuation
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }

    public class WBDEarnedValuation
    {
        public List<PhaseEarnedValuation> Phases { get; set; }
    }
}
