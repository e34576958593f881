/*
 * Database entity for a phase of a project, scoped to an organisation and optionally to an office,
 * owning a collection of stages. Besides its stored columns it holds many nullable earned-value
 * style measures. Number, Delete, DependencyType, Predecessor and Successors are NotMapped, so
 * they exist only in memory. As an IDependencyItem, a phase can take part in dependency links.
 */
using Bralario.L10n;
using Bralario.Models.Abstract;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Phase : BasePracticeModelWithOrganisationId, IDependencyItem
    {
        /// <summary>
        /// Sets the in-memory Delete flag to false, so a newly built Phase always starts out not
        /// marked for deletion.
        /// </summary>
        public Phase()
        {
            Delete = false;
        }

        /// <summary>
        /// Id is the third key column of IX_Phase_1, after OrganisationId and ProjectId, which is
        /// the same layout the Milestone entity uses.
        /// </summary>
        [Index("IX_Phase_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_Phase_1", 1)]
        public override long OrganisationId { get; set; }
        public long? OfficeId { get; set; }
        public virtual Office Office { get; set; }
        [Index("IX_Phase_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long Sort { get; set; }
        /// <summary>
        /// Position is an int kept apart from the long Sort; nothing here ties the two together, so
        /// each must be set on its own.
        /// </summary>
        public int Position { get; set; }
        public bool IsTemplate { get; set; }
        /// <summary>
        /// Number is not stored, so it is null on a phase loaded from the database until a caller
        /// fills it.
        /// </summary>
        [NotMapped]
        public string Number { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }

        [MaxLength(1000)]
        public string Note { get; set; }
        [MaxLength(10)] 
        public string Color { get; set; }
        public virtual ICollection<Stage> Stages { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Delete is not stored; it only marks a phase in memory and does not by itself remove the
        /// row.
        /// </summary>
        [NotMapped]
        public bool Delete { get; set; }
        /// <summary>
        /// DependencyType is the fixed value 2 for every phase and is never written to the
        /// database.
        /// </summary>
        [NotMapped]
        public int DependencyType => 2;        
        /// <summary>
        /// Every measure from here down is a nullable column, so any of them can be null, and sums
        /// or ratios over them must allow for that.
        /// </summary>
        public decimal? BudgetAtCompletion { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? ActualCostPercentage { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? EstimatedValuePercentage { get; set; }
        public decimal? PlannedValue { get; set; }
        public decimal? PlannedValuePercentage { get; set; }
        public decimal? CPI { get; set; }
        public decimal? SPI { get; set; }
        public decimal? CostVariance { get; set; }
        public decimal? CostVariancePercentage { get; set; }
        public decimal? ScheduleVariance { get; set; }
        public decimal? ScheduleVariancePercentage { get; set; }
        public decimal? EstimatedCostAtCompletion { get; set; }
        public decimal? EstimatedCostToComplete { get; set; }
        public decimal? InvoicedValuePercentage { get; set; }
        public decimal? CostRecovery { get; set; }
        public decimal? CostRecoveryPercentage { get; set; }
        public int? PlannedDuration { get; set; }
        public int? EstimatedDuration { get; set; }
        public DateTime? EstimatedCompletionDate { get; set; }
        public int? EstimatedDurationVariance { get; set; }
        public int? EarnedSchedule { get; set; }
        public int? ActualTime { get; set; }
        public decimal? ActualTimePercentage { get; set; }
        public int? EarnedScheduleVariance { get; set; }
        public decimal? EarnedScheduledVariancePercentage { get; set; }
        public decimal? NetEarnedValue { get; set; }
        public decimal? NetEarnedValuePercentage { get; set; }
        public decimal? NetPlannedValue { get; set; }
        public decimal? NetPlannedValuePercentage { get; set; }
        public decimal? ForecastResourceValue { get; set; }
        
        public decimal? ForecastBudgetVariance { get; set; }
        public decimal? BudgetValueStaffRatesOnly { get; set; }
        public decimal? TransactionValueTimesheetOnly { get; set; }
        
        /// <summary>
        /// Predecessor and Successors are not stored, so they are null on a loaded phase until a
        /// caller sets them.
        /// </summary>
        [NotMapped]
        public Dependency Predecessor { get; set; }
        [NotMapped]
        public List<Dependency> Successors { get; set; }
    }
}
