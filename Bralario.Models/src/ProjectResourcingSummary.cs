using Bralario.L10n;
using Bralario.Models.Abstract;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
	/// <summary>
	/// Stored allocation of a staff member and rate to a project, discriminated by OrganisationId.
	/// </summary>
	public class ProjectResourcingSummary : BasePracticeModelWithOrganisationId
	{
		/// <summary>
		/// The system generated ID
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// This entity is discriminated by OrganisationId
		/// </summary>
		public override long OrganisationId { get; set; }

		/// <summary>
		/// The project ID this record is for
		/// </summary>
		public long ProjectId { get; set; }
		public virtual Project Project { get; set; }

		/// <summary>
		/// The staff member record this record is for
		/// </summary>
		public long? StaffId { get; set; }
		public virtual Contact Staff { get; set; }

		/// <summary>
		/// The hourly rate ID this record is using
		/// </summary>
		public long? RateId { get; set; }
		public virtual Rate Rate { get; set; }

		/// <summary>
		/// the number of hours allocated to the project
		/// </summary>
		public decimal AllocatedHours { get; set; }

		/// <summary>
		/// AllocatedHours as a percentage of the total weekly hours for a given staff member
		/// </summary>
		public decimal PercentUtilisation { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }

		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }

		public DateTime UpdatedDate { get; set; }

		/// <summary>
		/// The NotMapped fields are not stored; they are filled for display after loading.
		/// </summary>
		[NotMapped]
		public string RateName { get; set; }

		[NotMapped]
		public string StaffImageUrl { get; set; }

		[NotMapped]
		public string StaffName { get; set; }
	}

	/// <summary>
	/// Flattened read model of a resourcing summary; unlike the entity, RateId is not nullable
	/// here.
	/// </summary>
	public class ProjectResourcingSummaryView : BasePracticeModelWithOrganisationId, IResourcingSummary
	{
		public long Id { get; set; }
		public override long OrganisationId { get; set; }
		public long ProjectId { get; set; }
		public long? StaffId { get; set; }
		public string StaffName { get; set; }

		public string StaffEmail { get; set; }
		public string StaffImageUrl { get; set; }
		public long RateId { get; set; }
		public string RateName { get; set; }
		public decimal AllocatedHours { get; set; }
		/// <summary>
		/// Utilisation is a fraction where 1 means fully used.
		/// </summary>
		public decimal Utilisation { get; set; }
		/// <summary>
		/// Converts the fraction to a whole percentage: 0.456 gives 46. Math.Round on decimal
		/// rounds halves to even, so 0.125 gives 12, not 13.
		/// </summary>
		public decimal PercentUtilisation { get { return Math.Round(Utilisation * 100m); } }
		public bool IsOverAllocated { get; set; }
		public decimal RateValue { get; set; }
		public DateTime? StartDate { get ; set; }
		public DateTime? EndDate { get; set; }
		public List<RatewiseStaffAllocationSummary> RatewiseStaffAllocationSummaries { get; set; }
	}

	/// <summary>
	/// Per-rate breakdown of one staff member's allocation.
	/// </summary>
	public class RatewiseStaffAllocationSummary
	{
		public long RateId { get; set; }
		public decimal Utilisation { get; set; }
		public decimal AllocatedHours { get; set; }
	}
}
