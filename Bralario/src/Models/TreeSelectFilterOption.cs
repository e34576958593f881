/*
 * Filter option holding a list of selected ids. Unlike the multi-select option, it keeps no
 * parallel list of values.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class TreeSelectFilterOption : FilterOption
    {
        public TreeSelectFilterOption() {
            SelectedIds = new List<long>();
            FilterType = Constants.FilterTypes.TreeSelect;
        }

        public TreeSelectFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) {
            SelectedIds = new List<long>();
            FilterType = Constants.FilterTypes.TreeSelect;
        }

        public List<long> SelectedIds { get; set; }

        public override bool HasValue
        {
            get
            {
                // True once any id is selected. The list is created empty in both constructors, so
                // a new object reports false instead of failing.
                return SelectedIds.Count > 0;
            }
        }
    }
}
