/*
 * Entity linking a share set to one project contact. It records the email used, the time it was
 * sent, an active flag and audit fields. PortalAccessLevel is carried in memory only.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ShareSetProjectContact : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Part of the composite index IX_ShareSetProjectContact_1, with OrganisationId at position
        /// 1 and Id at position 3.
        /// </summary>
        [Index("IX_ShareSetProjectContact_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ShareSetProjectContact_1", 1)]
        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        public long ShareSetId { get; set; }

        public virtual ShareSet ShareSet { get; set; }

        public long ProjectContactId { get; set; }

        public virtual ProjectContact ProjectContact { get; set; }

        /// <summary>
        /// NotMapped, so this value is lost when the entity is reloaded from the database.
        /// </summary>
        [NotMapped]
        public int PortalAccessLevel { get; set; }
        [MaxLength(500)]
        public string Email { get; set; }

        /// <summary>
        /// Null until a send time is recorded.
        /// </summary>
        public DateTime? SentDate { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
