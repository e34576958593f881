/*
 * Database entity for a named milestone within a project, scoped to an organisation, with audit
 * fields recording who created and who last updated it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Milestone : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the third column of the composite IX_Milestone_1 index, after OrganisationId and
        /// ProjectId, so lookups filtered by organisation and then project can use that index.
        /// </summary>
        [Index("IX_Milestone_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_Milestone_1", 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_Milestone_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }
        public string Note { get; set; }        
        [MaxLength(10)]
        public string Color { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

    }
}
