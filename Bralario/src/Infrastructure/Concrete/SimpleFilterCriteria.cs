/*
 * Base filter criteria whose new instances start with the active-status filter selected as active,
 * with an applied-filter tag recording that choice.
 */
using System.Linq;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class SimpleFilterCriteria : FilterCriteria
    {
        public SimpleFilterCriteria()
        {

            FilterOptions.Add(new SingleSelectFilterOption((int)WellKnownConstants.ObjectTypes.ActiveStatusModel, 300L));
            // Finds the first option of that entity type, which is the one just added unless an
            // earlier one exists; a match that isn't single-select throws InvalidCastException.
            SingleSelectFilterOption filter = (SingleSelectFilterOption)FilterOptions.Where(fo => fo.EntityType == (int)WellKnownConstants.ObjectTypes.ActiveStatusModel).FirstOrDefault();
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
