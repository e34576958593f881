/*
 * Carries the options for building a project's work breakdown: the view, staff, rate, lists of
 * stage ids, whether to show completed items, and filter options.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// This class helps the service to build our WorkBreakdownDTO correctly
    /// </summary>
    public class WorkbreakdownDetailsRequest
    {
        /// <summary>
        /// Sets StaffId and RateId to 0 rather than null, CommandType to 1 and ShowCompleted to
        /// true, and gives each list an empty instance. ProjectId and CurrentView keep their
        /// defaults of 0 and null.
        /// </summary>
        public WorkbreakdownDetailsRequest()
        {
            StaffId = 0;
            CommandType = 1;
            RateId = 0;
            RequiredStageIds = new List<long>();
            ResourceStageIds = new List<long>();
            ShowCompleted = true;
            FilterOptions = new List<FilterOption>();
        }
        public long ProjectId { get; set; }
        public string CurrentView { get; set; }
        public long? StaffId { get; set; }
        public int CommandType { get; set; }
        public long? RateId { get; set; }
        public IList<long> RequiredStageIds { get; set; }
        public IList<long> ResourceStageIds { get; set; }
        public bool ShowCompleted { get; set; }
        public IList<FilterOption> FilterOptions { get; set; }
    }
}
