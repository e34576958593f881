/*
 * Filter option where the user picks several ids. SelectedIds carries the choice, SelectedIdNames
 * the matching display text and SelectableValues the choices offered.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete {
    public class MultiSelectFilterOption : FilterOption {
        public MultiSelectFilterOption() : base() { FilterType = Constants.FilterTypes.MultiSelect; }
        public MultiSelectFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Standard) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.MultiSelect; }

        public string SelectableValues { get; set; }
        public List<long> SelectedIds { get; set; }
        public string SelectedIdNames { get; set; }

        public override bool HasValue {
            get {
                // A null list and an empty list both mean the filter is off.
                return SelectedIds != null && SelectedIds.Count > 0;
            }
        }
    }
}
