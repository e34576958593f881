/*
 * A persisted link between one contact and one leave policy inside an organisation, with creation
 * and update stamps. Each side is kept both as a key and as a virtual navigation property, and
 * OrganisationId overrides the base class's property.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class LeavePolicyStaff : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Identity key assigned by the database.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public long LeavePolicyId { get; set; }
        public virtual LeavePolicy LeavePolicy { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
