/*
 * Filter option for one chosen id, with Professional rather than Standard as the default minimum
 * product level.
 */
namespace Bralario.Infrastructure.Concrete {
    public class SingleSelectFilterOption : FilterOption {
        public SingleSelectFilterOption() : base() { FilterType = Constants.FilterTypes.SingleSelect; }
        public SingleSelectFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Professional) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.SingleSelect; }

        public string SelectableValues { get; set; }
        public long SelectedId { get; set; }
        public string SelectedIdName { get; set; }

        public override bool HasValue {
            get {
                // Zero is the unset value, so id 0 can never act as a real filter; the defaults
                // set in ProjectCriteria and ReportsCriteria use id 1.
                return SelectedId != 0;
            }
        }
    }
}
