/*
 * Filter options for choosing staff: organisation, minimum security level and whom they report to.
 * Flags set which extra links and details the selection includes.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
	public class StaffSelectionCriteria : FilterCriteria
	{
		public long OrganisationId { get; set; }
		public int MinSecurityLevel { get; set; }
		public long ReportsToId { get; set; }
		public bool IncludeReportsToContact { get; set; }
		public bool IncludeAllStaffLink { get; set; }
		public bool IncludeOfficeLinks { get; set; }
		public bool IncludeMyStaffLink { get; set; }
		public bool ShowAllStaff { get; set; }
		public bool IsManager { get; set; }
		public bool GetNextUnavailability { get; set; }
	}
}
