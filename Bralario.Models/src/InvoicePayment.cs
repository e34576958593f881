/*
 * Stores one payment against an invoice as an Entity Framework entity: the amount including tax,
 * date, payment type, note and fields describing where the payment came from. Invoice and
 * PaymentType are navigation properties paired with their foreign-key ids. The Index attributes
 * build a composite index IX_InvoicePayment_1 ordered OrganisationId, InvoiceId, Id and a
 * single-column IX_InvoicePayment_2 on OrganisationId.
 */
using Bralario.L10n;
using Bralario.Models.Abstract;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace Bralario.Models
{
    public class InvoicePayment : BasePracticeModelWithOrganisationId, IInvoicePaymentCalculation
    {
        [Index("IX_InvoicePayment_1", 3)]
        public long Id { get; set; }
        [Index("IX_InvoicePayment_1", 1)]
        [Index("IX_InvoicePayment_2", 1)]
        public override long OrganisationId { get; set; }
        [Index("IX_InvoicePayment_1", 2)]
        public long InvoiceId { get; set; }
        public virtual Invoice Invoice { get; set; }
        
        public DateTime Date { get; set; }
        public decimal AmountIncTax { get; set; }

        public long PaymentTypeId { get; set; }
        public virtual PaymentType PaymentType { get; set; }

        /// <summary>
        /// StringLength gives a localised validation message past 200 characters, while MaxLength
        /// sizes the column, so keep both at the same limit.
        /// </summary>
        [Display(Name = "Note", ResourceType = typeof(Strings))]
        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Note { get; set; }
        [MaxLength(50)]
        public string Source { get; set; }
        [MaxLength(100)]
        public string SourceId { get; set; }
        [MaxLength(100)]
        public string SourceReference { get; set; }
        public decimal SourceAmountIncTax { get; set; }
        public DateTime? SourceDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// NotMapped, so it is never stored or loaded and stays null unless a caller fills it for
        /// display.
        /// </summary>
        [NotMapped]
        public string CreatedByName { get; set; }

        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Nullable, unlike AmountIncTax, so a payment may have no foreign amount.
        /// </summary>
        public decimal? ForeignAmountIncTax { get; set; }
    }

}
