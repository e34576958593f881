/*
 * Extends the shared filter criteria with a published-state choice and keeps a three-entry option
 * list whose Selected flags follow whichever id was last set.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    public class AnnouncementFilterCriteria : FilterCriteria
    {
        private int? _publishedOption = null;

        public AnnouncementFilterCriteria()
        {
            // All starts selected and the id starts null, so an untouched filter is consistent
            // until the setter runs.
            PublishedOptions = new List<ListItemString>() {
                new ListItemString() { Value = "", Text = Strings.All, Selected = true },
                new ListItemString() {Value = "1", Text = Strings.Published },
                new ListItemString() {Value = "2", Text = Strings.Unpublished }
            };
        }

        public int? PublishedOptionId
        {
            get
            {
                return _publishedOption;
            }
            set
            {
                // The field is stored before the loop because the lambda reads it, so the
                // comparison uses the new value.
                _publishedOption = value;
                // int.TryParse sets optionId to 0 on failure, so the "All" option is matched by id 0. A
                // null id defaults to 1 and selects Published, not All.
                PublishedOptions.ForEach(o =>
                {
                    // Example: setting 2 makes "2" parse to 2, so only Unpublished is selected and
                    // All and Published become false.
                    int optionId = 1;
                    int.TryParse(o.Value, out optionId);
                    o.Selected = _publishedOption.GetValueOrDefault(1) == optionId;
                });
            }
        }

        /// <summary>
        /// Replacing this list does not reselect anything; the selection is only recomputed when
        /// PublishedOptionId is set.
        /// </summary>
        public List<ListItemString> PublishedOptions { get; set; }
    }
}
