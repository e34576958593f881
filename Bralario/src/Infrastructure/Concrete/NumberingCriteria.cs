/*
 * Numbering filter criteria that start with the active-status filter already selected as active,
 * with a matching applied-filter tag named "Active: Active".
 */
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class NumberingCriteria : FilterCriteria
    {
        public string TimeAsString { get; set; }

        public string NumberingType { get; set; }

        public NumberingCriteria()
        {
            
            FilterOptions.Add(new SingleSelectFilterOption((int)WellKnownConstants.ObjectTypes.ActiveStatusModel, 300L));
            // Takes the first option of the active-status entity type and casts it; if
            // FilterOptions already held such an option it gets the selection, and a match that
            // isn't a SingleSelectFilterOption throws InvalidCastException.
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
