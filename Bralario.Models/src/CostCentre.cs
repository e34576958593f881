/*
 * Entity for a cost centre owned by one organisation, stored through Entity Framework, with
 * validation attributes for form input. Code and Name are required, and Code may hold only
 * letters, digits, spaces and hyphens. Each text field pairs StringLength, checked on validation,
 * with MaxLength, the column size, at the same limit, so input that passes validation also fits
 * the column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class CostCentre : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Identity key generated by the database; it is the second column of IX_CostCentre_1,
        /// after OrganisationId, so lookups within one organisation can use the index.
        /// </summary>
        [Index("IX_CostCentre_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_CostCentre_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only codes; the pattern then accepts e.g.
        /// "CC-01 A" but rejects "CC_01" or "CC.01", and StringLength caps the code at 10
        /// characters.
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Code", ResourceType = typeof(Strings))]
        [RegularExpression(@"^([a-zA-Z0-9 -]+)$", ErrorMessage = "Invalid Code")]
        [StringLength(10, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(10)]
        public string Code { get; set; } // varchar(10), null

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Name", ResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Name { get; set; } // varchar(50), null

        [StringLength(30, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "AccountCode", ResourceType = typeof(Strings))]
        [MaxLength(30)]
        public string AccountCode { get; set; } // varchar(30), null

        public bool Active { get; set; } // bit, not null
        public bool IsDefault { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null

        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null

        public DateTime UpdatedDate { get; set; } // datetime

        [StringLength(30, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "LiabilityAccountCode", ResourceType = typeof(Strings))]
        [MaxLength(30)]
        public string LiabilityAccountCode { get; set; }
        // varchar(30), null
    }
}
