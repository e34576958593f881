using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using NodaTime;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models {
    /// <summary>
    /// Passed in to the "Reports" page as the filter model
    /// </summary>
    public class ReportsCriteria : FilterCriteria {
        public ReportsCriteria() : base()
        {
            // Options are built inline here, with no ResetFilterOptions.
            CriteriaType = 27;
            // AddRange needs the base constructor to leave FilterOptions non-null. These entries
            // are appended after anything already in the list.
            FilterOptions.AddRange(
                new List<FilterOption> {
                    new MultiSelectFilterOption(41,  300), // Category
                    new SingleSelectFilterOption(42, 300), // KpiType
                    new MultiSelectFilterOption(45,  300), // Report Type
                    new SingleSelectFilterOption(43, 300), // Output Format
                    new SingleSelectFilterOption(44, 300), // Output
                    new SingleSelectFilterOption(46, 300),
                    new SingleSelectFilterOption(47, 300),
                    new MultiSelectFilterOption(48,  300), // Report Tags
                    new DateFilterOption(49,         300), // Data Period (From)
                    new DateFilterOption(51,         300), // Data Period (To)
                }
            );
            // Type 46 is always preselected to id 1, with its applied tag, on construction, so a
            // new report search starts filtered by it.
            FilterOption viewType = FilterOptions.Where(fo => fo.EntityType == 46).FirstOrDefault();
            if (viewType != null) {
                var SingleSelectFilterOption = (SingleSelectFilterOption)viewType;
                SingleSelectFilterOption.SelectedId = 1;
                SingleSelectFilterOption.AppliedFilterTags.Add(new AppliedFilterTag { EntityId = 1, EntityType = 46, FilterName = "Popular: Popular", FilterType = Constants.FilterTypes.SingleSelect });
            }
        }

        /// <summary>
        /// This is only populated by the controller from context, and is not passed in from client-side
        /// </summary>
        public string CurrentUserName { get; set; }
        
        /// <summary>
        /// This is only populated by the controller from context, and is not passed in from client-side
        /// </summary>
        public long CurrentUserId { get; set; }

        /// <summary>
        /// This is only populated by the controller from context, and is not passed in from client-side
        /// </summary>
        public long CurrentUserSecurityLevelId { get; set; }

        /// <summary>
        /// This is only populated by the controller from context, and is not passed in from client-side
        /// </summary>
        public long CurrentUserBaseSecurityLevel { get; set; }
    }
}
