/*
 * Maps a stage resourcing summary to a database table through Entity Framework attributes. It
 * links a project, a stage, an optional staff member and a rate, and holds allocated hours,
 * utilisation and audit fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class StageResourcingSummary : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The database generates Id on insert, so a value set before saving is not used.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// OrganisationId and StageId share one composite index, with OrganisationId as its first
        /// column.
        /// </summary>
        [Index("IX_StageResourcingSumamry_1", 1)]
        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        [Index("IX_StageResourcingSumamry_1", 2)]
        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }

        /// <summary>
        /// Nullable, so the link to a staff member is optional, while RateId is required.
        /// </summary>
        public long? StaffId { get; set; }
        public virtual Contact Staff { get; set; }

        public long RateId { get; set; }
        public virtual Rate Rate { get; set; }

        public decimal AllocatedHours { get; set; }

        public decimal PercentUtilisation { get; set; }

        public virtual ICollection<ResourcingEstimate> ResourcingEstimates { get; set; }

        /// <summary>
        /// CreatedBy and UpdatedBy are limited to 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
