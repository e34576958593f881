/*
 * Stores a named, coloured milestone within a project stage, ordered by Sort and Position, with
 * audit fields. Milestone rows are indexed by OrganisationId, then ProjectId, then Id. A second
 * class describes a relation id placed at an index under a parent relation id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WbsMilestone : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_Milestone_1", 3)]
        public long Id { get; set; }
        [Index("IX_Milestone_1", 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_Milestone_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long Sort { get; set; }
        public int Position { get; set; }
        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        /// <summary>
        /// Unlike WbsPhase.Note, this Note has no MaxLength, so its column length follows the
        /// Entity Framework default.
        /// </summary>
        public string Note { get; set; }
        [MaxLength(10)]
        public string Color { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }

    public class WbsMovement
    {
        public long RelationId { get; set; }
        public long ParentRelationId { get; set; }
        public long Index { get; set; }
    }
}
