/*
 * Holds the search criteria for the overtime list. It extends FilterCriteria with fields for Id,
 * Name and the audit fields. The constructor adds an Active single-select filter and sets it up
 * ahead of time, so a new criteria object starts out filtered to active overtimes.
 */
using System;
using System.Linq;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.Constants;

namespace Bralario.Models
{
    public class OvertimesCriteria : FilterCriteria
    {
        public Int64? Id { get; set; }

        public string Name { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public OvertimesCriteria()
        {
            this.FilterOptions.Add(new SingleSelectFilterOption(FilterOptionNames.Overtime.Active, 300));

            // The option is found again by its entity type after being added. If it is found, it
            // is given SelectedId 1 and a matching applied tag, so the filter is both applied and
            // shown from the start.
            var f = this.FilterOptions.Where(fo => fo.EntityType == FilterOptionNames.Overtime.Active).FirstOrDefault();

            if (f != null)
            {
                var so = (SingleSelectFilterOption)f;
                so.SelectedId = 1;
                so.AppliedFilterTags.Add(new AppliedFilterTag()
                {
                    EntityId = 1,
                    EntityType = FilterOptionNames.Overtime.Active,
                    FilterName = "Active: Active",
                    FilterType = FilterTypes.SingleSelect
                });
            }
        }
    }
}
