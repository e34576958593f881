using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one transaction row.
    /// </summary>
    public class Transaction : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [MaxLength(50)]
        public string ExternalId { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? OfficeId { get; set; }
        public long? StaffOfficeId { get; set; }
        public int TransactionTypeId { get; set; }
        public string GroupId { get; set; }
        public long? StaffId { get; set; }
        public long? ContactId { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public long? PhaseId { get; set; }
        public long StageId { get; set; }
        public long? MilestoneId { get; set; }
        public long? TaskId { get; set; }
        public long? ExpenseTypeId { get; set; }
        public DateTime Date { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public long TaxRuleId { get; set; }
        public long EnteredTaxRuleId { get; set; }
        public long OvertimeId { get; set; }
        public long RateId { get; set; }
        public long RateVariationId { get; set; }
        public long CostRateId { get; set; }
        public long CostRateVariationId { get; set; }
        public long InvoiceRateId { get; set; }
        public long InvoiceRateVariationId { get; set; }
        public DateTime RateDate { get; set; }
        public DateTime CostDate { get; set; }
        public string Note { get; set; }
        public string Description { get; set; }
        public decimal CostIncTax { get; set; }
        public decimal Cost { get; set; }
        public decimal OverheadCost { get; set; }
        public decimal ActualCost { get; set; }
        public decimal StandardCost { get; set; }
        public decimal CostTotal { get; set; }
        public decimal ActualCostTotal { get; set; }
        public decimal StandardCostTotal { get; set; }
        public decimal Charge { get; set; }
        public decimal TargetCharge { get; set; }
        public decimal Markup { get; set; }
        public decimal ChargeTotal { get; set; }
        public decimal TargetChargeTotal { get; set; }
        public decimal Units { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal RateValue { get; set; }
        public decimal Value { get; set; }
        public decimal ValueTotal { get; set; }
        public decimal WipValue { get; set; }
        public decimal WipValueTotal { get; set; }
        public decimal PotentialValue { get; set; }
        public decimal PotentialValueTotal { get; set; }
        public decimal OverheadFactor { get; set; }
        public decimal OverheadAdjustment { get; set; }
        public decimal TargetProfit { get; set; }
        public bool IsUtilised { get; set; }
        public bool IsApprovalRequired { get; set; }
        public bool IsApprovalResubmitted { get; set; }
        public string ApprovalNote { get; set; }
        public string ApprovedBy { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public long? InvoiceId { get; set; }
        public long? InvoiceStageId { get; set; }
        public string DraftInvoiceNumber { get; set; }
        public DateTime? DraftInvoiceDate { get; set; }
        public decimal DraftInvoiceCharge { get; set; }
        public decimal DraftInvoiceRateValue { get; set; }
        public decimal DraftInvoiceValue { get; set; }
        public decimal DraftInvoiceValueTotal { get; set; }
        public decimal DraftInvoiceOriginalValue { get; set; }
        public decimal DraftInvoiceOriginalValueTotal { get; set; }
        public decimal DraftInvoiceMarkup { get; set; }
        public decimal DraftInvoiceMarkupTotal { get; set; }
        public decimal DraftInvoiceUnits { get; set; }
        public decimal DraftInvoiceTotalExTax { get; set; }
        public decimal DraftRevenueTotalExTax { get; set; }
        public bool DraftInvoiceLocked { get; set; }
        public decimal RevenueMarkupExTax { get; set; }
        public decimal NetInvoiceExTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal RevenueExTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public decimal InvoiceCharge { get; set; }
        public decimal InvoiceRateValue { get; set; }
        public decimal InvoiceValue { get; set; }
        public decimal InvoiceValueTotal { get; set; }
        public decimal InvoiceOriginalValue { get; set; }
        public decimal InvoiceOriginalValueTotal { get; set; }
        public decimal InvoiceMarkup { get; set; }
        public decimal InvoiceUnits { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal OriginalInvoiceCharge { get; set; }
        public bool InvoiceLocked { get; set; }
        public long? ReasonCodeId { get; set; }
        public string ReasonComment { get; set; }
        public long WriteOffStaffId { get; set; }
        public long BillId { get; set; }
        public decimal BillTotal { get; set; }
        public long? BillItemId { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int SourceApplication { get; set; }
        public long? SubmittedByStaffId { get; set; }
        public string TimerIds { get; set; }
        public decimal UnearnedIncomeValue { get; set; }
        public bool PreBillOffset { get; set; }
        public decimal ProRataRatio { get; set; }
        [NotMapped]
        public decimal AgreedValueChargeTotalExTax { get; set; }
        [NotMapped]
        public decimal AgreedValueChargeTotalIncTax { get; set; }
        public virtual BillItem BillItem { get; set; }
        [NotMapped]
        public bool CanChange { get; set; }
        [NotMapped]
        public string CanChangeMessage { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual Rate CostRate { get; set; }
        public virtual RateVariation CostRateVariation { get; set; }
        [NotMapped]
        public string DateDisplay { get; set; }
        [NotMapped]
        public string DisplayDescription { get; set; }
        [NotMapped]
        public string DisplayReasonCodeAndSummary { get; set; }
        [NotMapped]
        public string DisplaySummary { get; set; }
        [NotMapped]
        public decimal DraftInvoiceTotalIncTax { get; set; }
        [NotMapped]
        public decimal DraftInvoiceTotalTax { get; set; }
        public virtual TaxRule EnteredTaxRule { get; set; }
        public virtual ExpenseType ExpenseType { get; set; }
        [NotMapped]
        public bool InRange { get; set; }
        public virtual Invoice Invoice { get; set; }
        [NotMapped]
        public decimal InvoiceOriginalValueTotalIncTax { get; set; }
        [NotMapped]
        public decimal InvoiceOriginalValueTotalTax { get; set; }
        public virtual Rate InvoiceRate { get; set; }
        public virtual RateVariation InvoiceRateVariation { get; set; }
        public virtual InvoiceStage InvoiceStage { get; set; }
        [NotMapped]
        public decimal InvoiceTotalIncTax { get; set; }
        [NotMapped]
        public decimal InvoiceTotalTax { get; set; }
        [NotMapped]
        public bool IsApproved { get; set; }
        [NotMapped]
        public bool IsOpen { get; set; }
        [NotMapped]
        public PurchaseOrderBookmarksDTO Order { get; set; }
        public virtual Overtime Overtime { get; set; }
        public virtual Phase Phase { get; set; }
        [NotMapped]
        public bool PostSaveRemoveTimer { get; set; }
        [NotMapped]
        public bool PostSaveUpdateTimer { get; set; }
        public virtual Project Project { get; set; }
        [NotMapped]
        public bool Project_IsOfficeProject { get; set; }
        public virtual Rate Rate { get; set; }
        public virtual RateVariation RateVariation { get; set; }
        public virtual ReasonCode ReasonCode { get; set; }
        [NotMapped]
        public bool Selected { get; set; }
        [NotMapped]
        public long? SpecificStageId { get; set; }
        public virtual Contact Staff { get; set; }
        public virtual Stage Stage { get; set; }
        public virtual Task Task { get; set; }
        [NotMapped]
        public string TaskDisplay { get; set; }
        public virtual TaxRule TaxRule { get; set; }
        public virtual ICollection<TransactionNote> TransactionNotes { get; set; }
        public virtual Contact WriteOffStaff { get; set; }
    }
}
