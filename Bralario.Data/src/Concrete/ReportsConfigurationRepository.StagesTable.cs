/*
 * Builds the report definition for project stages: one new ReportTable named Stages, filled with
 * columns and then with joins to related tables. Columns are added in sequence through typed Add
 * helpers (date, string, boolean, list, fixed list, currency, percent, decimal), and many are
 * adjusted afterwards through Tee. A few columns get their value in code from other columns of the
 * same row. Those columns name their sources in RequiredColumns and read them as
 * "Stages."-prefixed fields. Budget columns point to actual-cost columns by exact name, and lookup
 * lists rely on the joins added at the end to reach their tables.
 */
using System;
using Bralario.Data.Abstract;
using System.Data;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Builds a new, separate table definition on each call and returns it once every column
        /// and join is in place; nothing is cached or shared between calls.
        /// </summary>
        private ReportTable stagesTable()
        {
            // Name is "Stages", which matches the "Stages." prefix the PrepareValue lambdas below
            // use when reading row fields, so the two must stay in step; DefaultSecurity and the
            // localized ColumnPrefix and Display apply to the whole table.
            ReportTable t = new ReportTable() { Name = "Stages", ColumnPrefix = Strings.Stage, DefaultSecurity = "ProjectStagesRead", Display = Strings.Stages };

            // The third argument of every Add call takes either an empty string or a key such as
            // ProjectSummaryFinancials, ProjectFinancialsBudgetCost, ProjectActuals,
            // ProjectPerformance or UnearnedIncomeTracking; a new column should use the same key
            // as the group it joins.
            t.AddDate("StartDate", Strings.StartDate, "");
            t.AddDate("EndDate", Strings.EndDate, "");
            t.AddString("Name", Strings.Name, "");
            // Tee hands the new column to the lambda so its flags can be changed after the Add
            // helper has set them; here only CanSelect is turned off.
            t.AddInvertedBoolean("IsTemplate", Strings.IsProjectTemplate, "").Tee(c =>
            {
                c.CanSelect = false;
            });
            // Position and Sort are set up the same way. Format "#0" shows a whole number, so 3.6
            // appears as 4. Filtering is off and sorting is on, and Totals is NONE.
            t.AddDecimal("Position", Strings.SortOrder, "").Tee(c =>
            {
                c.CanFilter = false;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddDecimal("Sort", Strings.AndPhaseSortOrder, "").Tee(c =>
            {
                c.CanFilter = false;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddString("ClientNumber", Strings.ClientRefNumber, "");
            t.AddString("Note", Strings.ScopeOfWork, "");
            // Turns off selecting, grouping and sorting, and its PrepareValue returns the literal
            // "?" rather than anything read from the row.
            t.AddBoolean("IAmTheManager", Strings.IAmTheManager, "").Tee(c =>
            {
                c.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
                {
                    return "?";
                };
                c.CanSelect = false;
                c.CanGroup = false;
                c.CanSort = false;
            });
            // Each AddList call takes the display column as Table.Field, the stage's key column, a
            // caption, and a lookup query that must return fields named exactly Id and
            // Description; @1 fills the OrganisationId filter, and every lookup query in this
            // method uses it the same way.
            t.AddList("StageStatusView.Name", "StatusId", Strings.Status, "SELECT Id as [Id], Name as [Description] FROM StageStatusView WHERE OrganisationId = @1", "");
            // Fixed lists take their choices from a WellKnownConstants collection rather than from
            // a query; StatusTypeId is read through the StageStatusView join declared below.
            t.AddFixedList("StageStatusView.StatusTypeId", "StatusTypeId", Strings.StatusType, WellKnownConstants.ProjectStatusTypes, "");
            // The four CostCentres lists all key on CostCentreId and differ only in which field
            // the query returns as Description (Name, Code, AccountCode, LiabilityAccountCode).
            // The Disciplines lists below follow the same pattern.
            t.AddList("CostCentres.Name", "CostCentreId", Strings.CostCentre, "SELECT Id as [Id], Name as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
            t.AddList("CostCentres.Code", "CostCentreId", Strings.CostCentreCode, "SELECT Id as [Id], Code as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
            t.AddList("CostCentres.AccountCode", "CostCentreId", Strings.CostCentreAccountCode, "SELECT Id as [Id], AccountCode as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
            t.AddList("CostCentres.LiabilityAccountCode", "CostCentreId", Strings.CostCentreLiabilityAccountCode, "SELECT Id as [Id], LiabilityAccountCode as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
            t.AddList("Disciplines.Name", "DisciplineId", Strings.Discipline, "SELECT Id as [Id], Name as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
            t.AddList("Disciplines.Code", "DisciplineId", Strings.DisciplineCode, "SELECT Id as [Id], Code as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
            t.AddList("Disciplines.AccountCode", "DisciplineId", Strings.DisciplineAccountCode, "SELECT Id as [Id], AccountCode as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
            t.AddList("Disciplines.LiabilityAccountCode", "DisciplineId", Strings.DisciplineLiabilityAccountCode, "SELECT Id as [Id], LiabilityAccountCode as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
            t.AddList("Offices.Name", "OfficeId", Strings.Office, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1", "");
            // The lookup adds an Id 0 entry captioned by the localized Standard text. The text is
            // embedded as a SQL literal, so a null becomes empty and each single quote is doubled,
            // turning O'Brien into O''Brien. The second SELECT repeats once per RateGroups row,
            // and UNION collapses those copies into one entry.
            t.AddList("RateGroups.Description", "RateGroupId", Strings.RateGroup, "SELECT Id as [Id], Description as [Description] FROM RateGroups WHERE OrganisationId = @1 UNION SELECT 0 as [Id], '" + (Strings.Standard ?? "").Replace("'", "''") + "' as [Description] FROM RateGroups", "").Tee(c =>
            {
                c.CanSelect = false;
            });
            t.AddBoolean("SpecificRatesOnly", Strings.RestrictToSpecificRates, "");
            // Fee type comes from the fixed FeeTypes constants; the currency and percent columns
            // that follow form the ProjectSummaryFinancials group.
            t.AddFixedList("FeeTypeId", "FeeTypeId", Strings.FeeType, WellKnownConstants.FeeTypes, "");
            t.AddCurrency("Fee", Strings.Fee, "ProjectSummaryFinancials");
            t.AddCurrency("AgreedFee", Strings.AgreedFee, "ProjectSummaryFinancials");
            t.AddCurrency("CapValue", Strings.CapValue, "ProjectSummaryFinancials");
            t.AddCurrency("ContractAmount", Strings.ContractAmount, "ProjectSummaryFinancials");
            t.AddPercent("ContractPercent", Strings.ContractPercent, "ProjectSummaryFinancials");
            t.AddCurrency("AgreedFeeAndCap", Strings.AgreedFeeOrCap, "ProjectSummaryFinancials");
            t.AddCurrency("FeeAndCap", Strings.FeeOrCap, "ProjectSummaryFinancials");
            t.AddCurrency("ConstructionFeeValue", Strings.ConstructionFeeValue, "ProjectSummaryFinancials");
            t.AddPercent("ConstructionFeePercent", Strings.ConstructionFeePercent, "ProjectSummaryFinancials");
            t.AddBoolean("IsLeave", Strings.IsLeave, "");
            t.AddBoolean("SpecificTasksOnly", Strings.SpecificTasksOnly, "");
            t.AddCurrency("Budget", Strings.Budget, "ProjectSummaryFinancials");
            t.AddCurrency("BudgetUsed", Strings.BudgetUsed, "ProjectSummaryFinancials");
            t.AddPercent("PercentBudgetUsed", Strings.PercentBudgetUsed, "ProjectSummaryFinancials");
            t.AddCurrency("BudgetRemaining", Strings.BudgetRemaining, "ProjectSummaryFinancials");
            t.AddPercent("PercentBudgetRemaining", Strings.PercentBudgetRemaining, "ProjectSummaryFinancials");
            t.AddCurrency("Residual", Strings.Residual, "ProjectSummaryFinancials");
            t.AddCurrency("NetResidual", Strings.NetResidual, "ProjectSummaryFinancials");
            // FilterSubtotalWarning is set only on the combined WIP/invoiced/revenue columns in
            // this table: InvoicedAndWIP, RevenueAndWIP, the two draft-related transaction values,
            // and TransactionInvoicedAndWrittenOffValue.
            t.AddCurrency("InvoicedAndWIP", Strings.NetInvoicedExTaxAndWipValue, "ProjectSummaryFinancials").Tee(c =>
            {
                c.FilterSubtotalWarning = true;
            });
            t.AddCurrency("RevenueAndWIP", Strings.RevenueExTaxAndWipValue, "ProjectSummaryFinancials").Tee(c =>
            {
                c.FilterSubtotalWarning = true;
            });
            t.AddPercent("PercentComplete", Strings.PercentComplete, "ProjectSummaryFinancials");
            t.AddPercent("PercentToDate", Strings.PercentToDate, "ProjectSummaryFinancials");
            t.AddPercent("EstimatedProgress", Strings.EstimatedProgress, "ProjectSummaryFinancials");
            // The ratio keeps two decimals, so 1.256 shows as 1.26, and Totals is NONE, as on the
            // other ratio and index columns.
            t.AddDecimal("WriteUpRatio", Strings.MarkupRatio, "ProjectSummaryFinancials").Tee(c =>
            {
                c.Format = "#0.00";
                c.Totals = "NONE";
            });
            t.AddCurrency("TransactionValue", Strings.TransactionValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionOriginalValue", Strings.TransactionOriginalValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionNonCommittedValue", Strings.TransactionNonCommittedValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionWipValue", Strings.TransactionWipValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionInvoicedValue", Strings.TransactionRevenueValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionWipAndInvoicedValue", Strings.TransactionWipAndRevenueValue, "ProjectSummaryFinancials");
            t.AddCurrency("TransactionWipExDraftInvoiceValue", Strings.TransactionWipExcludingDraftValue, "ProjectSummaryFinancials").Tee(c =>
            {
                c.FilterSubtotalWarning = true;
            });
            t.AddCurrency("TransactionDraftInvoicedValue", Strings.TransactionWipOnDraftValue, "ProjectSummaryFinancials").Tee(c =>
            {
                c.FilterSubtotalWarning = true;
            });
            t.AddCurrency("TransactionWrittenOffValue", Strings.TransactionWrittenOffValue, "ProjectSummaryFinancials");
            // This column has the same caption as TransactionRevenueMarkupExTax, declared just
            // below. It cannot be selected, and when it does appear it takes its value from that
            // column.
            t.AddCurrency("TransactionInvoiceMarkupValue", Strings.TransactionRevenueMarkupValue, "ProjectSummaryFinancials").Tee(c =>
            {
                // RequiredColumns names the source column without the table prefix, while the
                // lambda reads it with the "Stages." prefix; both must change together if the
                // source is renamed.
                c.RequiredColumns = "TransactionRevenueMarkupExTax";
                c.CanSelect = false;
                c.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
                {
                    return row.DecimalValue("Stages.TransactionRevenueMarkupExTax");
                };
            });
            // The column whose value TransactionInvoiceMarkupValue copies; it is selectable in its
            // own right and has no PrepareValue of its own.
            t.AddCurrency("TransactionRevenueMarkupExTax", Strings.TransactionRevenueMarkupValue, "ProjectSummaryFinancials");
            // Computed in code from two other currency columns rather than read directly.
            t.AddCurrency("TransactionInvoicedAndWrittenOffValue", Strings.TransactionRevenueAndWrittenValue, "ProjectSummaryFinancials").Tee(c =>
            {
                // RequiredColumns separates its entries with "|", and each entry matches a field
                // read in the lambda below.
                c.RequiredColumns = "TransactionWrittenOffValue|TransactionInvoicedValue";
                c.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
                {
                    // Adds the two decimals from the row, so 150 written off and 1000 invoiced
                    // give 1150.
                    return row.DecimalValue("Stages.TransactionWrittenOffValue") + row.DecimalValue("Stages.TransactionInvoicedValue");
                };
                // The value exists only after the row is read, and the column turns filtering off
                // through both FilterType NONE and CanFilter false, while still allowing selection
                // and sorting.
                c.FilterType = "NONE";
                c.CanFilter = false;
                c.CanSelect = true;
                c.CanSort = true;
                c.FilterSubtotalWarning = true;
            });
            // Each budget column names its matching actual column in ActualCostColumn. Those names
            // must match columns added later in the ProjectActuals group, such as
            // TransactionActualCost.
            t.AddCurrency("TransactionBudgetCost", Strings.TransactionBudgetCost, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "TransactionActualCost";
            });
            t.AddCurrency("TransactionBudgetNonCommittedCost", Strings.TransactionBudgetNonCommittedCost, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "TransactionActualNonCommittedCost";
            });
            t.AddCurrency("TransactionBudgetWipCost", Strings.TransactionBudgetWipCost, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "TransactionActualWipCost";
            });
            t.AddCurrency("TransactionBudgetInvoiceCost", Strings.TransactionBudgetInvoiceCost, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "TransactionActualInvoiceCost";
            });
            t.AddCurrency("TransactionBudgetWrittenOffCost", Strings.TransactionBudgetWrittenOffCost, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "TransactionActualWrittenOffCost";
            });
            // Profit and markup budgets follow the same pairing, so ProfitBudgetWIP pairs with
            // ProfitActualWIP and MarkupPercentBudgetInvoiced pairs with
            // MarkupPercentActualInvoiced.
            t.AddCurrency("ProfitBudget", Strings.ProfitBudget, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitActual";
            });
            t.AddCurrency("ProfitBudgetWIP", Strings.ProfitBudgetWIP, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitActualWIP";
            });
            t.AddCurrency("ProfitBudgetNonCommitted", Strings.ProfitBudgetNonCommitted, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitActualNonCommitted";
            });
            t.AddCurrency("ProfitBudgetEstimated", Strings.ProfitBudgetEstimated, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitActualEstimated";
            });
            t.AddCurrency("ProfitBudgetInvoiced", Strings.ProfitBudgetInvoiced, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitActualInvoiced";
            });
            // The percentage budgets use AddPercent and pair with percentage actuals, keeping both
            // sides of each pair the same kind of column.
            t.AddPercent("ProfitPercentBudget", Strings.ProfitPercentBudget, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitPercentActual";
            });
            t.AddPercent("ProfitPercentBudgetNonCommitted", Strings.ProfitPercentBudgetNonCommitted, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitPercentActualNonCommitted";
            });
            t.AddPercent("ProfitPercentBudgetEstimated", Strings.ProfitPercentBudgetEstimated, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitPercentActualEstimated";
            });
            t.AddPercent("ProfitPercentBudgetInvoiced", Strings.ProfitPercentBudgetInvoiced, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "ProfitPercentActualInvoiced";
            });
            t.AddPercent("MarkupPercentBudget", Strings.MarkupPercentBudget, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "MarkupPercentActual";
            });
            t.AddPercent("MarkupPercentBudgetNonCommitted", Strings.MarkupPercentBudgetNonCommitted, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "MarkupPercentActualNonCommitted";
            });
            t.AddPercent("MarkupPercentBudgetEstimated", Strings.MarkupPercentBudgetEstimated, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "MarkupPercentActualEstimated";
            });
            t.AddPercent("MarkupPercentBudgetInvoiced", Strings.MarkupPercentBudgetInvoiced, "ProjectFinancialsBudgetCost").Tee(c =>
            {
                c.ActualCostColumn = "MarkupPercentActualInvoiced";
            });
            // These ProjectActuals columns are the targets named by the ActualCostColumn settings
            // above; renaming one here without updating its budget partner breaks the pairing.
            t.AddCurrency("TransactionActualCost", Strings.TransactionActualCost, "ProjectActuals");
            t.AddCurrency("TransactionActualNonCommittedCost", Strings.TransactionActualNonCommittedCost, "ProjectActuals");
            t.AddCurrency("TransactionActualWipCost", Strings.TransactionActualWipCost, "ProjectActuals");
            t.AddCurrency("TransactionActualInvoiceCost", Strings.TransactionActualInvoiceCost, "ProjectActuals");
            t.AddCurrency("TransactionActualWrittenOffCost", Strings.TransactionActualWrittenOffCost, "ProjectActuals");
            t.AddCurrency("ProfitActual", Strings.ProfitActual, "ProjectActuals");
            t.AddCurrency("ProfitActualWIP", Strings.ProfitActualWIP, "ProjectActuals");
            t.AddCurrency("ProfitActualNonCommitted", Strings.ProfitActualNonCommitted, "ProjectActuals");
            t.AddCurrency("ProfitActualEstimated", Strings.ProfitActualEstimated, "ProjectActuals");
            t.AddCurrency("ProfitActualInvoiced", Strings.ProfitActualInvoiced, "ProjectActuals");
            t.AddPercent("ProfitPercentActual", Strings.ProfitPercentActual, "ProjectActuals");
            t.AddPercent("ProfitPercentActualNonCommitted", Strings.ProfitPercentActualNonCommitted, "ProjectActuals");
            t.AddPercent("ProfitPercentActualEstimated", Strings.ProfitPercentActualEstimated, "ProjectActuals");
            t.AddPercent("ProfitPercentActualInvoiced", Strings.ProfitPercentActualInvoiced, "ProjectActuals");
            t.AddPercent("MarkupPercentActual", Strings.MarkupPercentActual, "ProjectActuals");
            t.AddPercent("MarkupPercentActualNonCommitted", Strings.MarkupPercentActualNonCommitted, "ProjectActuals");
            t.AddPercent("MarkupPercentActualEstimated", Strings.MarkupPercentActualEstimated, "ProjectActuals");
            t.AddPercent("MarkupPercentActualInvoiced", Strings.MarkupPercentActualInvoiced, "ProjectActuals");
            // Invoice, credit, write-off, revenue and adjustment totals each come as an ex-tax and
            // inc-tax pair in the ProjectSummaryFinancials group.
            t.AddCurrency("InvoiceTotalExTax", Strings.InvoicedTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("InvoiceTotalIncTax", Strings.InvoicedTotalIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("NetInvoiceTotalExTax", Strings.NetInvoicedTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("NetInvoiceTotalIncTax", Strings.NetInvoicedTotalIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("CreditReturningFeeTotalExTax", Strings.CreditReturningFeeTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("CreditReturningFeeTotalIncTax", Strings.CreditReturningFeeTotalIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("CreditTotalExTax", Strings.CreditedTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("CreditTotalIncTax", Strings.CreditedTotalIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("InvoiceWriteOffExTax", Strings.InvoiceWriteOffExTax, "ProjectSummaryFinancials");
            t.AddCurrency("InvoiceWriteOffIncTax", Strings.InvoiceWriteOffIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("RevenueTotalExTax", Strings.RevenueTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("RevenueTotalIncTax", Strings.RevenueTotalIncTax, "ProjectSummaryFinancials");
            t.AddCurrency("AdjustedAmountExTax", Strings.AdjustedTotalExTax, "ProjectSummaryFinancials");
            t.AddCurrency("AdjustedAmountIncTax", Strings.AdjustedTotalIncTax, "ProjectSummaryFinancials");
            // A date column placed in a financial group, so it shares that group's key rather than
            // the empty one used by StartDate and EndDate.
            t.AddDate("LastInvoiceDate", Strings.LastInvoiceDate, "ProjectSummaryFinancials");
            // Start of the ProjectPerformance group; the captions use Charge wording while the
            // column names use Cost.
            t.AddCurrency("BudgetAtCompletion", Strings.BudgetAtCompletion, "ProjectPerformance");
            t.AddCurrency("ActualCost", Strings.ActualCharge, "ProjectPerformance");
            t.AddPercent("ActualCostPercentage", Strings.ActualChargePercentage, "ProjectPerformance");
            t.AddCurrency("EstimatedValue", Strings.EstimatedValue, "ProjectPerformance");
            t.AddPercent("EstimatedValuePercentage", Strings.EstimatedValuePercentage, "ProjectPerformance");
            t.AddCurrency("PlannedValue", Strings.PlannedValue, "ProjectPerformance");
            t.AddPercent("PlannedValuePercentage", Strings.PlannedValuePercentage, "ProjectPerformance");
            // CPI and SPI keep the default decimal format but set Totals to NONE.
            t.AddDecimal("CPI", Strings.ChargePerformanceIndex, "ProjectPerformance").Tee(c =>
            {
                c.Totals = "NONE";
            });
            t.AddDecimal("SPI", Strings.SchedulePerformanceIndex, "ProjectPerformance").Tee(c =>
            {
                c.Totals = "NONE";
            });
            t.AddCurrency("CostVariance", Strings.ChargeVariance, "ProjectPerformance");
            t.AddPercent("CostVariancePercentage", Strings.ChargeVariancePercentage, "ProjectPerformance");
            t.AddCurrency("ScheduleVariance", Strings.ScheduleVariance, "ProjectPerformance");
            t.AddPercent("ScheduleVariancePercentage", Strings.ScheduleVariancePercentage, "ProjectPerformance");
            t.AddCurrency("EstimatedCostAtCompletion", Strings.EstimatedChargeAtCompletion, "ProjectPerformance");
            t.AddCurrency("EstimatedCostToComplete", Strings.EstimatedChargeToComplete, "ProjectPerformance");
            t.AddPercent("InvoicedValuePercentage", Strings.InvoicedValuePercentage, "ProjectPerformance");
            t.AddCurrency("CostRecovery", Strings.ChargeRecovery, "ProjectPerformance");
            t.AddPercent("CostRecoveryPercentage", Strings.ChargeRecoveryPercentage, "ProjectPerformance");
            // Duration, schedule and time columns show whole numbers with "#0", allow filtering
            // and sorting, and set Totals to NONE; the five later decimal columns repeat exactly
            // these settings.
            t.AddDecimal("PlannedDuration", Strings.PlannedDuration, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddDecimal("EstimatedDuration", Strings.EstimatedDuration, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddDate("EstimatedCompletionDate", Strings.EstimatedCompletionDate, "ProjectPerformance");
            t.AddDecimal("EstimatedDurationVariance", Strings.EstimatedDurationVariance, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddDecimal("EarnedSchedule", Strings.EarnedSchedule, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddDecimal("ActualTime", Strings.ActualTime, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddPercent("ActualTimePercentage", Strings.ActualTimePercentage, "ProjectPerformance");
            t.AddDecimal("EarnedScheduleVariance", Strings.EarnedScheduleVariance, "ProjectPerformance").Tee(c =>
            {
                c.CanFilter = true;
                c.CanSort = true;
                c.Format = "#0";
                c.Totals = "NONE";
            });
            t.AddPercent("EarnedScheduledVariancePercentage", Strings.EarnedScheduledVariancePercentage, "ProjectPerformance");
            // The column returned by AddFixedList is kept in scm and set up directly instead of
            // through Tee; its key column is Id and its choices come from TransactionStatuses.
            var scm = t.AddFixedList("HasTransactionsWithStatus", "Id", Strings.HasTransactionsWithStatus, WellKnownConstants.TransactionStatuses, "");
            // Like IAmTheManager, this returns the literal "?" and cannot be selected.
            scm.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
            {
                return "?";
            };
            scm.CanSelect = false;
            t.AddBoolean("HasStageSpecificRates", Strings.HasStageSpecificRates, "").Tee(c =>
            {
                c.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
                {
                    return "?";
                };
                c.CanSelect = false;
            });
            // SuccessFactor holds the stored value as a decimal; the percent column after it
            // derives its value from this one.
            t.AddDecimal("SuccessFactor", Strings.Likelihood, "");
            // The caption joins the localized Likelihood and Percent texts with a space.
            t.AddPercent("SuccessFactorPercent", Strings.Likelihood + " " + Strings.Percent, "").Tee(c =>
            {
                // Names SuccessFactor as its source; filtering is off because the value is derived
                // in code.
                c.RequiredColumns = "SuccessFactor";
                c.CanFilter = false;
                c.CanSelect = true;
                c.PrepareValue = (DataRow row, Configuration configuration, ReportTable table, ReportTableColumn tc) =>
                {
                    // The field is read by its "Stages."-prefixed name, and a database null is
                    // caught before parsing, so a stage without a value reports 0.
                    object x = row["Stages.SuccessFactor"];
                    if (x is DBNull)
                    {
                        return 0;
                    }
                    // Parses the field's string form and scales it by 100, so a stored 0.75
                    // becomes 75.00.
                    return decimal.Parse(x.ToString()) * 100.00m;
                };
            });
            // Tax rule lists follow the same Id/Description pattern as the cost centre lists and
            // depend on the TaxRules join below.
            t.AddList("TaxRules.Description", "TaxRuleId", Strings.TaxRule, "SELECT Id as [Id], Description as [Description] FROM TaxRules WHERE OrganisationId = @1", "");
            t.AddList("TaxRules.Code", "TaxRuleId", Strings.TaxRuleCode, "SELECT Id as [Id], Code as [Description] FROM TaxRules WHERE OrganisationId = @1", "");
            t.AddCurrency("UnearnedIncome", Strings.UnearnedIncome, "UnearnedIncomeTracking");

            // Adds the created/updated columns after every stage-specific column and before any
            // join.
            t.AddCreatedUpdatedDateAndBy("");

            // Each ReportJoin pairs a table name with an ON condition written in bracketed SQL;
            // the list names used in AddList and AddFixedList, such as CostCentres and
            // StageStatusView, are reachable through these entries.
            t.Joins.Add(new ReportJoin("StageCustomFields", "[StageCustomFields].Id = [Stages].Id"));
            // LEFT OUTER keeps stages that have no matching row; the same setting is used for
            // RateGroups and Forecasts.
            t.Joins.Add(new ReportJoin("StageStatusChanges", "[StageStatusChanges].StageId = [Stages].Id") { Join = "LEFT OUTER" });
            // Reaches the manager in two steps: PreJoin first inner-joins ProjectContacts as [j],
            // limited to rows with IsStageManager = 1. The ON condition then matches [j].ContactId
            // to StageManager.
            t.Joins.Add(new ReportJoin("StageManager", "[j].ContactId = [StageManager].Id") { PreJoin = "INNER JOIN [ProjectContacts] as [j] ON [Stages].Id = [j].StageId and [j].IsStageManager = 1" });
            // Transactions and Tasks are joined on their StageId, so each stage can match many
            // rows.
            t.Joins.Add(new ReportJoin("Transactions", "[Transactions].StageId = [Stages].Id"));
            t.Joins.Add(new ReportJoin("Tasks", "[Tasks].StageId = [Stages].Id"));
            t.Joins.Add(new ReportJoin("Projects", "[Stages].ProjectId = [Projects].Id"));
            t.Joins.Add(new ReportJoin("Phases", "[Stages].PhaseId = [Phases].Id"));
            // Matches on the stage's StatusId; the StageStatusView lookups and the StatusTypeId
            // fixed list use this join.
            t.Joins.Add(new ReportJoin("StageStatusView", "[StageStatusView].Id = [Stages].StatusId"));
            t.Joins.Add(new ReportJoin("CostCentres", "[Stages].CostCentreId = [CostCentres].Id"));
            t.Joins.Add(new ReportJoin("Disciplines", "[Stages].DisciplineId = [Disciplines].Id"));
            // With LEFT OUTER, a stage whose RateGroupId has no RateGroups row still appears.
            t.Joins.Add(new ReportJoin("RateGroups", "[Stages].RateGroupId = [RateGroups].Id") { Join = "LEFT OUTER" });
            t.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [Stages].OfficeId"));
            // Forecasts is joined LEFT OUTER, while ResourcingEstimates, TaxRules and
            // StageResourcingSummary below set no Join.
            t.Joins.Add(new ReportJoin("Forecasts", "[Stages].Id = [Forecasts].StageId") { Join = "LEFT OUTER" });
            t.Joins.Add(new ReportJoin("ResourcingEstimates", "[Stages].Id = [ResourcingEstimates].StageId"));
            t.Joins.Add(new ReportJoin("TaxRules", "[Stages].TaxRuleId = [TaxRules].Id"));
            t.Joins.Add(new ReportJoin("StageResourcingSummary", "[StageResourcingSummary].StageId = [Stages].Id"));
            // The method returns the finished table, with its columns and joins in the order they
            // were added.
            return t;
        }
    }
}
