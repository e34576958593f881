using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one invoice row.
    /// </summary>
    public class Invoice : BasePracticeModelWithOrganisationId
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
        [NotMapped]
        public string AgedDebtor { get; set; }
        [NotMapped]
        public string AgedDebtorColor { get; set; }
        [NotMapped]
        public long? ApplicationNumber { get; set; }
        [NotMapped]
        public long? ApplicationNumberingId { get; set; }
        public virtual Contact Attention { get; set; }
        [NotMapped]
        public string AttentionNameDisplay { get; set; }
        [NotMapped]
        public bool CanCancel { get; set; }
        [NotMapped]
        public string CanCancelMessage { get; set; }
        public virtual Contact Contact { get; set; }
        [NotMapped]
        public string ContactNameDisplay { get; set; }
        [NotMapped]
        public bool CreditNoteFormatValid { get; set; }
        [NotMapped]
        public string CreditTypeCode { get; set; }
        [NotMapped]
        public string Credits { get; set; }
        [NotMapped]
        public decimal CreditsAndWriteOffsAmountExTax { get; set; }
        [NotMapped]
        public decimal CreditsAndWriteOffsAmountIncTax { get; set; }
        public virtual Currency Currency { get; set; }
        [NotMapped]
        public bool HasNotes { get; set; }
        [NotMapped]
        public string InvoiceNumberDisplay { get; set; }
        [NotMapped]
        public string InvoiceSharings { get; set; }
        public virtual List<InvoiceStage> InvoiceStages { get; set; }
        public virtual InvoiceTerm InvoiceTerm { get; set; }
        [NotMapped]
        public string InvoiceTermDisplay { get; set; }
        [NotMapped]
        public string InvoiceTotalIncTaxForeignCurrency { get; set; }
        [NotMapped]
        public bool IsFinalised { get; set; }
        [NotMapped]
        public bool IsImported { get; set; }
        public virtual Invoice ParentInvoice { get; set; }
        [NotMapped]
        public string ParentInvoiceNumber { get; set; }
        public virtual List<InvoicePayment> Payments { get; set; }
        public virtual Project Project { get; set; }
        [NotMapped]
        public string ProjectNameDisplay { get; set; }
        [NotMapped]
        public string ProjectNumberDisplay { get; set; }
        [NotMapped]
        public long SecondaryNumber { get; set; }
        [NotMapped]
        public DateTime? SentDate { get; set; }
        [NotMapped]
        public int ShareWithCount { get; set; }
        public virtual Contact ShareWithLast { get; set; }
        [NotMapped]
        public bool StageApprovalNotValid { get; set; }
        [NotMapped]
        public string StatusDisplay { get; set; }
        [NotMapped]
        public string SubStatus { get; set; }
        public virtual ICollection<Transaction> Transactions { get; set; }
    }
}
