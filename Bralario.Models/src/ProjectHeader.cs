/*
 * Lightweight project summaries: ProjectHeader carries identity, status and the phases flag, and
 * ProjectHeaderWithDates adds optional start and end dates and the office.
 */
using System;

namespace Bralario.Models
{
	public class ProjectHeader
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public string Number { get; set; }
		public string Status { get; set; }
		public string TypeName { get; set; }
		public long StatusTypeId { get; set; }
		public bool EnablePhases { get; set; }
	}

	public class ProjectHeaderWithDates : ProjectHeader
	{
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		public string Office { get; set; }
		public long? OfficeId { get; set; }
	}
}
