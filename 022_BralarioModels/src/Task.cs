using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one task row.
    /// </summary>
    public class Task : BasePracticeModelWithOrganisationId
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
        [NotMapped]
        public bool BlockElasticChanges { get; set; }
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
        [NotMapped]
        public ICollection<TaskAssign> TaskAssigns { get; set; }
        public virtual List<TaskEstimatedProgress> TaskEstimatedProgresses { get; set; }
        public virtual List<TaskRateStaff> TaskRateStaffs { get; set; }
        public virtual TimesheetTask TimesheetTask { get; set; }
    }
}
