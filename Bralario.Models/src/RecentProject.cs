/*
 * Entity that ties a login within an organisation to a project, with a Sequence value, the user
 * name and audit fields. The Project navigation resolves through ProjectId.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class RecentProject : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// This attribute and the one on SynergyLoginId name different indexes, so they form two
        /// single-column indexes rather than one composite index.
        /// </summary>
        [Index("IX_RecentProject_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_RecentProject_2", 2)]
        public long SynergyLoginId { get; set; }
        public string UserName { get; set; }

        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        /// <summary>
        /// Sequence has no ordering or uniqueness rule in this class.
        /// </summary>
        public long Sequence { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
