/*
 * Records one staff member's progress estimate for a stage as a database entity. It is scoped by
 * OrganisationId, tied to a project and a stage, and carries audit fields for who created or last
 * changed it and when. Project and Stage are virtual navigation properties that match ProjectId
 * and StageId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A staff member's estimate of how far a stage has progressed (percent), with a note.
    /// </summary>
    public class StageEstimatedProgress : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Identity generation means the database assigns Id on insert, so a new object keeps 0
        /// until saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public decimal Progress { get; set; }
        public long StaffId { get; set; }
        public string Note { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Project Project { get; set; }
        public virtual Stage Stage { get; set; }
    }
}
