/*
 * Filter option holding an optional numeric range with two nullable bounds.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ValueFilterOption : FilterOption
    {
        public ValueFilterOption() { FilterType = Constants.FilterTypes.Value; }

        public ValueFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Value; }

        public long? Min { get; set; }
        public long? Max { get; set; }
        public override bool HasValue
        {
            get
            {
                // Either bound alone is enough, and a bound of 0 counts because only nullness is
                // tested; for example, Min 0 with no Max gives true.
                return Min.HasValue || Max.HasValue;
            }
        }
    }
}
