/*
 * Tree filter option whose selection is a single string of ids rather than a list, with
 * SelectedTreeHtml carrying the rendered tree alongside it.
 */
namespace Bralario.Infrastructure.Concrete {
    public class TreeSelectFilterOption : FilterOption {
        public TreeSelectFilterOption() : base() { FilterType = Constants.FilterTypes.TreeSelect; }
        public TreeSelectFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Professional) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.TreeSelect; }
        public string SelectableValues { get; set; }
        public string SelectedIds { get; set; }
        public string SelectedIdName { get; set; }
        public string SelectedTreeHtml { get; set; }

        public override bool HasValue {
            get {
                // Only null means unset, so an empty string still reports a value, unlike
                // MultiSelectFilterOption, which also checks for an empty list.
                return SelectedIds != null;
            }
        }
    }
}
