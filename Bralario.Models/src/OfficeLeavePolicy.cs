/*
 * A persisted link that assigns a leave policy, and a leave task, to an office within an
 * organisation. Each side is kept both as a key and as a virtual navigation property, with
 * creation and update stamps.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;

namespace Bralario.Models
{
    public class OfficeLeavePolicy : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is both the identity key and the third column of IX_OfficeLeavePolicy_1, which is
        /// ordered OrganisationId, OfficeId, Id, so the index serves lookups by organisation and by
        /// organisation with office.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_OfficeLeavePolicy_1", Order = 3)]
        public long Id { get; set; }
        [Index("IX_OfficeLeavePolicy_1", Order = 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_OfficeLeavePolicy_1", Order = 2)]
        public long OfficeId { get; set; }
        public virtual Office Office { get; set; }
        public long LeavePolicyId { get; set; }
        public virtual LeavePolicy LeavePolicy { get; set; }
        public long LeaveTaskId { get; set; }
        public virtual Task LeaveTask { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
