/*
 * Database entity for a milestone template that belongs to a work-breakdown template and an
 * organisation. WorkbreakdownTaskTemplates lists the task templates attached to it, and those task
 * templates point back through their optional milestone id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WorkbreakdownMilestoneTemplate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the second column of a composite index whose first column is OrganisationId.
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
        /// <summary>
        /// Sort is an int here, whereas the Phase entity uses a long Sort.
        /// </summary>
        public int Sort { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual List<WorkbreakdownTaskTemplate> WorkbreakdownTaskTemplates { get; set; }
    }
}
