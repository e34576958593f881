/*
 * Database entity for an organisation's overtime type, with a charge factor and a cost factor.
 * Transactions refer to it, and it carries active and default flags and audit fields. Names are
 * validated using localized messages from Strings.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Overtime : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_Overtime_1 is a composite index on OrganisationId, at position 1, and Id, at position
        /// 2, so lookups within one organisation can use it.
        /// </summary>
        [Index("IX_Overtime_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int64 Id { get; set; }
        #region Public Interface

        [Index("IX_Overtime_1", 1)]
        public override Int64 OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// The Required and StringLength attributes give localized validation messages, and
        /// MaxLength sets the column size to 50.
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Name", ResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// The property is named RateFactor but is shown to users with the "ChargeFactor" label.
        /// </summary>
        [Display(Name = "ChargeFactor", ResourceType = typeof(Strings))]
        public decimal RateFactor { get; set; }     
        
        [Display(Name = "CostFactor", ResourceType = typeof(Strings))]
        public decimal CostFactor { get; set; }

        public Boolean IsActive { get; set; }

        public Boolean IsDefault { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// The property is virtual so that the ORM can load the transactions that use this overtime
        /// type.
        /// </summary>
        public virtual ICollection<Transaction> Transactions { get; set; }
    }
    #endregion
}
