/*
 * An externally exposed resourcing estimate that ties a rate or staff member to a project stage.
 * It holds hours, percentages and an optional date span, and it is built from a ResourcingEstimate
 * model.
 */
using System;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3
{
	public class ResourcingEstimateExternal : BasePracticeModelWithOrganisationId
	{

		public long Id { get; set; }
		/// <summary>
		/// Overrides the base class OrganisationId with a plain auto-property.
		/// </summary>
		public override long OrganisationId { get; set; }

		public long ProjectId { get; set; }

		public long StageId { get; set; }

		public long RateId { get; set; }

		/// <summary>
		/// The nullable members can each be left unset on their own, such as the rate value, the
		/// staff fields, the per-day figures and the dates.
		/// </summary>
		public decimal? RateValue { get; set; }

		public long? RateVariationId { get; set; }

		public long? RateGroupId { get; set; }

		public string RateGroupDescription { get; set; }

		public string RateName { get; set; }

		public decimal Percent { get; set; }

		public decimal Hours { get; set; }

		public string CreatedBy { get; set; }
		
		public DateTime CreatedDate { get; set; }

		public string UpdatedBy { get; set; }

		public DateTime UpdatedDate { get; set; }

		public bool IsCustom { get; set; }

		public long? StaffId { get; set; }

		public string StaffName { get; set; }

		public decimal? StaffPercent { get; set; }

		public decimal? StaffHoursPerDay { get; set; }

		public decimal? HoursPerDay { get; set; }

		public int? NumberOfDays { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		/// <summary>
		/// Matching members are copied by CopyToNew. StaffName is then filled from the related
		/// Staff, and it stays null when the estimate has no Staff.
		/// </summary>
		public static ResourcingEstimateExternal CopyFromModel(ResourcingEstimate model)
		{
			var json = model.CopyToNew<ResourcingEstimateExternal>();
			json.StaffName = model.Staff?.Name;

			return json;
		}

	}
}
