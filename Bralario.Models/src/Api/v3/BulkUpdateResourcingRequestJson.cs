/*
 * Two plain data shapes. The request names a rate and the old and new project, stage and staff
 * ids. Each week detail gives a year, a week number, new hours, split data, an integer date range
 * and linked estimate ids.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class BulkUpdateResourcingRequestJson
	{
		public long RateId { get; set; }
		public long OldProjectId { get; set; }
		public long NewProjectId { get; set; }
		public long OldStageId { get; set; }
		public long NewStageId { get; set; }
		public long OldStaffId { get; set; }
		public long NewStaffId { get; set; }
		/// <summary>
		/// No constructor creates this list, so it stays null unless the caller or the deserialiser
		/// fills it.
		/// </summary>
		public List<BulkUpdateResourcingWeekDetails> WeekDetails { get; set; }
	}
	
	public class BulkUpdateResourcingWeekDetails
	{
		public int Year { get; set; }
		public int WeekNo { get; set; }
		public decimal NewHours { get; set; }
		public bool IsSplit { get; set; }
		public int SplitId { get; set; }
		public int StartDateInt { get; set; }
		public int EndDateInt { get; set; }
		public IList<long> ResourceEstimateIds { get; set; }
		public long StageResourceSummaryId { get; set; }
	}
}
