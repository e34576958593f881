using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// This class contains properties to be used in filtering by range. 
    /// Currently it can be used for date or amounts
    /// </summary>
    public class RangeFilter
    {

        public RangeFilter(string name, bool dateType = false)
        {
            this.Name = name;
            this.Start = null;
            this.End = null;
            this.IsDate = dateType;
        }

        public string Name { get; set; }

        public bool IsDate { get; set; }

        public int? Start { get; set; }

        public int? End { get; set; }

        /// <summary>
        /// The range is valid when either end is missing. It is invalid only when Start is after
        /// End, and equal ends pass.
        /// </summary>
        public bool ValidateRange()
        {
            return !(this.Start != null && this.End != null && this.Start > this.End);
        }

        /// <summary>
        /// Converts Start to DateTime and then to a date string formatted in UTC for elastic search
        /// </summary>
        /// <returns>String</returns>
        public string StartAsDateString(string timeZone = "AUS Eastern Standard Time")
        {
            // A missing Start gives an empty string. Non-date values return the integer as text.
            if (this.Start == null)
                return string.Empty;
            else if (this.IsDate)
            {
                // Start is read as the start of that day in timeZone and converted to UTC.
                var date = ((int)this.Start).IntToDate();
                date = date.EnforceLocalTimeAsUTC(timeZone);
                // Only the seconds are formatted, and ".000Z" is appended, so the bound sits on a
                // whole second.
                return date.ToString("yyyy-MM-ddTHH:mm:ss") + ".000Z";
            }
            else
                return Start.ToString();
        }

        /// <summary>
        /// Converts End to DateTime at the end of that day and then to a date string formatted in UTC for elastic search
        /// </summary>
        /// <returns>String</returns>
        public string EndAsDateString(string timeZone = "AUS Eastern Standard Time")
        {
            // A missing End gives an empty string. Non-date values return the integer as text.
            if (this.End == null)
                return string.Empty;
            else if (this.IsDate)
            {
                var date = ((int)this.End).IntToDate();
                date=date.AddDays(1).AddTicks(-1);       // Add 1 day and subtract 1 tick. Should be equal to the end of this date.
                date = date.EnforceLocalTimeAsUTC(timeZone);
                // ".999Z" is appended so the whole last second of the day falls inside the range.
                return date.ToString("yyyy-MM-ddTHH:mm:ss") + ".999Z";
            }
            else
                return End.ToString();
        }
    }
}
