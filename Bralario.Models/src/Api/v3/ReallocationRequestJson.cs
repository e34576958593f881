using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Instructs the reallocation engine to reallocate resources
    /// </summary>
    public class ReallocationRequestJson
    {
        /// <summary>
        /// The Ids of the Reallocation engine options
        /// </summary>
        /// <remarks>
        /// Valid patterns:
        /// <ul>
        /// <li>RemoveEmptyResourcing = 100</li>
        /// <li>AggregateRateResourcing = 200</li>
        /// <li>RemoveOverUtilisation = 300</li>
        /// <li>ForecastGraphicalView = 250</li>
        /// </ul>
        /// </remarks>
        /// <example type="array">[100, 200, 300, 250]</example>
        public List<int> ReallocateOptionIds { get; set; }

        /// <summary>
        /// The project Ids to reallocate
        /// </summary>
        /// <example type="array">[222370, 222376]</example>
        public List<long> ProjectIds { get; set; }

        /// <summary>
        /// The Id of the current staff to be reallocated
        /// </summary>
        /// <example>51</example>
        public long CurrentStaffId { get; set; }

        /// <summary>
        /// The Id of the current rate to be reallocated
        /// </summary>
        /// <example>345</example>
        public long CurrentRateId { get; set; }

        /// <summary>
        /// The Id of the new staff to be allocated
        /// </summary>
        /// <example>88</example>
        public long NewStaffId { get; set; }

        /// <summary>
        /// The start date to be overriden in the query
        /// </summary>
        public int StartDateInt { get; set; }

        /// <summary>
        /// The end date  to be overriden in the query
        /// </summary>
        public int EndDateInt { get; set; }

        /// <summary>
        /// Resource Summary Id
        /// </summary>
        public long StageResourceSummaryId { get; set; }

        /// <summary>
        /// Creates an instance of the <see cref="ReallocationRequestJson"/> model 
        /// </summary>
        public ReallocationRequestJson()
        {
            // Both lists start out empty so an omitted field reads as no options or no projects
            // rather than null. The date integers use the same yyyymmdd form as other requests.
            ReallocateOptionIds = new List<int>();
            ProjectIds = new List<long>();
        }
    }
}
