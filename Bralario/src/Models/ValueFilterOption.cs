/*
 * Numeric filter option holding one decimal Value, which InvoicesCriteria uses for its invoice
 * debt option.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models {
    public class ValueFilterOption : FilterOption {
        public ValueFilterOption() : base() { FilterType = Constants.FilterTypes.Value; }
        public ValueFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Standard) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Value; }

        public string SelectedIdames { get; set; }
        public decimal? Value { get; set; }

        public override bool HasValue {
            get {
                // Null means the filter is off, while zero is a real value, unlike
                // SingleSelectFilterOption, where 0 means unset.
                return Value.HasValue;
            }
        }
    }
}
