/*
 * Holds one stored cost record for a staff contact in an organisation. It keeps the entered
 * inputs, such as package, base, hourly cost, super, hours and rates, alongside the derived costs.
 * Fields marked NotMapped are not persisted: StaffCostExtensions fills OverheadRate, ActualCost,
 * TargetProfit and TargetCharge whenever it recalculates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
	public class StaffCost : BasePracticeModelWithOrganisationId
	{
		public long Id { get; set; }

		[Index("IX_OrganisationId")]
		public override long OrganisationId { get; set; }

		public long ContactId { get; set; }
		public virtual Contact Contact { get; set; }

		[Required]
        [Display(Name = "StaffType", ResourceType = typeof(Strings))]
        public long StaffTypeId { get; set; }

		/// <summary>
		/// Start and End are stored as whole numbers, not dates. An End of 99999999 is what
		/// IsCurrent tests for.
		/// </summary>
		public int Start { get; set; }
		public int End { get; set; }

		[NotMapped]
		public DateTime EffectiveFrom { get; set; }

		[NotMapped]
		public StaffType StaffType { get; set; }

		/// <summary>
		/// How the hourly cost is worked out (see StaffCostExtensions.Calculate): 1 from the annual
		/// package, 2 from the annual base, 4 from the target charge, otherwise from the cost per
		/// hour.
		/// </summary>
		public int CalculateBy { get; set; }

		/// <summary>
		/// Values of CalculateBy.
		/// </summary>
		public enum CostCalculateMethodType
		{
			ByCost = 1
		}
		public decimal AnnualPackage { get; set; }
		public decimal AnnualBase { get; set; }
		public decimal CostPerHour { get; set; }
		public decimal AnnualExtras { get; set; }

		public decimal SuperRate { get; set; }
		public decimal SuperTotal { get; set; }

		public decimal InsuranceRate { get; set; }
		public decimal InsuranceTotal { get; set; }

		public decimal AnnualHours { get; set; }
		public decimal Availability { get; set; }
		public decimal Utilisation { get; set; }

		public decimal Cost { get; set; }
		/// <summary>
		/// Calculate copies ActualCost here for staff types other than 7. For type 7 it instead
		/// reads this value as the input that the other costs are worked back from.
		/// </summary>
		public decimal SetCost { get; set; }

		[NotMapped]
		public decimal OverheadRate { get; set; }
		/// <summary>
		/// The percentage of overhead loading that Calculate applies: 100 adds the full loading, 50
		/// adds half and 0 adds none.
		/// </summary>
		public decimal OverheadAdjustment { get; set; }

		[NotMapped]
		public decimal ActualCost { get; set; }

		[NotMapped]
		public decimal TargetProfit { get; set; }

		[NotMapped]
		public decimal TargetCharge { get; set; }

		/// <summary>
		/// Any End other than 99999999 makes the record locked.
		/// </summary>
		[NotMapped]
		public bool IsCurrent { get { return End == 99999999; } }

		[NotMapped]
		public bool IsLocked { get { return !IsCurrent; } }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
	}
}
