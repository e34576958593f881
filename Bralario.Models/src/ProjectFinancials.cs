using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Bralario.Models
{
    /// <summary>
    /// Financial overview of one project; Project holds its name, not an entity.
    /// </summary>
    public class ProjectFinancials
    {
        public long ProjectId { get; set; }

        /// <summary>
        /// Project Name
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Project Has Phases
        /// </summary>
        public bool ProjectPhases { get; set; }

        /// <summary>
        /// ProjectPhases says the project has phases; EnablePhases is a separate switch, and both
        /// are set by callers.
        /// </summary>
        public bool EnablePhases { get; set; }

        /// <summary>
        /// List of phases for grouping
        /// </summary>
        public List<Phase> Phases { get; set; }
    }

}
