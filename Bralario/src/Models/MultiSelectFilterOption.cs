/*
 * Filter option holding a list of selected ids and a list of matching values. Both lists start
 * empty in either constructor, so HasValue can count ids on a new object.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class MultiSelectFilterOption : FilterOption
    {
        public MultiSelectFilterOption() {
            SelectedIds = new List<long>();
            SelectedValues = new List<string>();
            FilterType = Constants.FilterTypes.MultiSelect;
        }

        public MultiSelectFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) {
            SelectedIds = new List<long>();
            SelectedValues = new List<string>();
            FilterType = Constants.FilterTypes.MultiSelect;
        }

        public List<long> SelectedIds { get; set; }
        public List<string> SelectedValues { get; set; }

        public override bool HasValue
        {
            get
            {
                // Only SelectedIds decides the result, and SelectedValues is not consulted.
                // SelectedIds must not be null when this is read.
                return SelectedIds.Count > 0;
            }
        }
    }
}
