/*
 * Carries the outcome of a staff bulk-assign request: an error flag with message, the two ids, and
 * per-stage resourcing summaries.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class BulkAssignStaffResponseJson
	{
		public BulkAssignStaffResponseJson()
		{
			// The summary list starts empty so it serialises as an empty array rather than null.
			StageResourcingSummaries = new List<StageResourcingSummaryJson>();
		}
		public long Id { get; set; }
		public long SplitId { get; set; }
		public bool IsError { get; set; }
		public string Message { get; set; }
		public List<StageResourcingSummaryJson> StageResourcingSummaries { get; set; }
	}
}
