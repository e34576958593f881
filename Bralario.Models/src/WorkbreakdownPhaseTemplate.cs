/*
 * Database entity for a phase template inside a work-breakdown template, scoped to an
 * organisation. It groups stage templates through WorkbreakdownStageTemplates, and those stage
 * templates point back through their optional WorkBreakdownPhaseTemplateId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WorkbreakdownPhaseTemplate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is second in the composite index, after OrganisationId.
        /// </summary>
        [Index("IX_WorkbreakdownPhaseTemplate_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_WorkbreakdownPhaseTemplate_1", 1)]
        public override long OrganisationId { get; set; }
        public long WorkBreakdownTemplateId { get; set; }
        public virtual WorkbreakdownTemplate WorkBreakdownTemplate { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(500)]
        public string Description { get; set; }
        [MaxLength(10)]
        public string Color { get; set; }
        public int Sort { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// IsDefault is a plain flag, and nothing in this class keeps it unique among a template's
        /// phase templates. Callers that need exactly one default must enforce that themselves.
        /// </summary>
        public bool IsDefault { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual List<WorkbreakdownStageTemplate> WorkbreakdownStageTemplates { get; set; }
    }
}
