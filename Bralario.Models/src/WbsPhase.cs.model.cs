/*
 * Stores a named project phase with a colour, active and default flags, Sort and Position values,
 * and audit fields. Rows are indexed by OrganisationId, then ProjectId, then Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WbsPhase : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_Phase_1", 3)]
        public long Id { get; set; }
        [Index("IX_Phase_1", 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_Phase_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long Sort { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Not stored. The displayed number is Position as text, so a Position of 3 yields "3", and
        /// Sort plays no part.
        /// </summary>
        [NotMapped]
        public string Number
        {
            get
            {
                return this.Position.ToString();
            }
        }
        [MaxLength(100)]
        public string Name { get; set; }
        /// <summary>
        /// The phase note is capped at 1000 characters, while WbsMilestone leaves its note
        /// uncapped.
        /// </summary>
        [MaxLength(1000)]
        public string Note { get; set; }
        [MaxLength(10)]
        public string Color { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
