/*
 * Database entity for a task template, the lowest level of a work-breakdown template. It must
 * belong to a stage template, may also be linked to a milestone template and a rate, and carries a
 * number of budgeted units.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WorkbreakdownTaskTemplate : BasePracticeModelWithOrganisationId
    {
        [Index("IX_WorkbreakdownTaskTemplate_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [Index("IX_WorkbreakdownTaskTemplate_1", 1)]
        public override long OrganisationId { get; set; }
        public long WorkBreakdownTemplateId { get; set; }
        public virtual WorkbreakdownTemplate WorkBreakdownTemplate { get; set; }
        /// <summary>
        /// The stage template id is a non-nullable long, so every task template needs a stage. The
        /// milestone and rate ids below are nullable and may be absent.
        /// </summary>
        public long WorkBreakdownStageTemplateId { get; set; }
        public virtual WorkbreakdownStageTemplate StageTemplate { get; set; }
        public long? WorkBreakdownMilestoneTemplateId { get; set; }
        public virtual WorkbreakdownMilestoneTemplate WorkbreakdownMilestoneTemplate { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(500)]
        public string Description { get; set; }
        public long? RateId { get; set; }
        public virtual Rate Rate { get; set; }
        
        /// <summary>
        /// BudgetUnits is a non-nullable decimal, so a task template with no budget holds 0.
        /// </summary>
        public decimal BudgetUnits { get; set; }

        [MaxLength(10)] 
        public string Color { get; set; }
        public int Sort { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
