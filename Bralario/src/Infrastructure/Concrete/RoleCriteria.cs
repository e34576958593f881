/*
 * Role filter criteria with type and date fields, which start with the active-status filter
 * selected as active and tagged "Active: Active".
 */
using System;
using System.Linq;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class RoleCriteria : FilterCriteria
    {
        public string Type { get; set; }

        /// <summary>
        /// UpdatedDate and CreatedDate are public fields, not properties, and start null.
        /// </summary>
        public DateTime? UpdatedDate;

        public DateTime? CreatedDate;

        public RoleCriteria()
        {
            FilterOptions.Add(new SingleSelectFilterOption((int)WellKnownConstants.ObjectTypes.ActiveStatusModel, 300L));
            // Picks the first active-status option, so one already in FilterOptions would take the
            // selection; the cast throws InvalidCastException if that option isn't single-select.
            SingleSelectFilterOption filter = (SingleSelectFilterOption)FilterOptions
                .Where(fo => fo.EntityType == (int)WellKnownConstants.ObjectTypes.ActiveStatusModel)
                .FirstOrDefault();
            if (filter != null)
            {
                filter.SelectedId = WellKnownID.ActiveStatus.True;
                filter.AppliedFilterTags.Add(
                    new AppliedFilterTag()
                    {
                        EntityId = WellKnownID.ActiveStatus.True,
                        EntityType = (int)WellKnownConstants.ObjectTypes.ActiveStatusModel,
                        FilterName = "Active: Active",
                        FilterType = (int)WellKnownConstants.FilterType.Checkbox
                    }
                );
            }
        }
    }
}
