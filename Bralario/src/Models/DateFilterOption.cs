using System;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Date filter, FilterType 3. The filter has a value when either bound is set, so a one-sided
    /// range still counts as applied.
    /// </summary>
    public class DateFilterOption : FilterOption
    {
        /// <summary>
        /// Date1AsInt and Date2AsInt are required to because string to date conversion is culture sensitive
        /// and while posting dates through Ajax - they are converted to different formats and break the app
        /// this issue was solved by seperating the creation and posting - creation of string is culture aware and number formats are independent
        /// so we convert them to numbers - send them through ajax and convert them back
        /// </summary>
        public DateFilterOption() { FilterType = Constants.FilterTypes.Date; }

        public DateFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Date; }

        public DateTime? Date1 { get; set; }
        public int Date1AsInt { get; set; }
        public DateTime? Date2 { get; set; }
        public int Date2AsInt { get; set; }
        public string ComparisonType { get; set; }

        public override bool HasValue
        {
            get
            {
                // Only the nullable dates are checked. The AsInt fields alone do not make the
                // filter count as set.
                return Date1.HasValue || Date2.HasValue;
            }
        }
    }
}
