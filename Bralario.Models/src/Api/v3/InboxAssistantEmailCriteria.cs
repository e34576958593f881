/*
 * Filter criteria for querying inbox assistant emails, adding organisation, project, staff,
 * message and filing fields to the inherited FilterCriteria members.
 */
using System;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models.Api.v3
{
	public class InboxAssistantEmailCriteria : FilterCriteria
	{
		public InboxAssistantEmailCriteria()
		{
		}

		/// <summary>
		/// OrganisationId is the only criterion that is not nullable, so it always has a value,
		/// even if that value is zero.
		/// </summary>
		public long OrganisationId { get; set; }
		/// <summary>
		/// The nullable criteria can be left unset instead of being sent as a default such as zero
		/// or false.
		/// </summary>
		public long? ProjectId { get; set; }
		public long? StaffId { get; set; }
		public string StaffEmailAddress { get; set; }
		public string InternetMessageId { get; set; }
		public string Subject { get; set; }
		public DateTime? EmailDate { get; set; }
		public string ThreadId{ get; set; }
		public bool? IsHighConfidence { get; set; }
		public InboxAssistantEmailStatuses? Status { get; set; }
		public bool? IsFiled{ get; set; }
		public InboxAssistantFilingProgress? FilingProgress { get; set; }
		public InboxAssistantGrouping? Grouping { get; set; }
	}
}
