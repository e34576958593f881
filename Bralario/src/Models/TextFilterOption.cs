/*
 * Filter option holding a free-text value.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class TextFilterOption : FilterOption
    {
        public TextFilterOption() { FilterType = Constants.FilterTypes.Text; }
        public TextFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Text; }

        public string Value { get; set; }
        public override bool HasValue
        {
            get
            {
                // Null or empty counts as unset, but text made only of whitespace counts as a
                // value.
                return !string.IsNullOrEmpty(Value);
            }
        }
    }
}
