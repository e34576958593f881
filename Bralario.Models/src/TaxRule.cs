/*
 * A tax rule for an organisation: a code and description, rounding settings, from- and to-location
 * fields (country, state, town, post code, local government), and the TaxLines that point to it
 * through their TaxRuleId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class TaxRule : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// New rules are active, with a rounding unit of 0.01, a precision of 0.005, RoundingBelow
        /// off and RoundingAbove on. TaxLines is not created here and stays null until it is loaded
        /// or assigned.
        /// </summary>
        public TaxRule()
        {
            IsActive = true;
            RoundingUnit = 0.01M;
            RoundingPrecision = 0.005M;
            RoundingBelow = false;
            RoundingAbove = true;
        }

        [Index("IX_TaxRule_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int64 Id { get; set; }

        /// <summary>
        /// IX_TaxRule_1 covers OrganisationId, then Id.
        /// </summary>
        [Index("IX_TaxRule_1", Order = 1)]
        public override Int64 OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }

        public Boolean IsDefault { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Code", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Code { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }
      
        public decimal RoundingUnit { get; set; }
        public decimal RoundingPrecision { get; set; }
        public bool RoundingBelow { get; set; }
        public bool RoundingAbove { get; set; }
      
        public Int64 FromCountryId { get; set; }
       
        public Int64 FromStateId { get; set; }
 
        /// <summary>
        /// Town, post code and local-government text, on both the from and to sides, is capped at
        /// 50 characters.
        /// </summary>
        [MaxLength(50)]
        public string FromTown { get; set; }

        [MaxLength(50)]
        public string FromPostCode { get; set; }

        [MaxLength(50)]
        public string FromLocalGovernment { get; set; }

        public Int64 ToCountryId { get; set; }

        public Int64 ToStateId { get; set; }

        [MaxLength(50)]
        public string ToTown { get; set; }

        [MaxLength(50)]
        public string ToPostCode { get; set; }

        [MaxLength(50)]
        public string ToLocalGovernment { get; set; }

        public Boolean IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Holds the lines whose TaxRuleId equals this rule's Id.
        /// </summary>
        public virtual ICollection<TaxLine> TaxLines { get; set; }
    }
}
