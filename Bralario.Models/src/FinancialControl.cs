/*
 * Per-organisation set of practice cost and capacity factors that takes effect from a start point
 * held as an integer. Start is the stored column, and EffectiveDate is an unmapped view over it
 * that converts through the IntToDate and DateToInt extension methods, so writing either one
 * changes the other. The composite index IX_FinancialControl_1 orders OrganisationId, then Id,
 * then Start. The decimal fields carry no range checks or derived calculations in this class.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class FinancialControl : BasePracticeModelWithOrganisationId
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_FinancialControl_1", IsUnique = false, Order = 2)]
        public long Id { get; set; }

        [Index("IX_FinancialControl_1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Third column of IX_FinancialControl_1 and the only persisted form of the effective date.
        /// </summary>
        [Index("IX_FinancialControl_1", IsUnique = false, Order = 3)]
        public int Start { get; set; }

        /// <summary>
        /// Each get recomputes the date from Start and each set overwrites Start, so the two stay
        /// in step. How precise the date is depends on what IntToDate and DateToInt keep.
        /// </summary>
        [NotMapped]
        [Display(Name = "EffectiveDate", ResourceType = typeof(Strings))]
        public DateTime EffectiveDate
        {
            get { return Start.IntToDate(); }
            set { Start = value.DateToInt(); }
        }

        [Display(Name = "OverheadFactor", ResourceType = typeof(Strings))]
        public decimal OverheadFactor { get; set; }

        /// <summary>
        /// Labelled with the Superannuation resource key.
        /// </summary>
        [Display(Name = "Superannuation", ResourceType = typeof(Strings))]
        public decimal Super { get; set; }

        [Display(Name = "Insurance", ResourceType = typeof(Strings))]
        public decimal Insurance { get; set; }

        /// <summary>
        /// Labelled with the TargetMargin resource key rather than one matching the property name.
        /// </summary>
        [Display(Name = "TargetMargin", ResourceType = typeof(Strings))]
        public decimal TargetProfit { get; set; }

        [Display(Name = "AvailabilityFactor", ResourceType = typeof(Strings))]
        public decimal AvailabilityFactor { get; set; }

        [Display(Name = "UtilisationFactor", ResourceType = typeof(Strings))]
        public decimal UtilisationFactor { get; set; }

        [Display(Name = "HoursPerWeek", ResourceType = typeof(Strings))]
        public decimal HoursPerWeek { get; set; }

        public decimal HolidayWeeks { get; set; }

        public decimal HolidayLoading { get; set; }

        public decimal PublicHolidayWeeks { get; set; }

        public decimal SickLeaveWeeks { get; set; }

        public decimal LongServiceWeeks { get; set; }

        /// <summary>
        /// Stored as given; this class does not compute it from the other week counts.
        /// </summary>
        public decimal TotalWeeks { get; set; }

        public decimal AvailableWeeks { get; set; }

        public decimal AnnualPracticeCost { get; set; }

        public decimal AnnualStaffSalaries { get; set; }

        public decimal AnnualCasualStaffAllowance { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
