/*
 * Stores an organisation's named timesheet task category, with a short colour code, active and
 * utilised flags, audit fields and the Task rows linked to it. Its composite index puts
 * OrganisationId first and Id third.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class TimesheetTask : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_TimesheetTask_1", 3)]
        public long Id { get; set; }
        [Index("IX_TimesheetTask_1", 1)]
        public override long OrganisationId { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        /// <summary>
        /// The colour value is capped at 10 characters in the database.
        /// </summary>
        [MaxLength(10)]
        public string Color { get; set; }
        public bool IsActive { get; set; }
        public bool IsUtilised { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<Task> Tasks { get; set; }
    }
}
