/*
 * Filter option holding one selected id, with 300 as the default minimum product level.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class SingleSelectFilterOption : FilterOption
    {
        public SingleSelectFilterOption() { FilterType = Constants.FilterTypes.SingleSelect; }

        public SingleSelectFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.SingleSelect; }

        public long SelectedId { get; set; }

        public override bool HasValue
        {
            get
            {
                // Zero, which is the default, and negative ids both count as no selection.
                return SelectedId > 0;
            }
        }
    }
}
