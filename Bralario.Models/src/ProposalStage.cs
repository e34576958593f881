/*
 * Links one stage to a proposal, with a flag for including its budget, audit fields and rate
 * variations; IsSelected and the budget figures are NotMapped and not stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ProposalStage : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Composite index IX_ProposalStage_1 runs ProposalId, OrganisationId, then the
        /// database-generated Id.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_ProposalStage_1", Order = 3)]
        public long Id { get; set; }

        [Index("IX_ProposalStage_1", Order = 2)]
        public override long OrganisationId { get; set; }

        [Index("IX_ProposalStage_1", Order = 1)]
        public long ProposalId { get; set; }

        public virtual Proposal Proposal { get; set; }

        public long StageId { get; set; }

        public virtual Stage Stage { get; set; }

        public bool IncludeBudget { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        [NotMapped]
        public bool IsSelected { get; set; }
        /// <summary>
        /// Rates has no NotMapped attribute, unlike its neighbours, so it is part of the mapped
        /// model.
        /// </summary>
        public virtual ICollection<RateVariation> Rates { get; set; }

        [NotMapped]
        public decimal BudgetAmount { get; set; }
        [NotMapped]
        public decimal BudgetUnits { get; set; }
    }
}
