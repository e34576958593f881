/*
 * Database entity for a stage template within a work-breakdown template, optionally placed under a
 * phase template. It carries fee settings, an optional status, cost centre and discipline ids, a
 * colour, and its own list of task templates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WorkbreakdownStageTemplate : BasePracticeModelWithOrganisationId
    {
        [Index("IX_WorkbreakdownStageTemplate_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_WorkbreakdownStageTemplate_1", 1)]
        public override long OrganisationId { get; set; }
        public long WorkBreakdownTemplateId { get; set; }
        public virtual WorkbreakdownTemplate WorkBreakdownTemplate { get; set; }

        /// <summary>
        /// The phase template id is nullable, so a stage template can hang directly off the
        /// work-breakdown template with no phase. WorkbreakdownTemplate.StageTemplates reaches it
        /// either way through WorkBreakdownTemplateId.
        /// </summary>
        public long? WorkBreakdownPhaseTemplateId { get; set; }
        public virtual WorkbreakdownPhaseTemplate WorkbreakdownPhaseTemplate { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(500)]
        public string Description { get; set; }
        public long? ProjectStatusId { get; set; }
        public virtual ProjectStatus ProjectStatus { get; set; }
        /// <summary>
        /// FeeTypeId is a bare id with no navigation property here. Fee and CapValue are
        /// non-nullable decimals, so they hold 0 rather than null when nothing is set.
        /// </summary>
        public long FeeTypeId { get; set; }
        
        public decimal Fee { get; set; }

        public decimal CapValue { get; set; }
        [MaxLength(10)]
        public string Color { get; set; }
        public long? CostCentreId { get; set; }
        public long? DisciplineId { get; set; }
        public int Sort { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual List<WorkbreakdownTaskTemplate> TaskTemplates { get; set; }
    }
}
