/*
 * Entity Framework entity for one task in a project's work breakdown. It is tied to an
 * organisation and a project, and optionally to a stage, milestone, timesheet task, expense type
 * and rate. Mapped columns hold scheduling, budget and audit values. The unmapped members build
 * display text from related entities, so their output depends on those navigation properties being
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WbsTask : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_Task_1 uses the same organisation, project, id column order as the stage index.
        /// </summary>
        [Index("IX_Task_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Overriding the inherited id lets the index attribute sit on it here, making it the first
        /// column of IX_Task_1.
        /// </summary>
        [Index("IX_Task_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_Task_1", 2)]
        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }
        public long Sort { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Computed on each read and never stored. The dotted form needs Stage to be populated, and
        /// also Stage.Phase when PhaseId has a value.
        /// </summary>
        [NotMapped]
        public string Number
        {
            get
            {
                // Dotted number such as "2.3.4" (phase.stage.task), or "3.4" without a phase. A task
                // with no stage, or whose stage is not loaded, returns its own position only.
                if (this.Stage == null)
                    return Position.ToString();
                return this.Stage.PhaseId.HasValue ? Stage.Phase.Position.ToString() + "."
                    + Stage.Position.ToString() + "." + Position.ToString() : Stage.Position.ToString() + "." + Position.ToString();
            }
        }
        
        /// <summary>
        /// Null when the task sits directly under the project rather than under a stage; Number
        /// then returns only Position.
        /// </summary>
        public long? StageId { get; set; }
        public virtual WbsStage Stage { get; set; }
        public long? MilestoneId { get; set; }
        public virtual Milestone Milestone { get; set; }
        public long? TimesheetTaskId { get; set; }
        public virtual TimesheetTask TimesheetTask { get; set; }
        public long? ExpenseTypeId { get; set; }
        public virtual ExpenseType ExpenseType { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        public string Note { get; set; }
        [MaxLength(10)]
        public string Color { get; set; }
        public decimal CompletePercent { get; set; }
        public long? RateId { get; set; }
        public virtual Rate Rate { get; set; }
        public long? RateVariationId { get; set; }
        public virtual RateVariation RateVariation { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool BlockAllDays { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal BudgetUnits { get; set; }
        /// <summary>
        /// Not persisted, so a value set here is not saved and is absent after loading from the
        /// database.
        /// </summary>
        [NotMapped]
        public string Tags { get; set; }
        public bool IsActive { get; set; }
        public bool IsUtilised { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual ICollection<Contact> Staff { get; set; }
        public virtual ICollection<TaskEstimatedProgress> TaskEstimatedProgresses { get; set; }
        /// <summary>
        /// Both display properties return an empty string rather than null when the related entity
        /// is absent or not loaded.
        /// </summary>
        [NotMapped]
        public string RateNameDisplay { get { return this.Rate == null ? "" : this.Rate.Name; } }
        [NotMapped]
        public string ExpenseTypeNameDisplay { get { return this.ExpenseType == null ? "" : this.ExpenseType.Name; } }
    }
}
