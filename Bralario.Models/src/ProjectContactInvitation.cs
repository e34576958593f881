using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A request by a project contact to add a new person (name, company, email) to a project's
    /// portal, and the contact and personnel created for it.
    /// </summary>
    public class ProjectContactInvitation : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long InvitedByContactId { get; set; }
        /// <summary>
        /// The contact who asked for the invitation.
        /// </summary>
        [ForeignKey("InvitedByContactId")]
        public virtual Contact InvitedBy { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public long CreatedContactId { get; set; }
        public long? CreatedPersonnelId { get; set; }
        public DateTime ContactCreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
