/*
 * Stores one budgeted rate line for a stage, with budget units, budget amount, total and estimated
 * progress. The line can be narrowed to a task, office, rate variation and staff contact. A second
 * class holds stage-level figures for the same budget fields, keyed by organisation, project,
 * stage and rate type. The entity maps through Entity Framework, and its three Index attributes
 * build one composite index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class TaskRateStaff : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The second argument of each Index attribute sets the column order in IX_TaskRateStaff_1,
        /// so the order is Id, then OrganisationId, then StageId.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_TaskRateStaff_1", 1)]
        public long Id { get; set; }
        [Index("IX_TaskRateStaff_1", 2)]
        public override long OrganisationId { get; set; }
        [Index("IX_TaskRateStaff_1", 3)]
        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }
        public long? TaskId { get; set; }
        public virtual Task Task { get; set; }
        public long RateId { get; set; }
        public virtual Rate Rate { get; set; }
        public long? OfficeId { get; set; }
        public virtual Office Office { get; set; }
        public long? RateVariationId { get; set; }
        public virtual RateVariation RateVariation { get; set; }
        public long? ContactId { get; set; }
        /// <summary>
        /// ForeignKey binds the Staff navigation to ContactId, because the name Staff does not
        /// match the key property by convention.
        /// </summary>
        [ForeignKey("ContactId")]
        public virtual Contact Staff { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal BudgetUnits { get; set; }
        public decimal Total { get; set; }
        public decimal EstimatedProgress { get; set; }
        [MaxLength(500)]
        public string Note { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsTemplate { get; set; }

        [Obsolete("Use TaskAssignProgresses")]
        public virtual ICollection<TaskResourceEstimatedProgress> TaskResourceEstimatedProgresses { get; set; }
        /// <summary>
        /// Computed and not stored; it yields an empty string rather than null when Rate is unset
        /// or not loaded.
        /// </summary>
        [NotMapped]
        public string RateNameDisplay
        {
            get
            {
                return Rate == null ? "" : Rate.Name;
            }
        }

        /// <summary>
        /// Not stored in the database.
        /// </summary>
        [NotMapped]
        public bool Delete { get; set; }
    }

    /// <summary>
    /// A flat set of stage figures that adds ProjectId, RateTypeId and a separate StaffTotal to the
    /// entity's budget fields.
    /// </summary>
    public class TaskRateStaffStageSummary
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long RateTypeId { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal BudgetUnits { get; set; }
        public decimal Total { get; set; }
        public decimal StaffTotal { get; set; }
    }
}
