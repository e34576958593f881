using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using Bralario.L10n;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one invoice, credit, write-off, reversal or cancellation
    /// (InvoiceType I, C, W, R or D); the credits point at their invoice through ParentInvoiceId.
    /// The stored totals are kept up to date by the invoice calculator; the read-only members
    /// compose them for display.
    /// </summary>
    public class Invoice : BasePracticeModelWithOrganisationId, IInvoiceCalculation
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? OfficeId { get; set; }
        public string InvoiceNumber { get; set; }
        public long NumberingId { get; set; }
        public string Prefix { get; set; }
        public long Number { get; set; }
        public string InvoiceType { get; set; }
        public string ABN { get; set; }
        public long? ParentInvoiceId { get; set; }
        public long ReversedCreditId { get; set; }
        public string ReverseType { get; set; }
        public string Status { get; set; }
        public bool IsPaid { get; set; }
        public long ContactId { get; set; }
        public long? AddressId { get; set; }
        public long AttentionId { get; set; }
        public DateTime Date { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateTime DueDate { get; set; }
        public long InvoiceTermId { get; set; }
        public decimal AmountExTax { get; set; }
        public decimal AmountIncTax { get; set; }
        public decimal AmountTax { get; set; }
        public decimal AmountAdjustment { get; set; }
        public decimal CreditsExTax { get; set; }
        public decimal CreditsIncTax { get; set; }
        public decimal CreditsTax { get; set; }
        public decimal WriteOffExTax { get; set; }
        public decimal WriteOffIncTax { get; set; }
        public decimal WriteOffTax { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }
        public decimal PaymentsIncTax { get; set; }
        public decimal OwingIncTax { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal InvoiceTotalTax { get; set; }
        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal NetInvoiceTotalTax { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditTotalTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal InvoiceWriteOffTax { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        public long CurrencyId { get; set; }
        public decimal ExchangeRate { get; set; }
        public string Text { get; set; }
        public long WordTemplateId { get; set; }
        public long DocumentId { get; set; }
        public long PDFDocumentId { get; set; }
        public string WordRateDates { get; set; }
        public string WordRateDetails { get; set; }
        public string WordRateSort { get; set; }
        public string WordDateDisplay { get; set; }
        public string WordShowZeroValues { get; set; }
        public string WordTemplateDetail { get; set; }
        public string WordTemplateGroupSuppliers { get; set; }
        public bool IsWordPrinted { get; set; }
        public bool IsPDFPrinted { get; set; }
        public int PaymentDays { get; set; }
        public bool IsLocked { get; set; }
        public bool IsSent { get; set; }
        public string LockNote { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsUserInitialised { get; set; }
        public int RevisionNumber { get; set; }
        public virtual Address Address { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual Contact Attention { get; set; }
        public virtual Currency Currency { get; set; }
        public virtual InvoiceTerm InvoiceTerm { get; set; }
        public virtual Invoice ParentInvoice { get; set; }
        public virtual Project Project { get; set; }
        public virtual List<InvoiceStage> InvoiceStages { get; set; }
        public virtual List<InvoicePayment> Payments { get; set; }
        public virtual ICollection<InvoiceSharing> InvoiceSharings { get; set; }
        public virtual ICollection<Transaction> Transactions { get; set; }

        /// <summary>
        /// The credits, write-offs and reversals raised against this invoice, when a caller has
        /// loaded them.
        /// </summary>
        [NotMapped]
        public List<Invoice> Credits { get; set; }

        /// <summary>
        /// Aged debtor bracket and its colour, filled in for aged debtor lists.
        /// </summary>
        [NotMapped]
        public string AgedDebtor { get; set; }
        [NotMapped]
        public string AgedDebtorColor { get; set; }

        [NotMapped]
        public long? ApplicationNumber { get; set; }
        [NotMapped]
        public long? ApplicationNumberingId { get; set; }
        [NotMapped]
        public long SecondaryNumber { get; set; }

        /// <summary>
        /// Whether the invoice may be cancelled, and why not, as worked out by the invoice service.
        /// </summary>
        [NotMapped]
        public bool CanCancel { get; set; }
        [NotMapped]
        public string CanCancelMessage { get; set; }

        [NotMapped]
        public bool HasNotes { get; set; }
        [NotMapped]
        public bool IsImported { get; set; }
        [NotMapped]
        public string SubStatus { get; set; }

        /// <summary>
        /// When the invoice was last sent, who to, and to how many contacts in all.
        /// </summary>
        [NotMapped]
        public DateTime? SentDate { get; set; }
        [NotMapped]
        public Contact ShareWithLast { get; set; }
        [NotMapped]
        public int ShareWithCount { get; set; }

        /// <summary>
        /// Set when a stage on the invoice is not approved for export to an accounting package.
        /// </summary>
        [NotMapped]
        public bool StageApprovalNotValid { get; set; }

        /// <summary>
        /// A credit (type "C") raised against an invoice, which can be exported as a credit note.
        /// </summary>
        [NotMapped]
        public bool CreditNoteFormatValid
        {
            get { return InvoiceType == "C" && ParentInvoiceId.HasValue; }
        }

        /// <summary>
        /// The invoice type as a credit type code: C credit, W write-off, R reversal, D cancel.
        /// </summary>
        [NotMapped]
        public string CreditTypeCode
        {
            get { return InvoiceType; }
        }

        /// <summary>
        /// The invoice's own totals for list columns: set on invoices ("I"), zero on credits.
        /// </summary>
        [NotMapped]
        public decimal DisplayInvoiceTotalExTax
        {
            get { return InvoiceType == "I" ? InvoiceTotalExTax : 0m; }
        }

        [NotMapped]
        public decimal DisplayInvoiceTotalIncTax
        {
            get { return InvoiceType == "I" ? InvoiceTotalIncTax : 0m; }
        }

        /// <summary>
        /// The credit side for list columns: an invoice shows its credits and write-offs, a credit
        /// document shows its own total negated (a credit of 50 shows -50).
        /// </summary>
        [NotMapped]
        public decimal DisplayCreditTotalExTax
        {
            get { return InvoiceType == "I" ? CreditsExTax + WriteOffExTax : -1 * TotalExTax; }
        }

        [NotMapped]
        public decimal DisplayCreditTotalIncTax
        {
            get { return InvoiceType == "I" ? CreditsIncTax + WriteOffIncTax : -1 * TotalIncTax; }
        }

        /// <summary>
        /// An invoice is finalised once it has left draft.
        /// </summary>
        [NotMapped]
        public bool IsFinalised
        {
            get { return !string.IsNullOrEmpty(Status) && Status != "DRAFT"; }
        }

        [NotMapped]
        public string StatusDisplay
        {
            get
            {
                string display;
                return Status != null && WellKnownConstants.InvoiceStatuses.TryGetValue(Status, out display) ? display : Status;
            }
        }

        [NotMapped]
        public string InvoiceNumberDisplay
        {
            get { return string.IsNullOrEmpty(InvoiceNumber) ? Strings.Draft : InvoiceNumber; }
        }

        [NotMapped]
        public string ParentInvoiceNumber
        {
            get { return ParentInvoice == null ? "" : ParentInvoice.InvoiceNumber; }
        }

        [NotMapped]
        public string ContactNameDisplay
        {
            get { return Contact == null ? "" : Contact.Name; }
        }

        [NotMapped]
        public string AttentionNameDisplay
        {
            get { return Attention == null ? "" : Attention.Name; }
        }

        [NotMapped]
        public string ProjectNameDisplay
        {
            get { return Project == null ? "" : Project.Name; }
        }

        [NotMapped]
        public string ProjectNumberDisplay
        {
            get { return Project == null ? "" : Project.Number; }
        }

        [NotMapped]
        public string InvoiceTermDisplay
        {
            get { return InvoiceTerm == null ? "" : InvoiceTerm.Description; }
        }

        /// <summary>
        /// Credits and write-offs raised against the invoice, together.
        /// </summary>
        [NotMapped]
        public decimal CreditsAndWriteOffsAmountExTax
        {
            get { return CreditsExTax + WriteOffExTax; }
        }

        [NotMapped]
        public decimal CreditsAndWriteOffsAmountIncTax
        {
            get { return CreditsIncTax + WriteOffIncTax; }
        }

        /// <summary>
        /// The tax of the adjusted amount.
        /// </summary>
        [NotMapped]
        public decimal AdjustedTax
        {
            get { return AdjustedAmountTax; }
        }

        /// <summary>
        /// The invoice total in the invoice's own currency, at its exchange rate.
        /// </summary>
        [NotMapped]
        public decimal InvoiceTotalIncTaxForeignCurrency
        {
            get { return ForeignCurrencyConverter.BaseToForeign(InvoiceTotalIncTax, ExchangeRate); }
        }
    }
}
