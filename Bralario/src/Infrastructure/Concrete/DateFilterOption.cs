/*
 * Date filter option holding a pair of dates, each either as a DateTime or as the integer form
 * exchanged with the client. FilterOptionConverter fills Date1 and Date2 from the integer forms
 * after deserialization.
 */
using System;

namespace Bralario.Infrastructure.Concrete {
    public class DateFilterOption : FilterOption {
        public DateFilterOption() : base() { FilterType = Constants.FilterTypes.Date; }
        public DateFilterOption(int entityType, long minimumProductLevel = Constants.ProductLevels.Standard) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Date; }
        public DateTime? Date1 { get; set; }
        public DateTime? Date2 { get; set; }

        /// <summary>
        /// Sent/Received from client
        /// </summary>
        public int? Date1AsInt { get; set; }

        /// <summary>
        /// Sent/Received from client
        /// </summary>
        public int? Date2AsInt { get; set; }

        public override bool HasValue {
            get {
                // Any one of the four values is enough, so a lone client integer counts as a value
                // even before it is converted to a date.
                return Date1.HasValue || Date2.HasValue || Date1AsInt != null || Date2AsInt != null;
            }
        }
    }
}
