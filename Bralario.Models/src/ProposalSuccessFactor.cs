/*
 * Defines a stored entity, scoped by organisation, that pairs a long Factor and a decimal value
 * with a required short description, an active flag and created/updated audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using L10nStrings = Bralario.L10n.Strings;

namespace Bralario.Models
{
    public class ProposalSuccessFactor : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the second column of the composite index IX_ProposalSuccessFactor_1, after
        /// OrganisationId, so lookups filtered by organisation and then id can use it. The database
        /// assigns Id on insert.
        /// </summary>
        [Index("IX_ProposalSuccessFactor_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ProposalSuccessFactor_1", 1)]
        public override long OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }
        public long Factor { get; set; }
        public decimal Decimal { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(L10nStrings))]
        [Display(Name = "Description", ResourceType = typeof(L10nStrings))]
        [MaxLength(50)]
        public string Description { get; set; }

        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
