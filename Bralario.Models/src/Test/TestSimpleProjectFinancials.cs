/*
 * Turns a Project into a flat object of financial figures through Convert, which leaves the work
 * to CopyToNew from Bralario.Infrastructure. It takes the same input as TestSimpleProject but adds
 * budget, charge, transaction cost, profit, markup, construction and earned value figures. Every
 * property is a decimal or a nullable decimal, so the result holds no navigation objects. The two
 * kinds differ when a value is missing: an unset decimal reads as 0 and looks like a real zero,
 * while an unset decimal? reads as null.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Test
{
    public class TestSimpleProjectFinancials
    {
        /// <summary>
        /// Invoice, credit, write-off and revenue figures come as ex tax and inc tax pairs; payment
        /// and owing totals exist only inc tax.
        /// </summary>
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
        public decimal PaymentTotalIncTax { get; set; }
        public decimal OwingTotalIncTax { get; set; }
        public decimal InvoiceAndWip { get; set; }
        public decimal RevenueAndWip { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        public decimal LastInvoiceExTax { get; set; }
        public decimal Fee { get; set; }
        public decimal Cap { get; set; }
        public decimal AgreedFeeAndCap { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal Budget { get; set; }
        /// <summary>
        /// Budget used and remaining appear both as amounts and as percents; the percent scale is
        /// not fixed by this class.
        /// </summary>
        public decimal BudgetUsed { get; set; }
        public decimal PercentBudgetUsed { get; set; }
        public decimal BudgetRemaining { get; set; }
        public decimal PercentBudgetRemaining { get; set; }
        public decimal Residual { get; set; }
        public decimal NetResidual { get; set; }
        public decimal NetResidualWIP { get; set; }
        public decimal ChargeInvoiced { get; set; }
        public decimal ChargeWIP { get; set; }
        public decimal InvoiceWip { get; set; }
        public decimal InvoicedAndWIP { get; set; }
        public decimal WriteUpRatio { get; set; }
        /// <summary>
        /// The transaction value fields cover original, non-committed, WIP, draft invoice, invoiced
        /// and written-off values as separate numbers; nothing in this class checks how they add
        /// up.
        /// </summary>
        public decimal TransactionValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionWipExDraftInvoiceValue { get; set; }
        public decimal TransactionDraftInvoiceValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionWipAndInvoicedValue { get; set; }
        public decimal TransactionWrittenOffValue { get; set; }
        public decimal TransactionRevenueMarkupExTax { get; set; }
        /// <summary>
        /// Costs come in a budget set and an actual set, each with total, non-committed, WIP and
        /// invoice parts.
        /// </summary>
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWipCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionActualCost { get; set; }
        public decimal TransactionActualNonCommittedCost { get; set; }
        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionActualInvoiceCost { get; set; }
        /// <summary>
        /// Profit, profit percent and markup percent each appear for budget and for actual, in a
        /// plain, Estimated and Invoiced form, giving eighteen fields.
        /// </summary>
        public decimal ProfitBudget { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal ProfitBudgetInvoiced { get; set; }
        public decimal ProfitPercentBudget { get; set; }
        public decimal ProfitPercentBudgetEstimated { get; set; }
        public decimal ProfitPercentBudgetInvoiced { get; set; }
        public decimal MarkupPercentBudget { get; set; }
        public decimal MarkupPercentBudgetEstimated { get; set; }
        public decimal MarkupPercentBudgetInvoiced { get; set; }
        public decimal ProfitActual { get; set; }
        public decimal ProfitActualEstimated { get; set; }
        public decimal ProfitActualInvoiced { get; set; }
        public decimal ProfitPercentActual { get; set; }
        public decimal ProfitPercentActualEstimated { get; set; }
        public decimal ProfitPercentActualInvoiced { get; set; }
        public decimal MarkupPercentActual { get; set; }
        public decimal MarkupPercentActualEstimated { get; set; }
        public decimal MarkupPercentActualInvoiced { get; set; }
        /// <summary>
        /// The construction figures are plain decimals like the rest above, so unset ones read as
        /// 0.
        /// </summary>
        public decimal ConstructionTotalValue { get; set; }
        public decimal ConstructionTotalVariations { get; set; }
        public decimal ConstructionPercent { get; set; }
        public decimal ConstructionFee { get; set; }
        /// <summary>
        /// From here the figures are decimal?, so a missing value stays null rather than 0; code
        /// reading them must handle null, since arithmetic with a null operand yields null.
        /// </summary>
        public decimal? BudgetAtCompletion { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? ActualCostPercentage { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? EstimatedValuePercentage { get; set; }
        public decimal? PlannedValue { get; set; }
        public decimal? PlannedValuePercentage { get; set; }
        /// <summary>
        /// CPI and SPI, like IPI further down, may be null, which is distinct from a zero value.
        /// </summary>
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
        public decimal? ActualTimePercentage { get; set; }
        public decimal? EarnedScheduledVariancePercentage { get; set; }
        public decimal? NetEarnedValue { get; set; }
        public decimal? NetEarnedValuePercentage { get; set; }
        public decimal? NetPlannedValue { get; set; }
        public decimal? NetPlannedValuePercentage { get; set; }
        public decimal? IPI { get; set; }
        public decimal? BudgetValueStaffRatesOnly { get; set; }
        public decimal? TransactionValueTimesheetOnly { get; set; }
        /// <summary>
        /// Back to a plain decimal after the nullable block, so an unset forecast reads as 0, not
        /// null.
        /// </summary>
        public decimal RevenueForecast { get; set; }

        /// <summary>
        /// Sets nothing itself; every property holds whatever CopyToNew returns for this type from
        /// the project.
        /// </summary>
        public static TestSimpleProjectFinancials Convert(Project project)
        {
            return project.CopyToNew<TestSimpleProjectFinancials>();
        }
    }
}
