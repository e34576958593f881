using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one transaction: time, an expense, travel, a bill line, a
    /// pre-bill or write-off balance, recorded against a project stage. It carries its cost and
    /// charge, and the draft and final invoice figures once it is put on an invoice.
    /// </summary>
    public class Transaction : BasePracticeModelWithOrganisationId, ITransactionCharge, IInvoiceTransactionCalculation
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
        public long? WriteOffStaffId { get; set; }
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
        public virtual Project Project { get; set; }
        public virtual Phase Phase { get; set; }
        public virtual Stage Stage { get; set; }
        public virtual Task Task { get; set; }
        public virtual Contact Staff { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual Contact WriteOffStaff { get; set; }
        public virtual ExpenseType ExpenseType { get; set; }
        public virtual TaxRule TaxRule { get; set; }
        public virtual TaxRule EnteredTaxRule { get; set; }
        public virtual Overtime Overtime { get; set; }
        public virtual Rate Rate { get; set; }
        public virtual RateVariation RateVariation { get; set; }
        public virtual Rate CostRate { get; set; }
        public virtual RateVariation CostRateVariation { get; set; }
        public virtual Rate InvoiceRate { get; set; }
        public virtual RateVariation InvoiceRateVariation { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual InvoiceStage InvoiceStage { get; set; }
        public virtual ReasonCode ReasonCode { get; set; }
        public virtual BillItem BillItem { get; set; }
        public virtual ICollection<TransactionNote> TransactionNotes { get; set; }

        /// <summary>
        /// Whether the current user may change the transaction, and why not, as worked out by the
        /// transaction service.
        /// </summary>
        [NotMapped]
        public bool CanChange { get; set; }
        [NotMapped]
        public string CanChangeMessage { get; set; }

        /// <summary>
        /// Marks set by the screens and services while they work through a list of transactions.
        /// </summary>
        [NotMapped]
        public bool Selected { get; set; }
        [NotMapped]
        public bool InRange { get; set; }
        [NotMapped]
        public string Result { get; set; }
        [NotMapped]
        public string Type { get; set; }
        [NotMapped]
        public bool PostSaveUpdateTimer { get; set; }
        [NotMapped]
        public bool PostSaveRemoveTimer { get; set; }

        /// <summary>
        /// The purchase order the transaction was raised against, when a document needs it.
        /// </summary>
        [NotMapped]
        public PurchaseOrderBookmarksDTO Order { get; set; }

        /// <summary>
        /// Tax and tax-inclusive totals of the draft and final invoice figures, filled in when the
        /// invoice is laid out.
        /// </summary>
        [NotMapped]
        public decimal DraftInvoiceTotalTax { get; set; }
        [NotMapped]
        public decimal DraftInvoiceTotalIncTax { get; set; }
        [NotMapped]
        public decimal InvoiceTotalTax { get; set; }
        [NotMapped]
        public decimal InvoiceTotalIncTax { get; set; }
        [NotMapped]
        public decimal InvoiceOriginalValueTotalTax { get; set; }
        [NotMapped]
        public decimal InvoiceOriginalValueTotalIncTax { get; set; }

        /// <summary>
        /// The stage the transaction is specifically billed under, when it is not StageId. No
        /// column or screen records one, so it is null (none): the draft invoice then matches the
        /// transaction by StageId alone.
        /// </summary>
        [NotMapped]
        public long? SpecificStageId { get; set; }

        /// <summary>
        /// The amount agreed for the transaction on the draft invoice, ex tax and inc tax (the tax
        /// being DraftInvoiceTotalTax, 0 until the invoice's tax is worked out).
        /// </summary>
        [NotMapped]
        public decimal AgreedValueChargeTotalExTax
        {
            get { return DraftInvoiceTotalExTax; }
        }
        [NotMapped]
        public decimal AgreedValueChargeTotalIncTax
        {
            get { return DraftInvoiceTotalExTax + DraftInvoiceTotalTax; }
        }

        /// <summary>
        /// Approved, or past approval (billed, complete or written off).
        /// </summary>
        [NotMapped]
        public bool IsApproved
        {
            get { return StatusId >= WellKnownConstants.TransactionStatus.Approved; }
        }

        /// <summary>
        /// Still open: not yet approved, so it may be edited or deleted.
        /// </summary>
        [NotMapped]
        public bool IsOpen
        {
            get { return !IsApproved; }
        }

        /// <summary>
        /// Not yet approved (the opposite of IsApproved).
        /// </summary>
        [NotMapped]
        public bool IsNotApproved
        {
            get { return !IsApproved; }
        }

        [NotMapped]
        public string StageDisplay
        {
            get { return Stage == null ? "" : Stage.Name; }
        }

        /// <summary>
        /// Transaction type ids under the names the accounts exports use.
        /// </summary>
        public static class TransactionTypes
        {
            public const long EXPENSE = WellKnownConstants.TransactionType.Cash;
        }

        [NotMapped]
        public string DateDisplay
        {
            get { return Date.ToString("d MMM yyyy"); }
        }

        [NotMapped]
        public string TaskDisplay
        {
            get { return Task == null ? "" : Task.Name; }
        }

        /// <summary>
        /// Who or what the transaction is for, by type: the staff member for time, cash and travel,
        /// the supplier for bills, and a fixed label for pre-bill, office expense, write-off and
        /// unearned income rows. The transaction list sorts by the same rule in its query.
        /// </summary>
        [NotMapped]
        public string DisplayDescription
        {
            get
            {
                if (TransactionTypeId == WellKnownConstants.TransactionType.Time || TransactionTypeId == WellKnownConstants.TransactionType.Cash
                    || TransactionTypeId == WellKnownConstants.TransactionType.Travel)
                {
                    return Staff == null ? "" : Staff.Name;
                }
                if (TransactionTypeId == WellKnownConstants.TransactionType.Bill)
                {
                    return Contact == null ? "" : Contact.Name;
                }
                if (TransactionTypeId == WellKnownConstants.TransactionType.Balance)
                {
                    return Strings.PrebillDescription;
                }
                if (TransactionTypeId == WellKnownConstants.TransactionType.OfficeExpense)
                {
                    return Strings.OfficeExpense;
                }
                if (TransactionTypeId == WellKnownConstants.TransactionType.InvoiceWriteOff)
                {
                    return Strings.InvoiceWriteOffTransactionDisplayDescription;
                }
                if (TransactionTypeId == WellKnownConstants.TransactionType.UnearnedIncome)
                {
                    return Strings.UnearnedIncome;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// One line for audit entries and links: date, description, rate and units, for example
        /// "3 Mar 2024 Jane Smith Senior Engineer 7.5".
        /// </summary>
        [NotMapped]
        public string DisplaySummary
        {
            get
            {
                var parts = new[] { DateDisplay, DisplayDescription, Rate == null ? "" : Rate.Name, Units.ToString("0.##") };
                return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
            }
        }

        /// <summary>
        /// The summary led by the write-off reason code and comment.
        /// </summary>
        [NotMapped]
        public string DisplayReasonCodeAndSummary
        {
            get
            {
                var reason = ReasonCode == null ? "" : ReasonCode.Code;
                if (!string.IsNullOrWhiteSpace(ReasonComment))
                {
                    reason = string.IsNullOrEmpty(reason) ? ReasonComment : reason + " " + ReasonComment;
                }
                return string.IsNullOrEmpty(reason) ? DisplaySummary : reason + ": " + DisplaySummary;
            }
        }

        #region ITransactionCharge

        /// <summary>
        /// The type of the rate charged (0 when the rate is not loaded).
        /// </summary>
        [NotMapped]
        public long Rate_TypeId
        {
            get { return Rate == null ? 0 : Rate.TypeId; }
        }

        [NotMapped]
        public decimal RateVariation_Value
        {
            get { return RateVariation == null ? 0 : RateVariation.Value; }
        }

        [NotMapped]
        public decimal RateVariation_Markup
        {
            get { return RateVariation == null ? 0 : RateVariation.Markup; }
        }

        /// <summary>
        /// The factor the overtime rate multiplies the charge by; 1 when there is no overtime.
        /// </summary>
        [NotMapped]
        public decimal Overtime_RateFactor
        {
            get { return Overtime == null ? 1 : Overtime.RateFactor; }
        }

        [NotMapped]
        public long Stage_FeeTypeId
        {
            get { return Stage == null ? 0 : Stage.FeeTypeId; }
        }

        [NotMapped]
        public bool Project_IsOfficeProject
        {
            get { return Project != null && Project.IsOfficeProject; }
        }

        #endregion
    }
}
