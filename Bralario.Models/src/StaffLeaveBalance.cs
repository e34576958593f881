/*
 * Stores a contact's running leave balance for one leave task in an organisation. It also keeps
 * the dates when the balance calculation started, last ran and is next due.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class StaffLeaveBalance : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The shared non-unique index orders organisation, then contact, then this id, so lookups
        /// by organisation and contact are covered.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_StaffLeaveBalance_1", IsUnique = false, Order = 3)]
        public long Id { get; set; }

        [Index("IX_StaffLeaveBalance_1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_StaffLeaveBalance_1", IsUnique = false, Order = 2)]
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        public long LeaveTaskId { get; set; }
        public virtual Task LeaveTask { get; set; }

        public decimal LeaveBalance { get; set; }

        public DateTime? LeaveCalculationStartDate { get; set; }

        public DateTime? LastLeaveCalculationDate { get; set; }

        public DateTime? NextLeaveCalculationDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
