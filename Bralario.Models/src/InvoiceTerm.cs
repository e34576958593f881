/*
 * Stores a payment term for an organisation as an Entity Framework entity with an identity key,
 * validation rules on Term and Description, active and default flags, and the contacts linked to
 * it. IX_InvoiceTerm_1 indexes OrganisationId, then Id.
 */
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Bralario.Models
{
    public class InvoiceTerm : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// A new term starts active and not default; InvoiceTermTypeId is left 0 here, unlike the
        /// other constructor's default of 1.
        /// </summary>
        public InvoiceTerm()
        {
            IsActive = true;
            IsDefault = false;
        }

        /// <summary>
        /// Sets every business field from its arguments; Id and the audit fields stay at their
        /// defaults.
        /// </summary>
        public InvoiceTerm(long organisationId, long term, string description, bool isDefault, bool isActive, long invoiceTermTypeId = 1)
        {
            this.OrganisationId = organisationId;
            this.Term = term;
            this.Description = description;
            this.IsDefault = isDefault;
            this.IsActive = isActive;
            this.InvoiceTermTypeId = invoiceTermTypeId;
        }

        [Index("IX_InvoiceTerm_1", 2)]
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_InvoiceTerm_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// The pattern must match the whole value and allows only digits, and the range rejects
        /// negatives, so 30 passes while -1 fails.
        /// </summary>
        [RegularExpression("([0-9][0-9]*)", ErrorMessage = "Term must be a number")]
        [Range(0, long.MaxValue)]
        public long Term { get; set; }

        /// <summary>
        /// Requires at least one character and allows only letters, digits, underscores, whitespace
        /// and hyphens, so "Net 30" passes and "Net/30" fails.
        /// </summary>
        [RegularExpression(@"^[\w\s-]+$", ErrorMessage = "Special characters not allowed")]
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Description { get; set; }

        public long InvoiceTermTypeId { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<Contact> Contacts { get; set; }
    }
}
