/*
 * Links a contact to a leave policy and the leave task it applies to, with an optional effective
 * date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class StaffLeavePolicy : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The shared non-unique index orders organisation, then contact, then this id.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_StafLeavePolicy_1", IsUnique = false, Order = 3)]
        public long Id { get; set; }

        [Index("IX_StafLeavePolicy_1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_StafLeavePolicy_1", IsUnique = false, Order = 2)]
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        public long LeavePolicyId { get; set; }
        public virtual LeavePolicy LeavePolicy { get; set; }

        public long LeaveTaskId { get; set; }
        public virtual Task LeaveTask { get; set; }

        public DateTime? EffectiveDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// IsCurrent, EffectiveDateEnd and CalculatedEffectiveDate are not persisted. They hold
        /// their defaults after loading until set in memory, and they are dropped on save.
        /// </summary>
        [NotMapped]
        public bool IsCurrent { get; set; }

        [NotMapped]
        public DateTime? EffectiveDateEnd { get; set; }

        [NotMapped]
        public DateTime? CalculatedEffectiveDate { get; set; }
    }
}
