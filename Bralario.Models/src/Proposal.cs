/*
 * Entity Framework entity for a proposal raised on a project, linking the to, attention and dear
 * contacts, an optional address and document, a Word template and its stages. Audit fields record
 * who created and last updated it. The NotMapped totals, link and document name are not stored and
 * must be filled by whoever loads the proposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Proposal : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is generated by the database and is the last column of composite index IX_Proposal_1,
        /// which runs ProjectId, OrganisationId, Id, so the index leads with the project.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_Proposal_1", Order = 3)]
        public long Id { get; set; }

        [Index("IX_Proposal_1", Order = 2)]
        public override long OrganisationId { get; set; }

        [Index("IX_Proposal_1", Order = 1)]
        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        public long ToContactId { get; set; }
        public virtual Contact ToContact { get; set; }

        public long AttentionContactId { get; set; }
        public virtual Contact AttentionContact { get; set; }

        public long DearContactId { get; set; }
        public virtual Contact DearContact { get; set; }

        /// <summary>
        /// AddressId and DocumentId are nullable, so a proposal may exist with no address or
        /// document; the contact and template ids are non-nullable values.
        /// </summary>
        public long? AddressId { get; set; }
        public virtual Address Address { get; set; }

        public long? DocumentId { get; set; }
        public virtual Document Document { get; set; }

        public long WordTemplateId { get; set; }
        public virtual WordTemplate WordTemplate { get; set; }

        public string Prefix { get; set; }

        public int Number { get; set; }
        public string ProposalNumber { get; set; }

        public virtual ICollection<ProposalStage> ProposalStages { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        [NotMapped]
        public decimal Fee { get; set; }

        [NotMapped]
        public decimal Tax { get; set; }

        [NotMapped]
        public decimal FeeIncTax { get; set; }

        [NotMapped]
        public decimal BudgetTotal { get; set; }

        [NotMapped]
        public string DownloadLink { get; set; }

        [NotMapped]
        public string DocumentName { get; set; }

        [NotMapped]
        public decimal AmountTotalExTax { get; set; }

        [NotMapped]
        public decimal AmountTotalTax { get; set; }

        [NotMapped]
        public decimal AmountTotalIncTax { get; set; }
    }
}
