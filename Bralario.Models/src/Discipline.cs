/*
 * Entity for a discipline owned by one organisation, with the same fields and validation as
 * CostCentre but no Organisation navigation property. Code and Name are required, and Code may
 * hold only letters, digits, spaces and hyphens. Each StringLength limit matches its MaxLength
 * column size, so validated input fits the columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class Discipline : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Database identity key, placed second in IX_Discipline_1 so that the index is led by
        /// OrganisationId.
        /// </summary>
        [Index("IX_Discipline_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_Discipline_1", 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only codes; the pattern accepts e.g. "ENG
        /// 2-B" but rejects "ENG/2", and StringLength caps the code at 10 characters.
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

        /// <summary>
        /// Optional, unlike Code and Name; only the 30-character limit applies.
        /// </summary>
        [StringLength(30, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "LiabilityAccountCode", ResourceType = typeof(Strings))]
        [MaxLength(30)]
        public string LiabilityAccountCode { get; set; }
        // varchar(30), null
    }
}
