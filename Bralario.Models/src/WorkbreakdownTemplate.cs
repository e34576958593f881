/*
 * Database entity for the root of a work-breakdown template, scoped to an organisation. It exposes
 * both PhaseTemplates and StageTemplates, so stage templates can be reached directly as well as
 * through their phase templates. A stage template with no phase template appears only in the
 * direct list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WorkbreakdownTemplate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is second in IX_WorkbreakdownTemplate_1, after OrganisationId.
        /// </summary>
        [Index("IX_WorkbreakdownTemplate_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_WorkbreakdownTemplate_1", 1)]
        public override long OrganisationId { get; set; }
        
        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(500)]
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual List<WorkbreakdownPhaseTemplate> PhaseTemplates { get; set; }
        public virtual List<WorkbreakdownStageTemplate> StageTemplates { get; set; } 
    }
}
