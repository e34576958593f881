/*
 * Three flat classes mirror chosen Stage and Transaction amounts as plain scalar properties. Each
 * class builds itself through a static Convert that passes the source object to CopyToNew typed to
 * that class, so that helper decides which properties get filled, not this code. The classes share
 * no state. Their only logic beyond that is one constructor default on the transaction class.
 */
using System;

using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Models.Test
{
    /// <summary>
    /// Smaller stage snapshot: name, fee, cap and total; paired ex-tax and inc-tax invoice, credit,
    /// write-off, net, revenue and adjusted amounts; then residual, WIP and transaction values.
    /// </summary>
    public class TestSimpleStage
    {
        public string Name { get; set; }
        public decimal Fee { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal CapValue { get; set; }
        public decimal Total { get; set; }

        /// <summary>
        /// Amounts come in ExTax and IncTax pairs, and each side is its own property; nothing here
        /// derives one from the other, so both sides have to be supplied.
        /// </summary>
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }

        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }

        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }

        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }

        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }

        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }

        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }

        /// <summary>
        /// Decimal properties that are never assigned read as 0 rather than as missing.
        /// </summary>
        public decimal Residual { get; set; }
        public decimal NetResidual { get; set; }
        public decimal ChargeWip { get; set; }
        public decimal InvoiceWip { get; set; }

        public decimal TransactionValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }

        public decimal TransactionWipValue { get; set; }

        public decimal TransactionInvoicedValue { get; set; }

        /// <summary>
        /// Hands the stage to CopyToNew typed to TestSimpleStage and returns its result unchanged;
        /// this method sets no property itself.
        /// </summary>
        public static TestSimpleStage Convert(Stage stage)
        {
            return stage.CopyToNew<TestSimpleStage>();
        }
    }

    /// <summary>
    /// Fuller stage snapshot: basic fee and contract figures, invoice, credit and write-up pairs,
    /// budget and progress measures, transaction value and cost breakdowns, profit and markup sets,
    /// then nullable construction figures.
    /// </summary>
    public class TestSimpleStageFinancials
    {
        // Basic
        public string Name { get; set; }
        public long FeeTypeId { get; set; }
        public decimal ContractAmount { get; set; }
        public decimal ContractPercent { get; set; }
        public decimal Fee { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal CapValue { get; set; }
        public decimal AgreedFeeAndCap { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal Charge { get; set; }
        public decimal Total { get; set; }
        public decimal RevenueForecast { get; set; }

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

        /// <summary>
        /// The InvoiceWriteUp pair exists only on this class; TestSimpleStage has write-off amounts
        /// but no write-up.
        /// </summary>
        public decimal InvoiceWriteUpExTax { get; set; }
        public decimal InvoiceWriteUpIncTax { get; set; }

        public decimal TargetChargeTotal { get; set; }
        public decimal BudgetVariance { get; set; }
        public decimal BudgetPercentComplete { get; set; }
        public decimal NetResidual { get; set; }

        public decimal WriteUpRatio { get; set; }
        public decimal CapUsedPercent { get; set; }
        public decimal CapAvailablePercent { get; set; }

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

        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }

        /// <summary>
        /// LastInvoiceExTax has no IncTax partner, unlike the invoice, credit, write-off and
        /// write-up pairs above.
        /// </summary>
        public decimal LastInvoiceExTax { get; set; }

        /// <summary>
        /// Requested total charges.
        /// The amount agreed with the client to spend on services.
        /// </summary>
        public decimal BudgetEstimate { get; set; }

        /// <summary>
        /// Actual spend.
        /// Being a combination of non-committed charges,
        /// committed but not invoiced and invoiced amount.
        /// </summary>
        public decimal Budget { get; set; }

        /// <summary>
        /// Portion of the requested total charges used.
        /// </summary>
        public decimal BudgetUsed { get; set; }

        /// <summary>
        /// As a percentage the portion of the requested total charges used.
        /// </summary>
        public decimal PercentBudgetUsed { get; set; }

        /// <summary>
        /// Amount of the requested total charges remaining.
        /// </summary>
        public decimal BudgetRemaining { get; set; }

        /// <summary>
        /// As a percentage the amount of the requested total charges remaining.
        /// </summary>
        public decimal PercentBudgetRemaining { get; set; }

        /// <summary>
        /// The proportion of total charges remaining to charge.
        /// </summary>
        public decimal Residual { get; set; }

        /// <summary>
        /// The proportion of total charges already charged.
        /// </summary>
        public decimal PercentComplete { get; set; }

        public decimal PercentToDate { get; set; }

        /// <summary>
        /// As a percentage the amount of the requested total charges used taking into account writeups.
        /// </summary>
        public decimal EstimatedProgress { get; set; }

        /// <summary>
        /// Combination of budget, estimated and invoiced amount values.
        /// </summary>
        public decimal TransactionValue { get; set; }
        /// <summary>
        /// These Transaction values split one total into original, non-committed, WIP, invoiced,
        /// draft-invoiced and written-off parts; each part is stored separately, and none is
        /// computed from the others here.
        /// </summary>
        public decimal TransactionOriginalValue { get; set; }
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionDraftInvoicedValue { get; set; }

        public decimal TransactionWipAndInvoicedValue { get; set; }

        public decimal TransactionWrittenOffValue { get; set; }

        public decimal TransactionWipExDraftInvoiceValue { get; set; }

        public decimal TransactionRevenueMarkupExTax { get; set; }

        /// <summary>
        /// The budget-cost and actual-cost groups use the same five suffixes: a total plus
        /// non-committed, WIP, invoice and written-off parts.
        /// </summary>
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWipCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionBudgetWrittenOffCost { get; set; }

        public decimal TransactionActualCost { get; set; }
        public decimal TransactionActualNonCommittedCost { get; set; }
        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionActualInvoiceCost { get; set; }
        public decimal TransactionActualWrittenOffCost { get; set; }

        /// <summary>
        /// Profit and markup come in a Budget set and an Actual set of ten properties each, with
        /// matching suffixes: base, WIP, estimated and invoiced for profit, and base, estimated and
        /// invoiced for each percent.
        /// </summary>
        public decimal ProfitBudget { get; set; }
        public decimal ProfitBudgetWIP { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal ProfitBudgetInvoiced { get; set; }
        public decimal ProfitPercentBudget { get; set; }
        public decimal ProfitPercentBudgetEstimated { get; set; }
        public decimal ProfitPercentBudgetInvoiced { get; set; }
        public decimal MarkupPercentBudget { get; set; }
        public decimal MarkupPercentBudgetEstimated { get; set; }
        public decimal MarkupPercentBudgetInvoiced { get; set; }

        public decimal ProfitActual { get; set; }
        public decimal ProfitActualWIP { get; set; }
        public decimal ProfitActualEstimated { get; set; }
        public decimal ProfitActualInvoiced { get; set; }
        public decimal ProfitPercentActual { get; set; }
        public decimal ProfitPercentActualEstimated { get; set; }
        public decimal ProfitPercentActualInvoiced { get; set; }
        public decimal MarkupPercentActual { get; set; }
        public decimal MarkupPercentActualEstimated { get; set; }
        public decimal MarkupPercentActualInvoiced { get; set; }

        // Construction projects
        public decimal ConstructionFeePercent { get; set; }
        /// <summary>
        /// From here on the values are decimal?, so an unassigned one reads as null, not 0, unlike
        /// the decimal properties above.
        /// </summary>
        public decimal ConstructionFeeValue { get; set; }
        public decimal? BudgetAtCompletion { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? ActualCostPercentage { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? EstimatedValuePercentage { get; set; }
        public decimal? PlannedValue { get; set; }
        public decimal? PlannedValuePercentage { get; set; }
        public decimal? CPI { get; set; }
        public decimal? SPI { get; set; }
        public decimal? CostVariance { get; set; }
        public decimal? CostVariancePercentage { get; set; }
        public decimal? ScheduleVariance { get; set; }
        public decimal? ScheduleVariancePercentage { get; set; }
        public decimal? EstimatedCostAtCompletion { get; set; }
        public decimal? EstimatedCostToComplete { get; set; }
        public decimal? InvoicedValuePercentage { get; set; }
        public decimal? CostRecovery { get; set; }
        public decimal? CostRecoveryPercentage { get; set; }
        public decimal? EarnedScheduledVariancePercentage { get; set; }
        public decimal? NetEarnedValue { get; set; }
        public decimal? NetEarnedValuePercentage { get; set; }
        public decimal? NetPlannedValue { get; set; }
        public decimal? NetPlannedValuePercentage { get; set; }
        public decimal? UnearnedIncome { get; set; }
        public decimal? PreviousUnearnedIncome { get; set; }
        public decimal? BudgetValueStaffRatesOnly { get; set; }
        public decimal? TransactionValueTimesheetOnly { get; set; }

        /// <summary>
        /// Same pattern as TestSimpleStage.Convert: the stage goes to CopyToNew typed to this
        /// class, and the result is returned as is.
        /// </summary>
        public static TestSimpleStageFinancials Convert(Stage stage)
        {
            return stage.CopyToNew<TestSimpleStageFinancials>();
        }
    }

    /// <summary>
    /// Flat transaction snapshot: status fields; cost, charge, value and WIP amounts; overhead;
    /// draft-invoice and invoice figures; revenue and unearned income; a pre-bill flag; and a pro
    /// rata ratio.
    /// </summary>
    public class TestSimpleTransaction
    {
        public TestSimpleTransaction()
        {
            // This is the only non-zero default in these classes: an instance created through this
            // constructor starts with ProRataRatio 1 where decimal would give 0, and any later
            // assignment replaces it.
            ProRataRatio = 1;
        }

        public int TransactionTypeId { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public int ApprovalStatusId { get; set; }
        public string Note { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Cost, ActualCost and StandardCost each have a matching Total property stored separately;
        /// nothing here derives a total from its base value.
        /// </summary>
        public decimal CostIncTax { get; set; }
        public decimal Cost { get; set; }
        public decimal OverheadCost { get; set; }
        public decimal ActualCost { get; set; }
        public decimal StandardCost { get; set; }
        public decimal CostTotal { get; set; }
        public decimal ActualCostTotal { get; set; }
        public decimal StandardCostTotal { get; set; }

        /// <summary>
        /// Charge, target charge, value, WIP and potential amounts likewise pair a base figure with
        /// a separate Total property, and no multiplication by Units happens here.
        /// </summary>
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

        /// <summary>
        /// Draft-invoice figures largely mirror the invoice group below (charge, rate value, value,
        /// original value, markup, units and ex-tax total), but only the draft group has a markup
        /// total.
        /// </summary>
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
        public decimal RevenueMarkupExTax { get; set; }
        public decimal NetInvoiceExTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal RevenueExTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }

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

        public decimal UnearnedIncomeValue { get; set; }

        /// <summary>
        /// PreBillOffset starts false, the bool default, because the constructor sets only
        /// ProRataRatio.
        /// </summary>
        public bool PreBillOffset { get; set; }
        public decimal ProRataRatio { get; set; }

        /// <summary>
        /// Like the stage converters, this passes the transaction to CopyToNew typed to this class
        /// and returns the result; nothing is adjusted afterward, so ProRataRatio keeps whatever
        /// value the returned instance holds.
        /// </summary>
        public static TestSimpleTransaction Convert(Transaction tran)
        {
            return tran.CopyToNew<TestSimpleTransaction>();
        }
    }
}
