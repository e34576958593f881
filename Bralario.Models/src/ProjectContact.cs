using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A contact on a project (company or individual, with the person to deal with when
    /// PersonnelContactId is set): the role it plays, its manager/primary/invoice/care-of flags and
    /// its portal access. The *Display members are filled by the services for lists and
    /// documents; the other read-only members are worked out from the loaded navigations.
    /// </summary>
    public class ProjectContact : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long ContactId { get; set; }
        public long? PersonnelContactId { get; set; }
        public long? ContactRoleId { get; set; }
        public long? StageId { get; set; }
        public bool IsManager { get; set; }
        public bool IsStageManager { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsInvoice { get; set; }
        public bool IsCareOf { get; set; }
        public bool HasPortalAccess { get; set; }
        public DateTime? LastPortalAccessDate { get; set; }
        public DateTime PortalAccessLastChangedDate { get; set; }
        public long? PortalAccessLastChangedBy { get; set; }
        public int? PortalAccessLevel { get; set; }

        /// <summary>
        /// Values of PortalAccessLevel (see Bralario.Models.PortalAccessLevel).
        /// </summary>
        public enum AccessLevel
        {
            Manager = 2
        }
        public bool IsActive { get; set; }
        public decimal DefaultJVPercentage { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Contact Contact { get; set; }
        /// <summary>
        /// The email of the person to deal with: the personnel contact when set, else the contact.
        /// </summary>
        [NotMapped]
        public string ContactEmail
        {
            get { return (PersonnelContact ?? Contact)?.Email; }
        }
        [NotMapped]
        public string ContactNameDisplay { get; set; }
        /// <summary>
        /// The project role (a Role row) the contact plays, by ContactRoleId.
        /// </summary>
        public virtual Role ContactRole { get; set; }
        /// <summary>
        /// The portal user name of the person to deal with (empty until they have a login).
        /// </summary>
        [NotMapped]
        public string ContactUserName
        {
            get { return (PersonnelContact ?? Contact)?.UserName; }
        }
        public virtual Organisation Organisation { get; set; }
        public virtual Contact PersonnelContact { get; set; }
        [NotMapped]
        public string PersonnelNameDisplay { get; set; }
        [NotMapped]
        public string Position { get; set; }
        public virtual Project Project { get; set; }
        [NotMapped]
        public string ProjectNameDisplay
        {
            get { return Project == null ? "" : Project.Name; }
        }
        /// <summary>
        /// The name of the project role, or empty when none is set.
        /// </summary>
        [NotMapped]
        public string RoleName
        {
            get { return ContactRole == null ? "" : ContactRole.Name; }
        }
        [NotMapped]
        public string RoleNameDisplay { get; set; }
        public virtual Stage Stage { get; set; }
    }
}
