using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    /// <summary>
    /// A task of a project stage: its name, dates, completion, who is assigned and its budget by
    /// rate and staff (TaskRateStaffs). Its dates move with its stage's unless completed
    /// (IElasticChild).
    /// </summary>
    public class Task : BasePracticeModelWithOrganisationId, IElasticChild
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? OfficeId { get; set; }
        public long Sort { get; set; }
        public int Position { get; set; }
        public long StageId { get; set; }
        public long? MilestoneId { get; set; }
        public long? TimesheetTaskId { get; set; }
        public long? ExpenseTypeId { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public string Color { get; set; }
        public decimal CompletePercent { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? CompletedDate { get; set; }
        public bool BlockAllDays { get; set; }
        public bool IsActive { get; set; }
        public bool IsUtilised { get; set; }
        public bool ExcludeFromUtilisation { get; set; }
        public bool MigrationBudgetCreatedTask { get; set; }
        public decimal BudgetEstimate { get; set; }
        public string List { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsTemplate { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// A completed task keeps its dates when its stage's dates move.
        /// </summary>
        [NotMapped]
        public bool BlockElasticChanges
        {
            get { return CompletedDate.HasValue; }
        }

        /// <summary>
        /// A task stretches with its stage (it has no fixed length).
        /// </summary>
        [NotMapped]
        public bool FixedDuration
        {
            get { return false; }
        }

        [NotMapped]
        public int ElasticChildType
        {
            get { return (int)WellKnownConstants.ElasticChildType.Time; }
        }
        [NotMapped]
        public bool Delete { get; set; }
        public virtual ExpenseType ExpenseType { get; set; }
        public virtual List<Note> Notes { get; set; }
        [NotMapped]
        public string Number { get; set; }
        public virtual Office Office { get; set; }
        public virtual Project Project { get; set; }
        [NotMapped]
        public List<TaskAssign> Staff { get; set; }
        public virtual Stage Stage { get; set; }
        [NotMapped]
        public string Tags { get; set; }
        /// <summary>
        /// The staff assigned to the task (Staff, as the services fill it).
        /// </summary>
        [NotMapped]
        public ICollection<TaskAssign> TaskAssigns
        {
            get { return Staff; }
        }
        public virtual List<TaskEstimatedProgress> TaskEstimatedProgresses { get; set; }
        public virtual List<TaskRateStaff> TaskRateStaffs { get; set; }
        public virtual TimesheetTask TimesheetTask { get; set; }
    }
}
