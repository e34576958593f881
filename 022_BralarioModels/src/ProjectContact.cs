using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one project contact row.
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
        public bool IsActive { get; set; }
        public decimal DefaultJVPercentage { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Contact Contact { get; set; }
        [NotMapped]
        public string ContactEmail { get; set; }
        [NotMapped]
        public string ContactNameDisplay { get; set; }
        public virtual ContactRole ContactRole { get; set; }
        [NotMapped]
        public string ContactUserName { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual Contact PersonnelContact { get; set; }
        [NotMapped]
        public string PersonnelNameDisplay { get; set; }
        [NotMapped]
        public int Position { get; set; }
        public virtual Project Project { get; set; }
        [NotMapped]
        public string ProjectNameDisplay { get; set; }
        [NotMapped]
        public string RoleName { get; set; }
        [NotMapped]
        public string RoleNameDisplay { get; set; }
        public virtual Stage Stage { get; set; }
    }
}
