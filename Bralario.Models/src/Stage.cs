using Newtonsoft.Json;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// An Entity Framework entity for one project stage. Mapped columns hold stored totals, and the
    /// [NotMapped] members are worked out from them in memory on each read. Members marked
    /// [NotMapped] cannot be used inside LINQ to Entities queries, so filter or sort on them only
    /// after the rows have been loaded.
    /// </summary>
    [DebuggerDisplay("Id: {Id}, Name: {Name}")]
    public class Stage : BasePracticeModelWithOrganisationId, Abstract.IElasticChild, Abstract.IDependencyItem
    {
        /// <summary>
        /// EVMUpdateDate is set to the UTC time of construction, and DefaultIsUtilised starts as
        /// true. When Entity Framework loads a row it runs this constructor first and then
        /// overwrites the mapped values with the stored ones.
        /// </summary>
        public Stage()
        {   
            Delete = false;
            DefaultExcludeFromUtilisation = false;
            DefaultIsUtilised = true;
            IsLeave = false;
            // UTC is used so the stamp does not depend on the server's time zone.
            EVMUpdateDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Column 3 of the composite index IX_Stage_1, which is ordered OrganisationId, ProjectId,
        /// Id. Queries that filter on the leading columns can use it.
        /// </summary>
        [Key]
        [Index("IX_Stage_1", 3)]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// The first column of IX_Stage_1. Overrides the base class property so the index
        /// attributes can be attached here.
        /// </summary>
        [Required]
        [Index("IX_Stage_1", 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// The second column of IX_Stage_1.
        /// </summary>
        [Required]
        [Index("IX_Stage_1", 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        public long Sort { get; set; }
        public int Position { get; set; }
        public bool IsTemplate { get; set; }

        /// <summary>
        /// Not persisted, so it is empty unless a caller fills it after loading.
        /// </summary>
        [NotMapped]
        public string Number { get; set; }


        [NotMapped]
        public bool DeleteBudget { get; set; }

        public long? PhaseId { get; set; }
        public virtual Phase Phase { get; set; }
       
        public long? OfficeId { get; set; }
        public virtual Office Office { get; set; }

        [Display(ResourceType = typeof(L10n.Strings), Name = "Name")]
        [StringLength(100, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(100)]
        public string Name { get; set; }

        [StringLength(100, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(100)]
        public string ClientNumber { get; set; }

        [StringLength(200, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(200)]
        public string Folder { get; set; }

        [Display(ResourceType = typeof(L10n.Strings), Name = "Scope")]
        public string Note { get; set; }

        [StringLength(10, ErrorMessageResourceType = typeof(L10n.Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        [MaxLength(10)]
        public string Color { get; set; }



        [Required]
        public long StatusId { get; set; }

        [Required]
        public long StatusTypeId { get; set; }



        /// <summary>
        /// Sets the status id and status type id together so they stay paired. Status-type checks
        /// such as BlockElasticChanges and the billable WIP cap read StatusTypeId, not the loaded
        /// Status.
        /// </summary>
        public void SetStatus(long statusId, long statusTypeId)
        {
            StatusId = statusId;
            StatusTypeId = statusTypeId;
        }


        public decimal SuccessFactor { get; set; }

        /// <summary>
        /// Not persisted and recomputed on each read.
        /// </summary>
        [NotMapped]
        public decimal SuccessFactorPercentage
        {
            // SuccessFactor is held as a fraction, so 0.75 is shown as 75.
            get { return SuccessFactor * 100; }
        }


        public long? CostCentreId { get; set; }
        public long? DisciplineId { get; set; }
        public long? DocumentPrefixId { get; set; }

        public long RateGroupId { get; set; }
        public bool SpecificRatesOnly { get; set; }
        public DateTime? RatesForDate { get; set; }

        [Required]
        public long FeeTypeId { get; set; }
        [NotMapped]
        public string FeeType { get; set; }

        public decimal ContractAmount { get; set; }

        public decimal ContractPercent { get; set; }

        public bool IsProjectContractAmount { get; set; }

        /// <summary>
        /// Holds the stage's fee amount when fee type is a standard or a value.
        /// </summary>
        public decimal Fee { get; set; }

        /// <summary>
        /// Holds the stage's fee value before potential adjustements.
        /// </summary>
        public decimal AgreedFee { get; set; }

        /// <summary>
        /// Cap: Holds the stage's cap value when fee type is a cap or fee-cap.
        /// </summary>
        public decimal CapValue { get; set; }

        /// <summary>
        /// Holds the stage's invoiced amount to date when fee type is a cap or fee-cap.
        /// </summary>
        public decimal CapUsed
        {
            // Fee type 40 returns the invoiced total ex tax, and every other fee type returns 0.
            // The value is read-only and worked out on each access.
            get
            {
                if (FeeTypeId == 40)
                {
                    return InvoiceTotalExTax;
                }
                else
                {
                    return 0.00M;
                }
            }
        }

        /// <summary>
        /// Holds the amount left to invoice to complete the stage when fee type is a cap or fee-cap.
        /// </summary>
        public decimal CapAvailable
        {
            // Only fee type 40 gets a figure here; every other fee type returns 0, not null. The
            // result is not clamped, so invoicing past the cap makes it negative. Example:
            // CapValue 10000 less 12000 invoiced gives -2000.
            get
            {
                if (FeeTypeId == 40)
                {
                    return CapValue - InvoiceTotalExTax;
                }
                else
                {
                    return 0.00M;
                }
            }
        }


        public decimal AgreedFeeAndCap { get; set; }
        public decimal FeeAndCap { get; set; }


        public decimal FeeOrCap
        {
            // Picks the fee-type limit used to cap billable WIP. Fee type 40 uses CapValue, fee
            // types 50, 10 and 20 use Fee, and every other fee type gets 0.
            get
            {
                if (FeeTypeId == 40)
                    return CapValue;
                else if (FeeTypeId == 50 || FeeTypeId == 10 || FeeTypeId == 20)
                    return Fee;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns the maximum amount the client is invoiced.
        /// </summary>
        public decimal TotalFee
        {
            get
            {
                // Returns Fee whatever the fee type, including fee type 40, where FeeOrCap uses
                // CapValue instead.
                return Fee;
            }
        }

        /// <summary>
        /// Holds the charges as per <c>TransactionOriginalValue</c> or <c>TotalFee</c> (depending on whichever is lower) for fee-limited fee types. Otherwise holds the charges as per <c>TransactionOriginalValue</c>.
        /// </summary>
        public decimal TotalCharge
        {
            // For fee types 50, 10 and 40 this returns the lower of TransactionOriginalValue and
            // TotalFee. All other fee types, including 20, return the uncapped original value.
            // Example: original value 12000 with a TotalFee of 10000 gives 10000.
            get
            {
                if (FeeTypeId == 50 || FeeTypeId == 10 || FeeTypeId == 40)
                {
                    // When the two values are equal the original value is returned, which is the
                    // same number either way.
                    if (TransactionOriginalValue <= TotalFee)
                    {
                        return TransactionOriginalValue;
                    }
                    else
                    {
                        return TotalFee;
                    }
                }
                else
                {
                    return TransactionOriginalValue;
                }
            }
        }



        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool SpecificTasksOnly { get; set; }

        public bool DefaultIsUtilised { get; set; }

        public bool DefaultExcludeFromUtilisation { get; set; }


        public decimal Charge { get; set; }
        public decimal Total { get; set; }
        public decimal RevenueForecast { get; set; }
        public decimal ForecastDuration { get; set; }
        public bool CustomForecastWarning { get; set; }



        public long TaxRuleId { get; set; }
        public virtual TaxRule TaxRule { get; set; }

        [NotMapped]
        public string Tags { get; set; }


        #region INVOICING NET AMOUNTS
        [Documentation("Invoice Total Ex Tax", "The sum of all the invoice stages, attached to an invoice type 'I'")]
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }

        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal InvoiceWriteUpExTax { get; set; }
        public decimal InvoiceWriteUpIncTax { get; set; }
        #endregion

        #region DATA FROM PROJECT COST USAGE - USED BY STAFF QUERIES
        public decimal TargetChargeTotal { get; set; }
        public decimal BudgetVariance { get; set; }
        public decimal BudgetPercentComplete { get; set; }
        public decimal NetResidual { get; set; }

        /// <summary>
        /// Gets residual based on WIP rather than target value.
        /// </summary>
        [NotMapped]
        public decimal NetResidualWIP
        {
            // Both operands are stored values, so this is only as current as the last time they
            // were calculated. It is negative when WIP exceeds the residual.
            get { return Residual - ChargeWIP; }
        }

        public decimal WriteUpRatio { get; set; }

        public decimal CapUsedPercent { get; set; }

        public decimal CapAvailablePercent { get; set; }

        #endregion

        #region BUDGETING INVOICING RATIOS
        public decimal InvoiceWip { get; set; }
        public decimal InvoicedAndWIP { get; set; }
        public decimal InvoiceRatio { get; set; }
        public decimal InvoiceRatioPercent { get; set; }
        public decimal ChargeInvoiced { get; set; }
        public decimal ChargeWIP { get; set; }




        public decimal FeeLessMargin { get; set; }
        public decimal BudgetAtCost { get; set; }
        public decimal WrittenOffCost { get; set; }
        public decimal TotalCost { get; set; }

        public decimal InvoiceAndWip { get; set; }
        public decimal RevenueAndWip { get; set; }


        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        #endregion







        [NotMapped]
        public decimal TransactionInvoicedAndWrittenOffValue
        {
            get
            {
                // Sum of written-off and invoiced transaction values. It is the divisor in
                // RecoveryRatio.
                return TransactionWrittenOffValue + TransactionInvoicedValue;
            }
        }

        [NotMapped]
        public decimal RevenueMarkupExTax
        {
            get
            {
                // Passes the stored revenue markup through unchanged.
                return TransactionRevenueMarkupExTax;
            }
        }

        [NotMapped]
        public decimal RecoveryRatio
        {
            // Revenue ex tax divided by the invoiced plus written-off transaction value. The
            // non-zero check on the divisor avoids a DivideByZeroException. Example: revenue 900
            // over 1000 gives 0.9.
            get
            {
                decimal RecoveryRatio = 0;

                // The ratio is 0 when there is nothing to divide by and also when there is no
                // revenue, so a 0 result does not tell those two cases apart.
                if (TransactionInvoicedAndWrittenOffValue != 0 && RevenueTotalExTax != 0)
                {
                    RecoveryRatio = RevenueTotalExTax / TransactionInvoicedAndWrittenOffValue;
                }

                return RecoveryRatio;
            }
        }

        [NotMapped]
        public decimal RecoveryPercent
        {
            get
            {
                // The ratio is scaled to a percentage and rounded to 2 places, with halves rounded
                // away from zero. Example: 0.123456 becomes 12.35, and -0.12345 becomes -12.35.
                return Math.Round(RecoveryRatio * 100, 2, MidpointRounding.AwayFromZero);
            }
        }

        [NotMapped]
        public decimal TransactionBillableWipValue
        {
            // Billable WIP depends on fee type and status type. Fee type 20 returns
            // TransactionWipValue unchanged, with no cap, even when it is zero or negative. For
            // every other fee type, a WIP of zero or below yields 0. Positive WIP is then capped
            // by FeeOrCap when the status type is 10, and by Residual otherwise.
            get
            {
                // This branch runs before the positive-WIP check, so for fee type 20 a negative
                // WIP flows straight into RevenueTotalExTaxAndBillableWip.
                if (FeeTypeId == 20)
                {
                    // Always and all
                    return TransactionWipValue;
                }
                else if (TransactionWipValue > 0)
                {
                    // Example for status type 10: WIP 1200 and FeeOrCap 1000 return 1000, while
                    // WIP 800 returns 800. FeeOrCap is 0 for fee types other than 10, 20, 40 and
                    // 50, so those fee types always get 0 here.
                    if (StatusTypeId == 10)
                    {
                        if (TransactionWipValue > FeeOrCap)
                        {
                            return FeeOrCap;
                        }
                        else
                        {
                            return TransactionWipValue;
                        }
                    }
                    else
                    {
                        // In any other case only if there is new residual
                        if (Residual > TransactionWipValue)
                        {
                            return TransactionWipValue;
                        }
                        else
                        {
                            return Residual;
                        }
                    }
                }
                else return 0;
            }
        }

        [NotMapped]
        public decimal RevenueTotalExTaxAndBillableWip
        {
            get
            {
                decimal RevenuePlusWipCapped = 0;
                // Adds revenue to the billable WIP above, not to raw WIP. Example: revenue 900
                // plus billable WIP 300 gives 1200.
                RevenuePlusWipCapped = RevenueTotalExTax + TransactionBillableWipValue;
                return RevenuePlusWipCapped;
            }
        }






        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        public decimal LastInvoiceExTax { get; set; }

        public DateTime? LastInvoiceDate { get; set; }


        public decimal BudgetEstimate { get; set; }

        // Budget Values
        /// <summary>
        /// Gets or sets ONLY the user inputted movements to the budget
        /// </summary>
        public decimal Budget { get; set; }
        /// <summary>
        /// Gets or sets the combined values of budget-used + wip + invoiced + written off value, WITHOUT tax
        /// </summary>
        public decimal BudgetUsed { get; set; }
        /// <summary>
        /// Gets or sets the percentage of budget-used vs. amount budgeted
        /// </summary>
        public decimal PercentBudgetUsed { get; set; }
        /// <summary>
        /// Gets or sets the amount that remains to be budgeted
        /// </summary>
        public decimal BudgetRemaining { get; set; }
        /// <summary>
        /// Gets or sets the percentage remaining to be budgeted (amount remaining vs total budget)
        /// </summary>
        public decimal PercentBudgetRemaining { get; set; }

        public decimal Residual { get; set; }

        public decimal PercentComplete { get; set; }

        /// <summary>
        /// Gets or sets the percentage that the stage's progress is complete (using percentComplete multiplied by estimatedProgress)
        /// </summary>
        public decimal PercentToDate { get; set; }
        /// <summary>
        /// Gets or sets the percent allocation of the fee value
        /// </summary>
        public decimal EstimatedProgress { get; set; }

        /// <summary>
        /// Gets or sets the total of values entered as new, i.e. saved but not yet approved, in dollars
        /// </summary>
        public decimal TransactionValue { get; set; }
        /// <summary>
        /// Gets or sets the original committed amount of the stage, i.e. the full amount of all approved committed transactions regardless of whether
        /// they were written off or not, in dollars.
        /// </summary>
        public decimal TransactionOriginalValue { get; set; }
        /// <summary>
        /// Gets or sets the non-committed values of the stage, in dollars.
        /// </summary>
        public decimal TransactionNonCommittedValue { get; set; }
        /// <summary>
        /// Gets or sets the work-in-progress values, i.e. billable costs that have not yet been billed, in dollars.
        /// </summary>
        public decimal TransactionWipValue { get; set; }
        /// <summary>
        /// Gets or sets the value of transactions that been added to invoices, in dollars.
        /// </summary>
        public decimal TransactionInvoicedValue { get; set; }
        /// <summary>
        /// Gets or sets the value of transactions that been added to draft invoices, in dollars.
        /// </summary>
        public decimal TransactionDraftInvoicedValue { get; set; }
        /// <summary>
        /// Gets or sets the value of transactions including both WIP and invoiced values, in dollars.
        /// </summary>
        public decimal TransactionWipAndInvoicedValue { get; set; }
        /// <summary>
        /// Gets or sets the value of written-off transactions, in dollars.
        /// </summary>
        public decimal TransactionWrittenOffValue { get; set; }
        /// <summary>
        /// Gets or sets the combined value of WIP less the amount of WIP on draft invoices.
        /// </summary>
        public decimal TransactionWipExDraftInvoiceValue { get; set; }
        [Obsolete("Use TransactionRevenueMarkupExTax")]
        public decimal TransactionInvoiceMarkupValue { get; set; }
        public decimal TransactionRevenueMarkupExTax { get; set; }

        // Budget Costs
        /// <summary>
        /// Gets or sets the total budget cost of the stage, in dollars.
        /// </summary>
        public decimal TransactionBudgetCost { get; set; }
        /// <summary>
        /// Gets or sets the non-committed budget cost of the stage, in dollars.
        /// </summary>
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        /// <summary>
        /// Gets or sets the budget cost of work-in-progress charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionBudgetWipCost { get; set; }
        /// <summary>
        /// Gets or sets the budget cost of invoiced charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionBudgetInvoiceCost { get; set; }
        /// <summary>
        /// Gets or sets the budget cost of written-off charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionBudgetWrittenOffCost { get; set; }


        /// <summary>
        /// Gets or sets the date of the last budget calculation
        /// </summary>
        public DateTime? BudgetDate { get; set; }


        #region Cost Calculation Aggregates
        [NotMapped]
        public decimal TransactionBudgetInvoiceAndWrittenOffCost
        {
            // Worked out on each read from stored budget costs. Example: invoice cost 400 plus
            // written-off cost 100 gives 500.
            get { return TransactionBudgetInvoiceCost + TransactionBudgetWrittenOffCost; }
        }

        [NotMapped]
        public decimal TransactionBudgetWipInvoiceAndWrittenOffCost
        {
            // Budget WIP, invoice and written-off costs added together, recomputed on each read.
            get { return TransactionBudgetWipCost + TransactionBudgetInvoiceCost + TransactionBudgetWrittenOffCost; }
        }

        [NotMapped]
        public decimal TransactionBudgetWipAndWrittenOffCost
        {
            get { return TransactionBudgetWipCost + TransactionBudgetWrittenOffCost; }
        }
        #endregion

        // Actual Costs
        /// <summary>
        /// Gets or sets the total actual cost of the stage, in dollars.
        /// </summary>
        public decimal TransactionActualCost { get; set; }
        /// <summary>
        /// Gets or sets the non-committed actual cost of the stage, in dollars.
        /// </summary>
        public decimal TransactionActualNonCommittedCost { get; set; }
        /// <summary>
        /// Gets or sets the actual cost of work-in-progress charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionActualWipCost { get; set; }
        /// <summary>
        /// Gets or sets the actual cost of invoiced charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionActualInvoiceCost { get; set; }
        /// <summary>
        /// Gets or sets the actual cost of written-off charges added to the stage, in dollars.
        /// </summary>
        public decimal TransactionActualWrittenOffCost { get; set; }

        /// <summary>
        /// Provides a placeholder for the amount added using the minimum check when combining billable WIP and invoiced items, i.e.
        /// the amount added from only the WIP that can be recovered as revenue.
        /// </summary>
        [NotMapped]
        public decimal RevenuePlusWipCapped { get; set; }
        #region Revenue Calculation Aggregates

        [NotMapped]
        public decimal TransactionActualInvoiceAndWrittenOffCost
        {
            // Actual invoice cost plus actual written-off cost, recomputed on each read.
            get { return TransactionActualInvoiceCost + TransactionActualWrittenOffCost; }
        }

        [NotMapped]
        public decimal TransactionActualWipAndWrittenOffCost
        {
            get { return TransactionActualWipCost + TransactionActualWrittenOffCost; }
        }

        [NotMapped]
        public decimal TransactionActualWipInvoiceAndWrittenOffCost
        {
            // Actual WIP, invoice and written-off costs added together, recomputed on each read.
            get { return TransactionActualWipCost + TransactionActualInvoiceCost + TransactionActualWrittenOffCost; }
        }
        #endregion

        // PROJECT PROFIT CALCULATIONS
        public decimal ProfitBudget { get; set; }
        public decimal ProfitBudgetWIP { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal ProfitBudgetNonCommitted { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal ProfitBudgetInvoiced { get; set; }

        public decimal ProfitPercentBudget { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal ProfitPercentBudgetNonCommitted { get; set; }
        public decimal ProfitPercentBudgetEstimated { get; set; }
        public decimal ProfitPercentBudgetInvoiced { get; set; }

        public decimal MarkupPercentBudget { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal MarkupPercentBudgetNonCommitted { get; set; }
        public decimal MarkupPercentBudgetEstimated { get; set; }
        public decimal MarkupPercentBudgetInvoiced { get; set; }

        public decimal ProfitActual { get; set; }
        public decimal ProfitActualWIP { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal ProfitActualNonCommitted { get; set; }
        public decimal ProfitActualEstimated { get; set; }
        public decimal ProfitActualInvoiced { get; set; }

        public decimal ProfitPercentActual { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal ProfitPercentActualNonCommitted { get; set; }
        public decimal ProfitPercentActualEstimated { get; set; }
        public decimal ProfitPercentActualInvoiced { get; set; }

        public decimal MarkupPercentActual { get; set; }
        [Obsolete("Calculating profits on uncommitted WIP is not needed")]
        public decimal MarkupPercentActualNonCommitted { get; set; }
        public decimal MarkupPercentActualEstimated { get; set; }
        public decimal MarkupPercentActualInvoiced { get; set; }

        public bool ConstructionFeeInclude { get; set; }
        public decimal ConstructionFeePercent { get; set; }
        public decimal ConstructionFeeValue { get; set; }

        [NotMapped]
        public long AddToPhaseId { get; set; }

        [NotMapped]
        public string StatusName
        {
            // Gives an empty string rather than null when Status is not loaded. The display
            // properties further down handle Phase, Discipline and CostCentre the same way.
            get { return Status != null ? Status.Name : ""; }
        }

        /// <summary>
        /// Not persisted and false on every new instance, so the cost and profit selectors below
        /// return budget figures unless a caller sets this flag after loading.
        /// </summary>
        [NotMapped]
        public bool ShowActualCosts { get; set; }

        /// <summary>
        /// Also not persisted. It switches the profit-percent selectors between profit percent
        /// (true) and markup percent (false).
        /// </summary>
        [NotMapped]
        public bool ShowProfitGross { get; set; }

        [NotMapped]
        public decimal TransactionCost
        {
            get
            {
                // Actual cost when ShowActualCosts is set, otherwise budget cost. The properties
                // that follow use the same switch.
                return ShowActualCosts ? TransactionActualCost : TransactionBudgetCost;
            }
        }

        [NotMapped]
        public decimal TransactionNonCommittedCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualNonCommittedCost : TransactionBudgetNonCommittedCost;
            }
        }

        [NotMapped]
        public decimal TransactionWipCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualWipCost : TransactionBudgetWipCost;
            }
        }

        [NotMapped]
        public decimal TransactionInvoiceCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualInvoiceCost : TransactionBudgetInvoiceCost;
            }
        }

        [NotMapped]
        public decimal TransactionWrittenOffCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualWrittenOffCost : TransactionBudgetWrittenOffCost;
            }
        }

        [NotMapped]
        public decimal TransactionInvoiceAndWrittenOffCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualInvoiceAndWrittenOffCost : TransactionBudgetInvoiceAndWrittenOffCost;
            }
        }

        [NotMapped]
        public decimal TransactionWIPInvoiceAndWrittenOffCost
        {
            get
            {
                return ShowActualCosts ? TransactionActualWipInvoiceAndWrittenOffCost : TransactionBudgetWipInvoiceAndWrittenOffCost;
            }
        }

        [NotMapped]
        public List<Note> Notes { get; set; }

        [NotMapped]
        public List<CustomFieldValueJson> CustomFields { get; set; }

        [NotMapped]
        public decimal ProfitInvoiced
        {
            get { return ShowActualCosts ? ProfitActualInvoiced : ProfitBudgetInvoiced; }
        }

        [NotMapped]
        public decimal Profit
        {
            get { return ShowActualCosts ? ProfitActual : ProfitBudget; }
        }

        [NotMapped]
        public decimal ProfitEstimated
        {
            get { return ShowActualCosts ? ProfitActualEstimated : ProfitBudgetEstimated; }
        }

        [NotMapped]
        public decimal ProfitWIP
        {
            get { return ShowActualCosts ? ProfitActualWIP : ProfitBudgetWIP; }
        }

        /// <summary>
        /// Returns value based on ustils show actual costs and ActualProfitGross or BudgetProfitGross
        /// </summary>
        [NotMapped]
        public decimal ProfitPercentIncWIPCostAndValue
        {
            // The two flags select one of four stored figures. ShowActualCosts picks actual or
            // budget, and ShowProfitGross picks profit percent or markup percent. This property
            // uses the Estimated set.
            get
            {
                if (ShowActualCosts)
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentActualEstimated;
                    }
                    else
                    {
                        return MarkupPercentActualEstimated;
                    }
                }
                else
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentBudgetEstimated;
                    }
                    else
                    {
                        return MarkupPercentBudgetEstimated;
                    }
                }
            }
        }



        public void SetSuccessFactor(ProjectStatus status)
        {
            // A status with status type 10 supplies its own success factor; every other status
            // gives 1. The status must not be null, because its StatusTypeId is read directly.
            SuccessFactor = status.StatusTypeId == 10 ? status.SuccessFactor : 1;
        }

        [NotMapped]
        public decimal ProfitPercentExcludingWIP
        {
            // The same four-way choice as above, but over the Invoiced set.
            get
            {
                if (ShowActualCosts)
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentActualInvoiced;
                    }
                    else
                    {
                        return MarkupPercentActualInvoiced;
                    }
                }
                else
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentBudgetInvoiced;
                    }
                    else
                    {
                        return MarkupPercentBudgetInvoiced;
                    }
                }
            }
        }

        [NotMapped]
        public decimal ProfitPercentIncludingWIP
        {
            // The same four-way choice again, over the base figures with no suffix.
            get
            {
                if (ShowActualCosts)
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentActual;
                    }
                    else
                    {
                        return MarkupPercentActual;
                    }
                }
                else
                {
                    if (ShowProfitGross)
                    {
                        return ProfitPercentBudget;
                    }
                    else
                    {
                        return MarkupPercentBudget;
                    }
                }
            }
        }

        [NotMapped]
        public Contact Manager
        {
            // Never returns null from these branches. A new empty Contact stands in when
            // SubManagers is not loaded or no entry is flagged as stage manager, so callers cannot
            // use a null check to detect a missing manager.
            get
            {
                if (SubManagers == null)
                {
                    return new Contact();
                }
                else
                {
                    // If several contacts are flagged as stage manager, only the first in
                    // collection order is used.
                    var x = SubManagers.Where(a => a.IsStageManager).FirstOrDefault();

                    if (x == null)
                    {
                        return new Contact();
                    }
                    else
                    {
                        return x.Contact;
                    }
                }
            }
        }

        [NotMapped]
        public decimal FeeTax { get; set; }

        [NotMapped]
        public decimal FeeIncTax { get; set; }

        [NotMapped]
        public string ImageUrl { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsBudgetAutoGenerated { get; set; }

        public virtual CostCentre CostCentre { get; set; }
        public virtual Discipline Discipline { get; set; }

        public virtual ProjectStatus Status { get; set; }

        public virtual DocumentPrefix DocumentPrefix { get; set; }
        public virtual ICollection<ProjectContact> SubManagers { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        public virtual ICollection<TaskRateStaff> TaskRateStaffs { get; set; }
        public virtual ICollection<StageEstimatedProgress> StageEstimatedProgresses { get; set; }

        public virtual ICollection<ResourcingEstimate> ResourcingEstimates { get; set; }


        public virtual ICollection<Forecast> Forecasts { get; set; }
        public virtual ICollection<InvoiceStage> InvoiceStages { get; set; }
        public virtual ICollection<StageResourcingSummary> StageResourcingSummaries { get; set; }

        #region Utils
        /// <summary>
        /// Not persisted. The constructor sets it false, and a caller sets it to flag the stage for
        /// deletion.
        /// </summary>
        [NotMapped]
        public bool Delete { get; set; }

        [NotMapped]
        public long ManagerId { get; set; }

        #endregion

        [NotMapped]
        public decimal AmountExTax
        {
            // Invoice total and credit total ex tax are simply added, so the net figure depends on
            // the sign the credit total is stored with.
            get { return InvoiceTotalExTax + CreditTotalExTax; }
        }

        [NotMapped]
        public decimal? UnearnedIncomeTransactionValue { get; set; }

        public bool CalculateResourcingFromBudget { get; set; }

        public long ForecastDistributionTypeId { get; set; }

        public bool IsLeave { get; set; }

        public DateTime? CompletedDate { get; set; }



        #region EVM
        public decimal? BudgetAtCompletion { get; set; }
        public decimal? ActualCost { get; set; }

        /// <summary>
        /// Equal To  <see cref="ResourceAllocationStage.ActualCost"/>  / <see cref="Stage.BudgetAtCompletion"/> * 100, Value Reported as a percetage
        /// </summary>
        public decimal? ActualCostPercentage { get; set; }


        /// <summary>
        ///  EV is the value of all work completed expressed as an approved budget amount.
        ///  Equals  <see cref="Stage.BudgetAtCompletion"/>  * ( <see cref="Stage.PercentComplete"/> / 100).
        /// </summary>
        public decimal? EstimatedValue { get; set; }

        /// <summary>
        ///  Equal to <see cref="ResourceAllocationStage.EstimatedValue"/> / <see cref="Stage.BudgetAtCompletion"/> * 100
        /// </summary>
        public decimal? EstimatedValuePercentage { get; set; }

        /// <summary>
        /// PV is the authorised budget assigned to time the work scheduled to be accomplished during a given period
        /// Equal to  <see cref="Stage.BudgetAtCompletion"/> *  ( <see cref="ComputeTime()"/> / <see cref="ResourceAllocationStage.PlannedDuration"/>)  where <see cref="Stage.BudgetAtCompletion"/> > 0.
        /// </summary>
        public decimal? PlannedValue { get; set; }

        /// <summary>
        /// Equal to <see cref="ResourceAllocationStage.PlannedValue"/> / <see cref="Stage.BudgetAtCompletion"/> * 100
        /// </summary>
        public decimal? PlannedValuePercentage { get; set; }

        /// <summary>
        /// (CPI) Cost Performance Index is a measure of cost efficiency on a project.
        /// Equal to <see cref="ResourceAllocationStage.EstimatedValue"/> /  <see cref="ResourceAllocationStage.ActualCost"/>  where <see cref="ResourceAllocationStage.ActualCost"/> > 0 , where less than 1 is bad. 
        /// </summary>
        public decimal? CPI { get; set; }

        /// <summary>
        ///  (SPI) Equal to <see cref="ResourceAllocationStage.EstimatedValue"/> / <see cref="ResourceAllocationStage.PlannedValue"/>  where <see cref="ResourceAllocationStage.PlannedValue"/> > 0 , where less than 1 is bad
        /// </summary>
        public decimal? SPI { get; set; }

        /// <summary>
        /// (CV) is the arithmetic difference between the actual cost and estimated value for a period.
        /// Equal to  <see cref="ResourceAllocationStage.EstimatedValue"/>  -  <see cref="ResourceAllocationStage.ActualCost"/>  
        /// </summary>
        public decimal? CostVariance { get; set; }

        /// <summary>
        /// Equal to <see cref="ResourceAllocationStage.CostVariance"/> / <see cref="ResourceAllocationStage.EstimatedValue"/> * 100
        /// </summary>
        public decimal? CostVariancePercentage { get; set; }

        /// <summary>
        /// (SV) is the difference between the work completed to-date using monetary values and the work scheduled using monetary values.
        /// Equals <see cref="Stage.EstimatedValue"/>  -  <see cref="Stage.PlannedValue"/>
        /// </summary>
        public decimal? ScheduleVariance { get; set; }

        /// <summary>
        /// Equal to <see cref="Stage.ScheduleVariance"/> / <see cref="Stage.EstimatedValue"/> * 100
        /// </summary>
        public decimal? ScheduleVariancePercentage { get; set; }


        /// <summary>
        /// (EAC)  Is an Estimate in Cost at Completion - values between 0 and 10000
        /// Equal to <see cref="ResourceAllocationStage.BudgetAtCompletion"/> * <see cref="ResourceAllocationStage.CPI"/>
        /// </summary>
        public decimal? EstimatedCostAtCompletion { get; set; }


        /// <summary>
        /// (ETC) is an Estimate to Complete – it is the expense to perform the required work to completion.
        /// Equal to <see cref="Stage.EstimatedCostAtCompletion"/>  - <see cref="Stage.ActualCost"/>
        /// </summary>
        public decimal? EstimatedCostToComplete { get; set; }


        /// <summary>
        /// Equal to <see cref="Stage.InvoiceTotalExTax"/> / <see cref="Stage.BudgetAtCompletion"/> * 100
        /// </summary>
        public decimal? InvoicedValuePercentage { get; set; }

        /// <summary>
        /// Equal to <see cref="Stage.EstimatedValue"/> - <see cref="Stage.ActualCost"/>
        /// </summary>
        public decimal? CostRecovery { get; set; }

        /// <summary>
        /// Equal to <see cref="Stage.CostRecovery"/> / <see cref="Stage.BudgetAtCompletion"/> * 100.<br/>
        /// There is no EVM equivalent for this, however it helps to see where the % recouped / overheaded is compared to what has been spent
        /// </summary>
        public decimal? CostRecoveryPercentage { get; set; }

        /// <summary>
        /// (PD)The number of days or hours that a schedule task is planned to be completed.
        /// </summary>
        public int? PlannedDuration { get; set; }

        /// <summary>
        /// (ED)The number of days or hoursthat a schedule task will take to complete.
        /// </summary>
        public int? EstimatedDuration { get; set; }

        /// <summary>
        /// (ESTScheduled) Finish Date - Provides the estimated finish date.
        /// Based on actual time spent, A schedule's EST indicates the estimated number of workdays by which the computed finish date lags behind the schedule baseline finish date.
        /// </summary>
        public DateTime? EstimatedCompletionDate { get; set; }

        /// <summary>
        /// (ESTVariance) Finish Variance - Provides an indication of lag or lead for project completion.
        /// Based on actual time spent, A schedule's EST indicates the estimated number of workdays by which the computed finish date lags behind the schedule baseline finish date.
        /// </summary>
        public int? EstimatedDurationVariance { get; set; }

        /// <summary>
        /// (ES) represents the earned value (without money) or amount of time the project should have spent to complete the amount of work that was actually completed. 
        /// Equal to the number of schedule periods that have a cumulative planned value (PV) less than / equal to the Earned Value (EV) for the project.
        /// </summary>
        public int? EarnedSchedule { get; set; }

        /// <summary>
        ///  the actual time spent working on project to the current date.  Equal to <see cref="ResourceAllocationStage.ComputeTime()"/>
        /// </summary>
        public int? ActualTime { get; set; }

        /// <summary>
        /// Equal to <see cref="Stage.ActualTime"/> / <see cref="Stage.PlannedDuration"/> * 100.
        /// There is no EVM equivalent for this, however it helps to see where the % recouped / overheaded is compared to what has been spent
        /// </summary>
        public decimal? ActualTimePercentage { get; set; }

        /// <summary>
        /// (ESV) Provides a schedule indicator that compares earned value (EV) to planned value (PV).
        /// Equal to  <see cref="Stage.EarnedSchedule"/> -  <see cref="Stage.ActualTime"/>
        /// </summary>
        public int? EarnedScheduleVariance { get; set; }


        /// <summary>
        /// Equal to <see cref="Stage.EarnedScheduleVariance"/> / <see cref="Stage.ActualTime"/> * 100
        /// </summary>
        public decimal? EarnedScheduledVariancePercentage { get; set; }


        /// <summary>
        /// Unearned income is considered as an income received or collected in an accounting period for which the corresponding product or service delivery is expected to be provided in 
        /// one or more accounting periods in the future. It is yet to be recognized as revenue in the income statement for that particular accounting period.
        /// Computed as the difference between 
        /// <see cref="Stage.NetPlannedValue"/> - <see cref="Stage.NetEarnedValue"/> + <see cref="Stage.PreviousUnearnedIncome"/>
        /// </summary>
        public decimal? UnearnedIncome { get; set; }

        /// <summary>
        /// Previous Unearned Income : For calculated it's the unearned income of the current financial year, where unearned income reporting is done in the new financial year
        /// the week before and at the beginning of the current financial year.
        /// </summary>
        public decimal? PreviousUnearnedIncome { get; set; }

        /// <summary>
        /// Not nullable, so every stored row carries a value. It starts at the construction time
        /// set in the constructor.
        /// </summary>
        public DateTime EVMUpdateDate { get; set; }

        public decimal? NetEarnedValue { get; set; }

        public decimal? NetEarnedValuePercentage { get; set; }


        public decimal? NetPlannedValue { get; set; }

        public decimal? NetPlannedValuePercentage { get; set; }



        /// <summary>
        /// A stored flag. It stays set until other code clears it.
        /// </summary>
        public bool ForceEVMRecalculation { get; set; }
        #endregion

        /// <summary>
        /// Elastic changes are blocked only for status types 50 and 60.
        /// </summary>
        [NotMapped]
        public bool BlockElasticChanges => StatusTypeId == 50 || StatusTypeId == 60;
        /// <summary>
        /// This is a constant: a stage never reports a fixed duration.
        /// </summary>
        [NotMapped]
        public bool FixedDuration => false;
        /// <summary>
        /// A constant value required by IElasticChild.
        /// </summary>
        [NotMapped]
        public int ElasticChildType => 1;

        /// <summary>
        /// An empty string when Phase is not loaded or PhaseId is null.
        /// </summary>
        [NotMapped]
        public string PhaseDispaly { get { return Phase == null ? "" : Phase.Name; } }
        [NotMapped]
        public string DisciplineDisplay { get { return Discipline == null ? "" : Discipline.Name; } }
        [NotMapped]
        public string CostCentreDisplay { get { return CostCentre == null ? "" : CostCentre.Name; } }



        public decimal? ForecastResourceValue { get; set; }


        public decimal? ForecastBudgetVariance { get; set; }

        /// <summary>
        /// Tracks budget value for expenses assigned to users assigned to tasks in
        /// rate tasks which are mapped to the "Staff Resource Type"
        /// </summary>
        public decimal? BudgetValueStaffRatesOnly { get; set; }

        /// <summary>
        /// Tracks value imported from the above for reporting back to Sage
        /// </summary>
        public decimal? TransactionValueTimesheetOnly { get; set; }

        /// <summary>
        /// A constant value required by IDependencyItem.
        /// </summary>
        [NotMapped]
        public int DependencyType => 3;

        [NotMapped]
        public Dependency Predecessor { get; set; }

        [NotMapped]
        public List<Dependency> Successors { get; set; }

        public decimal InternalBudgetTotal { get; set; }
        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExpensesBudgetTotal { get; set; }

        public decimal InternalChargeTotal { get; set; }
        public decimal ExternalChargeTotal { get; set; }
        public decimal ExpensesChargeTotal { get; set; }

        public decimal InternalNetInvoiceTotalExTax { get; set; }
        public decimal ExternalNetInvoiceTotalExTax { get; set; }
        public decimal ExpensesNetInvoiceTotalExTax { get; set; }

        public int InternalRevenueForecastDistributionTypeId { get; set; }
        public int ExpensesRevenueForecastDistributionTypeId { get; set; }
        public int ExternalRevenueForecastDistributionTypeId { get; set; }

        public bool InternalCustomForecastWarning { get; set; }
        public bool ExternalCustomForecastWarning { get; set; }
        public bool ExpensesCustomForecastWarning { get; set; }
    }
}
