/*
 * Holds a bulk request that allocates staff to a project stage over a date range, plus a small
 * rate-to-staff pair. ValidateRequest checks the rules in a fixed order and throws a
 * ValidationException at the first one that fails, so each call reports only one problem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models.Api.v3
{
	public class BulkStaffRateAllocationRequestJson
	{
		public long OrganisationId { get; set; }
		public long ProjectId { get; set; }
		public long StageId { get; set; }
		public string StageName { get; set; }
		public List<long> StaffIds { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		/// <summary>
		/// ValidateRequest does not check these integer dates, and nothing here derives them from
		/// StartDate and EndDate.
		/// </summary>
		public int StartDateAsInt { get; set; }
		public int EndDateAsInt { get; set; }
		public long? TeamId { get; set; }
		public long? UserJobQueueId { get; set; }
		public WellKnownConstants.BulkResourceStaffType BulkResourceStaffType { get; set; }

		public void ValidateRequest()
		{
			// An id of zero counts as missing.
			if (ProjectId == 0)
			{
				throw new ValidationException(Strings.XYZIsRequired.FormatString("ProjectId"));
			}
			if (StageId == 0)
			{
				throw new ValidationException(Strings.XYZIsRequired.FormatString("StageId"));
			}
			// A date counts as missing when it is null or equal to DateTime.MinValue.
			if (StartDate == null || StartDate == DateTime.MinValue)
			{
				throw new ValidationException(Strings.XYZIsRequired.FormatString("StartDate"));
			}
			if (EndDate == null || EndDate == DateTime.MinValue)
			{
				throw new ValidationException(Strings.XYZIsRequired.FormatString("EndDate"));
			}
			// Equal start and end dates pass, so a one-day range is allowed.
			if (StartDate > EndDate)
			{
				throw new ValidationException("Start date cannot be greater than end date");
			}
			// Which extra field is required depends on the staff type. SelectAllTeamStaff needs a
			// TeamId that is not zero, and SelectFromAddAndCustomiseTeam needs a non-empty
			// StaffIds list. Other types need neither.
			if (BulkResourceStaffType == WellKnownConstants.BulkResourceStaffType.SelectAllTeamStaff
			    && (TeamId == null || TeamId == 0))
			{
				throw new ValidationException("TeamId is required for resourcing all team staff");
			}
			if (BulkResourceStaffType == WellKnownConstants.BulkResourceStaffType.SelectFromAddAndCustomiseTeam
			    && (StaffIds == null || StaffIds.Count == 0))
			{
				throw new ValidationException("StaffIds list is required for resourcing from Add & Customise team");
			}
		}
	}
	
	public class StaffRateAllocationPairModel
	{
		public long RateId { get; set; }
		public long StaffId { get; set; }
	}
}
