/*
 * Models one stage of a project's work breakdown as a stored entity scoped by organisation and
 * project, optionally placed under a WbsPhase. Besides its own settings (status, fee type, rates,
 * dates, contract and fee amounts), it carries many decimal totals for invoices, transactions,
 * budget and actual cost, profit and markup; these are plain values that this class sets nowhere
 * and does not derive. A few NotMapped properties compute their value from those totals, or from
 * the phase and position, when read. Virtual navigation properties link the stage to its project,
 * phase, status, tax rule and related collections.
 */
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WbsStage : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_Stage_1 orders its columns OrganisationId, ProjectId, Id, so queries that filter by
        /// organisation and project are covered. Id itself is generated by the database.
        /// </summary>
        [Index("IX_Stage_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_Stage_1", 1)]
        [Required]
        public override long OrganisationId { get; set; }

        [Index("IX_Stage_1", 2)]
        [Required]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long Sort { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Built on each read and not stored. With a phase, it joins the phase's Position and the
        /// stage's Position with a dot: phase 2 and stage 3 give "2.3". Without a PhaseId it is
        /// just "3". When PhaseId is set, the Phase navigation is dereferenced, so Phase must be
        /// loaded or lazily loadable at that point.
        /// </summary>
        [NotMapped]
        public string Number
        {
            get
            {
                return this.PhaseId.HasValue ? this.Phase.Position + "." + this.Position : this.Position.ToString();
            }
        }
        /// <summary>
        /// Nullable, because a stage may sit directly under the project with no phase, and that
        /// changes how Number is formed.
        /// </summary>
        public long? PhaseId { get; set; }
        public virtual WbsPhase Phase { get; set; }

        /// <summary>
        /// As a non-nullable long this always has a value, so [Required] cannot reject a zero. By
        /// Entity Framework naming convention, the Status navigation below is matched to this id.
        /// </summary>
        [Required]
        public long StatusId { get; set; }

        [Required]
        public long StatusTypeId { get; set; }
        public decimal SuccessFactor { get; set; }
        public long? CostCentreId { get; set; }
        public long? DisciplineId { get; set; }
        public long? DocumentPrefixId { get; set; }

        /// <summary>
        /// StringLength supplies the validation limit and its localised message, while MaxLength
        /// sets the column size. Both must change together; here the limit is 100 characters.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(Strings))]
        [StringLength(100, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Name { get; set; }

        [StringLength(100, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string ClientNumber { get; set; }

        /// <summary>
        /// Folder allows up to 200 characters and Color up to 10, and each limit is given twice,
        /// once for validation and once for the column.
        /// </summary>
        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Folder { get; set; }
        public string Note { get; set; }

        [StringLength(10, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(10)]
        public string Color { get; set; }
        public long RateGroupId { get; set; }
        public bool SpecificRatesOnly { get; set; }
        public DateTime? RatesForDate { get; set; }

        [Required]
        public long FeeTypeId { get; set; }

        /// <summary>
        /// NotMapped, so it is not stored and stays null after loading unless it is assigned.
        /// </summary>
        [NotMapped]
        public string FeeType { get; set; }
        public decimal ContractAmount { get; set; }
        public decimal ContractPercent { get; set; }
        public bool IsProjectContractAmount { get; set; }
        public decimal Fee { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal CapValue { get; set; }
        public decimal CapUsed => 0;
        public decimal CapAvailable => 0;
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool SpecificTasksOnly { get; set; }
        public decimal Charge { get; set; }
        public decimal Total { get; set; }
        public decimal RevenueForecast { get; set; }
        public decimal ForecastDuration { get; set; }
        public long TaxRuleId { get; set; }
        public virtual TaxRule TaxRule { get; set; }
        /// <summary>
        /// Like FeeType, it is not stored and is null until assigned on the object.
        /// </summary>
        [NotMapped]
        public string Tags { get; set; }
        // Invoices
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal InvoiceWriteUpExTax { get; set; }
        public decimal InvoiceWriteUpIncTax { get; set; }

        // List Only
        public decimal TargetChargeTotal { get; set; }
        public decimal BudgetVariance { get; set; }
        public decimal BudgetPercentComplete { get; set; }
        public decimal NetResidual { get; set; }
        public decimal CapUsedPercent { get; set; }
        public decimal InvoiceWip { get; set; }
        public decimal InvoiceRatio { get; set; }
        public decimal InvoiceRatioPercent { get; set; }
        public decimal ChargeInvoiced { get; set; }
        public decimal ChargeWIP { get; set; }
        public decimal FeeLessMargin { get; set; }
        public decimal BudgetAtCost { get; set; }
        public decimal WrittenOffCost { get; set; }
        public decimal TotalCost { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }

        /// <summary>
        /// Revenue is invoices less credits, computed on read: invoices of 1000 and credits of 150,
        /// both ex tax, give 850.
        /// </summary>
        [NotMapped]
        public decimal RevenueTotalExTax { get { return this.InvoiceTotalExTax - this.CreditTotalExTax; } }

        /// <summary>
        /// The same difference on the tax-inclusive totals: 1100 less 165 gives 935.
        /// </summary>
        [NotMapped]
        public decimal RevenueTotalIncTax { get { return this.InvoiceTotalIncTax - this.CreditTotalIncTax; } }
        public decimal LastInvoiceExTax { get; set; }
        public DateTime? LastInvoiceDate { get; set; }
        public decimal Budget { get; set; }
        public decimal BudgetUsed { get; set; }
        public decimal PercentBudgetUsed { get; set; }
        public decimal BudgetRemaining { get; set; }
        public decimal PercentBudgetRemaining { get; set; }
        public decimal Residual { get; set; }
        public decimal PercentComplete { get; set; }
        public decimal PercentToDate { get; set; }
        public decimal EstimatedProgress { get; set; }
        // Transactions
        public decimal TransactionValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionWipAndInvoicedValue { get; set; }
        public decimal TransactionWrittenOffValue { get; set; }
        public decimal TransactionInvoiceMarkupValue { get; set; }

        // Budget
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWipCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionBudgetWrittenOffCost { get; set; }
        /// <summary>
        /// Sum of invoiced and written-off budget cost, computed on read: an invoice cost of 500
        /// plus a written-off cost of 50 gives 550.
        /// </summary>
        [NotMapped]
        public decimal TransactionBudgetInvoiceAndWrittenOffCost { get { return this.TransactionBudgetInvoiceCost + this.TransactionBudgetWrittenOffCost; } }
        /// <summary>
        /// Adds WIP to the previous sum: WIP of 200, invoice of 500 and written off of 50 give 750.
        /// </summary>
        [NotMapped]
        public decimal TransactionBudgetWipInvoiceAndWrittenOffCost { get { return this.TransactionBudgetWipCost + this.TransactionBudgetInvoiceCost + this.TransactionBudgetWrittenOffCost; } }

        // Actual
        public decimal TransactionActualCost { get; set; }
        public decimal TransactionActualNonCommittedCost { get; set; }
        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionActualInvoiceCost { get; set; }
        public decimal TransactionActualWrittenOffCost { get; set; }
        /// <summary>
        /// Mirrors the budget pair above for actual cost: invoiced plus written off, computed on
        /// read and not stored.
        /// </summary>
        [NotMapped]
        public decimal TransactionActualInvoiceAndWrittenOffCost { get { return this.TransactionActualInvoiceCost + this.TransactionActualWrittenOffCost; } }
        /// <summary>
        /// Sums actual WIP, invoiced and written-off cost: 120 + 300 + 30 gives 450.
        /// </summary>
        [NotMapped]
        public decimal TransactionActualWipInvoiceAndWrittenOffCost { get { return this.TransactionActualWipCost + this.TransactionActualInvoiceCost + this.TransactionActualWrittenOffCost; } }
        public decimal ProfitBudget { get; set; }
        public decimal ProfitBudgetNonCommitted { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal ProfitBudgetInvoiced { get; set; }
        public decimal ProfitPercentBudget { get; set; }
        public decimal ProfitPercentBudgetNonCommitted { get; set; }
        public decimal ProfitPercentBudgetEstimated { get; set; }
        public decimal ProfitPercentBudgetInvoiced { get; set; }
        public decimal MarkupPercentBudget { get; set; }
        public decimal MarkupPercentBudgetNonCommitted { get; set; }
        public decimal MarkupPercentBudgetEstimated { get; set; }
        public decimal MarkupPercentBudgetInvoiced { get; set; }
        public decimal ProfitActual { get; set; }
        public decimal ProfitActualNonCommitted { get; set; }
        public decimal ProfitActualEstimated { get; set; }
        public decimal ProfitActualInvoiced { get; set; }
        public decimal ProfitPercentActual { get; set; }
        public decimal ProfitPercentActualNonCommitted { get; set; }
        public decimal ProfitPercentActualEstimated { get; set; }
        public decimal ProfitPercentActualInvoiced { get; set; }
        public decimal MarkupPercentActual { get; set; }
        public decimal MarkupPercentActualNonCommitted { get; set; }
        public decimal MarkupPercentActualEstimated { get; set; }
        public decimal MarkupPercentActualInvoiced { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// CreatedBy and UpdatedBy are capped at 100 characters; this class does not set the
        /// non-nullable dates beside them.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// The navigation properties are virtual so Entity Framework can load them lazily.
        /// CostCentre, Discipline and DocumentPrefix match the nullable ids above, so each of them
        /// may be absent.
        /// </summary>
        public virtual CostCentre CostCentre { get; set; }
        public virtual Discipline Discipline { get; set; }
        public virtual ProjectStatus Status { get; set; }
        public virtual DocumentPrefix DocumentPrefix { get; set; }
        /// <summary>
        /// No constructor initialises these collections, so on a new instance they are null until
        /// assigned or loaded.
        /// </summary>
        public virtual ICollection<ProjectContact> SubManagers { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        public virtual ICollection<StageEstimatedProgress> StageEstimatedProgresses { get; set; }
    }
}
