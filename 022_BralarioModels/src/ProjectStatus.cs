using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one project status row.
    /// </summary>
    public class ProjectStatus : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long StatusTypeId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public decimal SuccessFactor { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        [NotMapped]
        public bool IsActiveType { get; set; }
        [NotMapped]
        public bool IsProposal { get; set; }
        [NotMapped]
        public string StatusType { get; set; }
    }
}
