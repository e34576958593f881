using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// a model for setting up the Accounting Sync.
    /// </summary>
    public class BillFilteringOptions
    {
        /// <summary>
        /// Lists start empty so a filter flag can be switched on before any ids are added.
        /// </summary>
        public BillFilteringOptions()
        {
            CostCentreIds = new List<long>();
            DisciplineIds = new List<long>();
        }

        /// <summary>
        /// Only with this set is CostCentreIds applied; the list alone does nothing.
        /// </summary>
        public bool FilterByCostCentre { get; set; }
        /// <summary>
        /// Gets the Billable cost centres eligible to be exported.
        /// </summary>
        /// <value> list of cost centre ids for cost centres eligible for export
        /// </value>
        [Display(Name = "Bill filter cost centre")]
        public IList<long> CostCentreIds { get; set; }

        /// <summary>
        /// Only with this set is DisciplineIds applied.
        /// </summary>
        public bool FilterByDiscipline { get; set; }
        /// <summary>
        /// Gets the Billable disciplines eligible to be exported.
        /// </summary>
        /// <value> list of discipline ids for disciplines eligible for export
        /// </value>
        [Display(Name = "Bill filter discipline")]
        public IList<long> DisciplineIds { get; set; }
    }
}
