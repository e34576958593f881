/*
 * Entity that ties a login within an organisation to a contact, with a Sequence value, the user
 * name and audit fields. The Contact navigation resolves through ContactId.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class RecentContact : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// This attribute and the one on SynergyLoginId name different indexes, so they build two
        /// single-column indexes rather than one composite index.
        /// </summary>
        [Index("IX_RecentContact_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_RecentContact_2", 2)]
        public long SynergyLoginId { get; set; }
        public string UserName { get; set; }

        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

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
