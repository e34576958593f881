using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A persisted office within an organisation. It holds contact and company identifiers, an
    /// address, the numbering sequences and templates used for its documents, its public holiday
    /// calendar, its default email and invoice term, and sync details. Length limits and localised
    /// display names come from data annotation attributes. Two members are not mapped: the leave
    /// policy list, and a phone string computed from Phones.
    /// </summary>
    public class Office : BasePracticeModelWithOrganisationId
    {
        public Office()
        {
            // New offices start active, allow the credit, invoice and purchase order numbers to be
            // overridden, and get a Phones object, so PhoneDisplay does not fall back to an empty
            // string until Phones is set to null.
            IsActive = true;
            AllowOverrideCreditNumber = true;
            AllowOverrideInvoiceNumber = true;
            AllowOverridePurchaseOrderNumber = true;

            Phones = new Phones();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Required, at most 150 characters, with the error text taken from the localised
        /// resources.
        /// </summary>
        [MaxLength(150)]
        [Required]
        [StringLength(150, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        public string Name { get; set; }

        [MaxLength(200)]
        [StringLength(20, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [Display(ResourceType = typeof(L10n.Strings), Name = "Comment")]
        public string Comment { get; set; }

        public long? AddressId { get; set; }
        public virtual Address Address { get; set; }


        /// <summary>
        /// ABN and ACN each allow at most 20 characters, checked by both the schema limit and
        /// validation.
        /// </summary>
        [MaxLength(20)]
        [StringLength(20, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [Display(ResourceType = typeof(L10n.Strings), Name = "ABN")]
        public string ABN { get; set; }

        [MaxLength(20)]
        [StringLength(20, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [Display(ResourceType = typeof(L10n.Strings), Name = "ACN")]
        public string ACN { get; set; }

        public Phones Phones { get; set; }

        [MaxLength(100)]
        [StringLength(100, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [Display(ResourceType = typeof(L10n.Strings), Name = "Website")]
        public string Website { get; set; }

        [MaxLength(100)]
        [StringLength(100, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [Display(ResourceType = typeof(L10n.Strings), Name = "Email")]
        public string Email { get; set; }

        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The project, invoice, credit and purchase order numberings have required long keys; only
        /// the payment application numbering key is nullable.
        /// </summary>
        public virtual Numbering ProjectNumbering { get; set; }
        public long ProjectNumberingId { get; set; }

        public virtual Numbering InvoiceNumbering { get; set; }
        public long InvoiceNumberingId { get; set; }

        public virtual Numbering CreditNumbering { get; set; }
        public long CreditNumberingId { get; set; }

        public virtual Numbering PurchaseOrderNumbering { get; set; }
        public long PurchaseOrderNumberingId { get; set; }

        public virtual Numbering PaymentApplicationNumbering { get; set; }
        public long? PaymentApplicationNumberingId { get; set; }

        /// <summary>
        /// Template ids are held as keys only, with no navigation properties.
        /// </summary>
        public long? InvoiceTemplateId { get; set; }
        public long? PaymentApplicationTemplateId { get; set; }

        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        public DateTime? LastReportedSync { get; set; }
        public string LastReportedSyncServer { get; set; }

        public virtual PublicHolidayCalendar PublicHolidayCalendar { get; set; }
        /// <summary>
        /// Nullable, so an office may have no public holiday calendar.
        /// </summary>
        public long? PublicHolidayCalendarId { get; set; }

        public long DefaultRateGroupId { get; set; }

        public bool AllowOverrideInvoiceNumber { get; set; }
        public bool AllowOverrideCreditNumber { get; set; }
        public bool AllowOverridePurchaseOrderNumber { get; set; }

        /// <summary>
        /// ForeignKey names InvoiceDefaultEmailId as the key column for this navigation.
        /// </summary>
        [ForeignKey("InvoiceDefaultEmailId")]
        public virtual DefaultEmail InvoiceDefaultEmail { get; set; }
        public long? InvoiceDefaultEmailId { get; set; }

        /// <summary>
        /// Not persisted with the office; it has to be filled separately.
        /// </summary>
        [NotMapped]
        public List<OfficeLeavePolicy> OfficeLeavePolicies { get; set; }

        /// <summary>
        /// Computed on every read and not stored: the Phone of Phones, or "" when Phones is null.
        /// </summary>
        [NotMapped]
        public string PhoneDisplay
        {
            get { return Phones == null ? "" : Phones.Phone; }
        }

        public long? InvoiceTermId { get; set; }
        public virtual InvoiceTerm InvoiceTerm { get; set; }
    }
}
