/*
 * Filter criteria for a staff rate summary. Setting RateId or RateOptions marks each option
 * Selected when its Value parses to the chosen rate id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class StaffRateSummaryCriteria : FilterCriteria
    {
        public enum ActiveOptionsValues
        {
            Inactive = 0,
            Active = 1,
            All = 2
        }

        private long? rateId = null;
        private List<ListItemString> rateOptions = null;

        public new long? RateId
        {
            get { return rateId; }
            set
            {
                rateId = value;
                UpdateSelectedRateOption();
            }
        }

        public new List<ListItemString> RateOptions
        {
            get
            {
                // Returns an empty list that is not stored when none has been set.
                return rateOptions ?? new List<ListItemString>();
            }
            set
            {
                rateOptions = value;
                UpdateSelectedRateOption();
            }
        }

        private void UpdateSelectedRateOption()
        {
            if (rateOptions != null)
            {
                rateOptions.ForEach(o =>
                {
                    // TryParse leaves rId at 0 on failure, so an unparseable option matches a null
                    // RateId.
                    long rId;
                    long.TryParse(o.Value, out rId);
                    o.Selected = rateId.GetValueOrDefault(0) == rId;
                });
            }
        }
    }
}
