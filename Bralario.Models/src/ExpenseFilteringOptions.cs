using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// a model for setting up the Accounting Sync.
    /// </summary>
    public class ExpenseFilteringOptions
    {
        /// <summary>
        /// Both lists start empty so adding filters needs no null check.
        /// </summary>
        public ExpenseFilteringOptions()
        {
            ProjectPrefixIds = new List<long>();
            ProjectCustomFields = new List<ProjectCustomFieldFilter>();
        }

        /// <summary>
        /// Only with this set is ProjectPrefixIds applied.
        /// </summary>
        public bool FilterByProjectPrefix { get; set; }
        /// <summary>
        /// Gets the staff expense project prefix options.
        /// </summary>
        /// <value> list of project prefix ids eligible for export
        /// </value>
        [Display(Name = "Staff expenses filter project prefixes")]
        public IList<long> ProjectPrefixIds { get; set; }

        /// <summary>
        /// Only with this set is ProjectCustomFields applied.
        /// </summary>
        public bool FilterByProjectCustomField { get; set; }
        public IList<ProjectCustomFieldFilter> ProjectCustomFields { get; set; }
    }
}
