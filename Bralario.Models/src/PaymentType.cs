/*
 * Stores an organisation's payment type as an Entity Framework entity with an identity key, a
 * validated description, active and default flags, and the payments that use it. IX_PaymentType_1
 * indexes OrganisationId, then Id.
 */
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Bralario.Models
{
    public class PaymentType : BasePracticeModelWithOrganisationId
    {
        [Index("IX_PaymentType_1", 2)]
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_PaymentType_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Required and limited to letters, digits, underscores, whitespace and hyphens;
        /// StringLength enforces the 200-character limit with a localised message, while MaxLength
        /// sizes the column.
        /// </summary>
        [RegularExpression(@"^[\w\s-]+$", ErrorMessage = "Special characters not allowed")]
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }
        /// <summary>
        /// No constructor sets these, so a new type starts inactive and not default.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<InvoicePayment> Payments { get; set; }
    }
}
