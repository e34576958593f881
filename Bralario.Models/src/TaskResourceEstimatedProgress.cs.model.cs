/*
 * Stores a progress value recorded for one staff contact against one TaskRateStaff line within a
 * project, along with audit fields. The class is marked obsolete, and TaskRateStaff points to the
 * same replacement. Its composite index puts OrganisationId first, ProjectId second and Id third.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    [Obsolete("Use TaskAssignProgresses")]
    public class TaskResourceEstimatedProgress : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_TaskResourceEstimatedProgress_1", 3)]
        public long Id { get; set; }
        [Index("IX_TaskResourceEstimatedProgress_1", 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_TaskResourceEstimatedProgress_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long TaskRateStaffId { get; set; }
        public virtual TaskRateStaff TaskRateStaff { get; set; }
        public decimal Progress { get; set; }
        /// <summary>
        /// StaffId is required here, while TaskRateStaff keeps its contact link optional.
        /// </summary>
        public long StaffId { get; set; }
        public virtual Contact Staff { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
