/*
 * Text filter option where only TextValue decides whether the filter is active. SelectedTexts,
 * SelectedText and SelectableValues are carried alongside it.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete {
    public class TextFilterOption : FilterOption {
        public TextFilterOption() : base() { FilterType = Constants.FilterTypes.Text; }
        public TextFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Professional) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Text; }

        public string TextValue { get; set; }
        public string SelectableValues { get; set; }
        public List<string> SelectedTexts { get; set; }
        public string SelectedText { get; set; }

        public override bool HasValue {
            get {
                // Text made only of whitespace, such as three spaces, counts as empty, so the
                // filter stays off.
                return !string.IsNullOrWhiteSpace(TextValue);
            }
        }
    }
}
