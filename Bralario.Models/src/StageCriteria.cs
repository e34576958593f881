using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for stage lists. Null ids mean "any"; ProjectStatusId above zero picks one status and
    /// below zero a group of statuses. ShowActualCosts and ShowProfitGross choose which cost and
    /// profit columns a sort by cost or profit uses.
    /// </summary>
    public class StageCriteria : FilterCriteria
    {
        public bool IncludeTemplates { get; set; }
        public string Name { get; set; }
        public long? ProjectId { get; set; }
        public long? StageId { get; set; }
        public int? ProjectManagerId { get; set; }
        public long ProjectStatusId { get; set; }

        /// <summary>
        /// The group choices of ProjectStatusId (below zero): stages in progress, proposal stages,
        /// or either.
        /// </summary>
        public enum ProjectStatusIdType
        {
            MainBusiness = -1,
            Proposal = -2,
            OneOf = -3
        }
        public long? StatusTypeId { get; set; }
        public int? FeeTypeId { get; set; }
        public int? CostCentreId { get; set; }
        public int? DisciplineId { get; set; }
        public int? RateGroupId { get; set; }
        public bool ShowActualCosts { get; set; }
        public bool ShowProfitGross { get; set; }

        /// <summary>
        /// Fee type choices, used to show each stage's fee type name.
        /// </summary>
        public List<ListItemString> FeeTypes { get; set; }
    }
}
