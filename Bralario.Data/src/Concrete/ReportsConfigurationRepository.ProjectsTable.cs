/*
 * Builds the report definition for projects: one method creates a ReportTable named Projects, adds
 * its columns in a fixed order, then adds the joins to related tables and returns the table. Plain
 * fields of the project row come first and pass an empty third argument. Financial, construction,
 * budget, actual and performance figures instead name a source such as ProjectSummaryFinancials,
 * ProjectConstructionValues, ProjectFinancialsBudgetCost, ProjectActuals or ProjectPerformance.
 * Derived columns carry a PrepareValue lambda that builds a value from other fields of the same
 * row, which RequiredColumns names and which are read under the Projects prefix. Budget columns
 * point at their actual counterparts by a name rewrite, so the budget and actual blocks must stay
 * in step.
 */
using System;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.L10n;
using ExchangeRateType = Bralario.Infrastructure.WellKnownConstants.ExchangeRateType;

namespace Bralario.Data.Concrete
{
  public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
  {
    /// <summary>
    /// Returns a new table on every call and shares no state between calls. Each Add call returns
    /// the column it created: HasInvoiceContact near the end sets PrepareValue on that return value
    /// directly, while the other columns pass it to a Tee lambda that sets its flags. Tee's result
    /// is never kept.
    /// </summary>
    private ReportTable projectsTable()
    {
      // The Name Projects is also the prefix the PrepareValue lambdas use for row keys, such as
      // Projects.Number and Projects.ExchangeRateType. It is also the [Projects] alias in every
      // join condition, so renaming it means changing all those strings too.
      var p = new ReportTable
      {
        Name = "Projects",
        Display = Strings.Projects,
        ColumnPrefix = Strings.Project,
        DefaultSecurity = "ProjectRead",
      };
      // Number is a dropdown string column, and NameAndNumber and NumberAndName read it back as
      // Projects.Number.
      p.AddStringDropdown("Number", Strings.Number, "");
      // IsTemplate is added as an inverted boolean that cannot be selected as an output column.
      // Its other capability flags stay as AddInvertedBoolean leaves them.
      p.AddInvertedBoolean("IsTemplate", Strings.IsProjectTemplate, "").Tee(c => c.CanSelect = false);
      p.AddString("Prefix", Strings.Prefix, "");
      p.AddString("Name", Strings.Name, "");
      // This is a combined label computed per row rather than a stored field. RequiredColumns
      // lists, pipe-separated, the two fields the lambda reads. Filtering and sorting are off and
      // FilterType is NONE. For example, Number P100 and Name Bridge give "Bridge - P100". A
      // project whose number is exactly "Internal" shows just "Internal", whatever its name.
      p.AddString("NameAndNumber", Strings.NameAndNumber, "").Tee(c =>
      {
        c.RequiredColumns = "Number|Name";
        c.FilterType = "NONE";
        c.PrepareValue = (row, configuration, t, tc) =>
            row.StringValue("Projects.Number") == "Internal"
                ? "Internal"
                : row.StringValue("Projects.Name") + " - " + row.StringValue("Projects.Number");
        c.CanFilter = false;
        c.CanSort = false;
      });
      // Uses the same rules as NameAndNumber with the parts swapped: P100 and Bridge give "P100 -
      // Bridge". The exact "Internal" number check still comes first and short-circuits the
      // concatenation.
      p.AddString("NumberAndName", Strings.NumberAndName, "").Tee(c =>
      {
        c.RequiredColumns = "Number|Name";
        c.FilterType = "NONE";
        c.PrepareValue = (row, configuration, t, tc) =>
            row.StringValue("Projects.Number") == "Internal"
                ? "Internal"
                : row.StringValue("Projects.Number") + " - " + row.StringValue("Projects.Name");
        c.CanFilter = false;
        c.CanSort = false;
      });
      p.AddString("ReferenceName", Strings.ReferenceName, "");
      p.AddString("ClientRefNumber", Strings.ClientRefNumber, "");
      p.AddString("Scope", Strings.ScopeOfWork, "");
      // IsOfficeProject is shown under the IsBillable label through AddInvertedBoolean, so the
      // label states the opposite of the field name. IsActive under the IsArchived label near the
      // end follows the same pattern.
      p.AddInvertedBoolean("IsOfficeProject", Strings.IsBillable, "");
      // IAmTheManager has no per-row value: PrepareValue always returns "?". Select, group and
      // sort are all turned off for it.
      p.AddBoolean("IAmTheManager", Strings.IAmTheManager, "").Tee(c =>
      {
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
        c.CanGroup = false;
        c.CanSort = false;
      });
      // Each AddList pairs a display column from a joined table, here ProjectStatus.Name, with the
      // Projects field that holds its key, here StatusId. The SQL supplies Id and Description
      // pairs for the choices and is limited to one organisation through parameter @1. Every table
      // named by these lists has a matching join at the end of the method.
      p.AddList("ProjectStatus.Name", "StatusId", Strings.Status,
          "SELECT Id as [Id], Name as [Description] FROM ProjectStatus WHERE OrganisationId = @1", "");
      // StatusTypeId takes its choices from the fixed WellKnownConstants.ProjectStatusTypes set
      // instead of a query. Its display column still names the ProjectStatus table.
      p.AddFixedList("ProjectStatus.StatusTypeId", "StatusTypeId", Strings.StatusType,
          WellKnownConstants.ProjectStatusTypes, "");
      p.AddList("Offices.Name", "OfficeId", Strings.Office,
          "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1", "");
      // The type code and type name are two separate lists on the same ProjectTypeId key. Both
      // read through the ProjectTypes join.
      p.AddList("ProjectTypes.Code", "ProjectTypeId", Strings.TypeCode,
          "SELECT Id as [Id], Code as [Description] FROM ProjectTypes WHERE OrganisationId = @1", "");
      p.AddList("ProjectTypes.Name", "ProjectTypeId", Strings.TypeName,
          "SELECT Id as [Id], Name as [Description] FROM ProjectTypes WHERE OrganisationId = @1", "");
      // The label joins two localized strings with a space between them. The list reads
      // DefaultRateGroupId, which the RateGroups join below also uses.
      p.AddList("RateGroups.Description", "DefaultRateGroupId", Strings.Default + " " + Strings.RateGroup,
          "SELECT Id as [Id], Description as [Description] FROM RateGroups WHERE OrganisationId = @1", "");
      p.AddDate("StartDate", Strings.StartDate, "");
      p.AddDate("EndDate", Strings.EndDate, "");
      // Holds the raw exchange rate type number and is hidden from select, filter and sort.
      // ExchangeRateTypeDisplay names it in RequiredColumns and reads it per row. Its label is the
      // literal ExchangeRateTypeNumber rather than a localized string.
      p.AddString("ExchangeRateType", "ExchangeRateTypeNumber", "").Tee(c =>
      {
        c.CanFilter = false;
        c.CanSelect = false;
        c.CanSort = false;
      });
      // The currency query aliases the table as C, but it is still limited by C.OrganisationId =
      // @1 like the other lists.
      p.AddList("Currencies.Code", "CurrencyId", Strings.Currency,
          "SELECT C.Id as [Id], C.Code as [Description] FROM Currencies C WHERE C.OrganisationId = @1", "");
      // Turns the stored number into text. A value equal to ExchangeRateType.Fixed gives "Fixed"
      // and one equal to ExchangeRateType.Variable gives "Variable". Any other number, including
      // one outside both constants, yields an empty string.
      p.AddString("ExchangeRateTypeDisplay", Strings.ExchangeRateType, "").Tee(r =>
      {
        r.RequiredColumns = "ExchangeRateType";
        r.PrepareValue = (row, configuration, t, c) =>
        {
          switch (row.IntValue("Projects.ExchangeRateType"))
          {
            case (int)ExchangeRateType.Fixed:
              return "Fixed";
            case (int)ExchangeRateType.Variable:
              return "Variable";
            default:
              return "";
          }
        };
      });
      // From here the financial columns read from ProjectSummaryFinancials. Most of them set
      // FilterSubtotalWarning. Cap, AgreedFeeAndCap, FeeAndCap, the NetInvoiceTotal pair and the
      // CreditReturningFeeTotal pair do not.
      p.AddCurrency("Fee", Strings.Fee, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("AgreedFee", Strings.AgreedFee, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("Cap", Strings.TotalCap, "ProjectSummaryFinancials");
      p.AddCurrency("AgreedFeeAndCap", Strings.AgreedFeeAndCap, "ProjectSummaryFinancials");
      p.AddCurrency("FeeAndCap", Strings.FeeAndCap, "ProjectSummaryFinancials");
      // The four construction columns come from ProjectConstructionValues rather than
      // ProjectSummaryFinancials. All four set FilterSubtotalWarning, including the
      // ConstructionPercent percentage.
      p.AddCurrency("ConstructionTotalValue", Strings.ConstructionTotalValue, "ProjectConstructionValues").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ConstructionTotalVariations", Strings.ConstructionTotalVariations, "ProjectConstructionValues").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("ConstructionPercent", Strings.ConstructionPercent, "ProjectConstructionValues").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ConstructionFee", Strings.ConstructionFee, "ProjectConstructionValues").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("Budget", Strings.Budget, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("BudgetUsed", Strings.BudgetUsed, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("PercentBudgetUsed", Strings.PercentBudgetUsed, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("BudgetRemaining", Strings.BudgetRemaining, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("PercentBudgetRemaining", Strings.PercentBudgetRemaining, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // ExTax and IncTax columns come in pairs from the same source, and both members of each pair
      // use the same FilterSubtotalWarning setting.
      p.AddCurrency("InvoiceTotalExTax", Strings.InvoicedTotalExTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("InvoiceTotalIncTax", Strings.InvoicedTotalIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("NetInvoiceTotalExTax", Strings.NetInvoicedTotalExTax, "ProjectSummaryFinancials");
      p.AddCurrency("NetInvoiceTotalIncTax", Strings.NetInvoicedTotalIncTax, "ProjectSummaryFinancials");
      p.AddCurrency("CreditReturningFeeTotalExTax", Strings.CreditReturningFeeTotalExTax, "ProjectSummaryFinancials");
      p.AddCurrency("CreditReturningFeeTotalIncTax", Strings.CreditReturningFeeTotalIncTax, "ProjectSummaryFinancials");
      p.AddCurrency("CreditTotalExTax", Strings.CreditedTotalExTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("CreditTotalIncTax", Strings.CreditedTotalIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("InvoiceWriteOffExTax", Strings.InvoiceWriteOffExTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("InvoiceWriteOffIncTax", Strings.InvoiceWriteOffIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("RevenueTotalExTax", Strings.RevenueTotalExTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("RevenueTotalIncTax", Strings.RevenueTotalIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("AdjustedAmountExTax", Strings.AdjustedTotalExTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("AdjustedAmountIncTax", Strings.AdjustedTotalIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // Payments and the amount owing are offered only inclusive of tax, with no ExTax partner.
      p.AddCurrency("PaymentTotalIncTax", Strings.PaymentsIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("OwingTotalIncTax", Strings.OwingIncTax, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("Residual", Strings.Residual, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("NetResidual", Strings.NetResidual, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // These two combine invoiced or revenue figures with WIP value, read as single stored
      // columns with no PrepareValue here.
      p.AddCurrency("InvoicedAndWIP", Strings.NetInvoicedExTaxAndWipValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("RevenueAndWIP", Strings.RevenueExTaxAndWipValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionValue", Strings.TransactionValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionOriginalValue", Strings.TransactionOriginalValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionNonCommittedValue", Strings.TransactionNonCommittedValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionWipValue", Strings.TransactionWipValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // ChargeWip and InvoiceWip are both passed to Depreciate. They carry the same labels as
      // TransactionWipExDraftInvoiceValue and TransactionDraftInvoiceValue just below, so each of
      // those two labels appears on two columns.
      p.AddCurrency("ChargeWip", Strings.TransactionWipExcludingDraftValue, "ProjectSummaryFinancials").Tee(c =>
      {
        c.Depreciate();
        c.FilterSubtotalWarning = true;
      });
      p.AddCurrency("InvoiceWip", Strings.TransactionWipOnDraftValue, "ProjectSummaryFinancials").Tee(c =>
      {
        c.Depreciate();
        c.FilterSubtotalWarning = true;
      });
      p.AddCurrency("TransactionWipExDraftInvoiceValue", Strings.TransactionWipExcludingDraftValue,
          "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionDraftInvoiceValue", Strings.TransactionWipOnDraftValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionInvoicedValue", Strings.TransactionRevenueValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionWipAndInvoicedValue", Strings.TransactionWipAndRevenueValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionWrittenOffValue", Strings.TransactionWrittenOffValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // Computed per row as the sum of the written-off and invoiced values named in
      // RequiredColumns. For example, 300 written off plus 1200 invoiced gives 1500. Both addends
      // must stay columns of this table under those exact names. Select and sort are turned on
      // explicitly, while filtering is off and FilterType is NONE.
      p.AddCurrency("TransactionInvoicedAndWrittenOffValue", Strings.TransactionRevenueAndWrittenValue, "ProjectSummaryFinancials").Tee(c =>
      {
        c.RequiredColumns = "TransactionWrittenOffValue|TransactionInvoicedValue";
        c.PrepareValue = (row, configuration, t, tc) =>
            (row.DecimalValue("Projects.TransactionWrittenOffValue") + row.DecimalValue("Projects.TransactionInvoicedValue"));
        c.FilterType = "NONE";
        c.CanFilter = false;
        c.CanSelect = true;
        c.CanSort = true;
        c.FilterSubtotalWarning = true;
      });
      // This column is hidden from select, and its value is read per row from
      // TransactionRevenueMarkupExTax, the next column, which shares its label. Renaming that
      // column means updating both RequiredColumns and the row key here.
      p.AddCurrency("TransactionInvoiceMarkupValue", Strings.TransactionRevenueMarkupValue, "ProjectSummaryFinancials")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.RequiredColumns = "TransactionRevenueMarkupExTax";
            c.CanSelect = false;
            c.PrepareValue = (row, configuration, t, tc) => row.DecimalValue("Projects.TransactionRevenueMarkupExTax");
          });
      p.AddCurrency("TransactionRevenueMarkupExTax", Strings.TransactionRevenueMarkupValue, "ProjectSummaryFinancials").Tee(c => { c.FilterSubtotalWarning = true; });
      // The markup ratio is shown with two decimals using the "#0.00" format, so 1.256 displays as
      // 1.26. Totals is NONE, unlike the currency columns around it.
      p.AddDecimal("WriteUpRatio", Strings.MarkupRatio, "ProjectSummaryFinancials").Tee(c =>
      {
        c.Format = "#0.00";
        c.FilterSubtotalWarning = true;
        c.Totals = "NONE";
      });
      // Every budget column in this block sets ActualCostColumn by replacing "Budget" with
      // "Actual" in its own name. Each result names a column added in the ProjectActuals block.
      // For example, TransactionBudgetCost becomes TransactionActualCost and
      // MarkupPercentBudgetInvoiced becomes MarkupPercentActualInvoiced. Renaming either side
      // leaves the pair unmatched. Replace changes every occurrence, so a name containing Budget
      // twice would be rewritten twice.
      p.AddCurrency("TransactionBudgetCost", Strings.TransactionBudgetCost, "ProjectFinancialsBudgetCost").Tee(c =>
      {
        c.FilterSubtotalWarning = true;
        c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
      });
      p.AddCurrency("TransactionBudgetNonCommittedCost", Strings.TransactionBudgetNonCommittedCost, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddCurrency("TransactionBudgetWipCost", Strings.TransactionBudgetWipCost, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddCurrency("TransactionBudgetInvoiceCost", Strings.TransactionBudgetInvoiceCost, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      // The profit columns follow the same rule. ProfitBudget maps to ProfitActual, and
      // ProfitBudgetNonCommitted maps to ProfitActualNonCommitted.
      p.AddCurrency("ProfitBudget", Strings.ProfitBudget, "ProjectFinancialsBudgetCost").Tee(c =>
      {
        c.FilterSubtotalWarning = true;
        c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
      });
      p.AddCurrency("ProfitBudgetNonCommitted", Strings.ProfitBudgetNonCommitted, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddCurrency("ProfitBudgetEstimated", Strings.ProfitBudgetEstimated, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddCurrency("ProfitBudgetInvoiced", Strings.ProfitBudgetInvoiced, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      // The percentage columns use AddPercent but keep the same name rewrite. ProfitPercentBudget
      // maps to ProfitPercentActual.
      p.AddPercent("ProfitPercentBudget", Strings.ProfitPercentBudget, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("ProfitPercentBudgetNonCommitted", Strings.ProfitPercentBudgetNonCommitted, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("ProfitPercentBudgetEstimated", Strings.ProfitPercentBudgetEstimated, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("ProfitPercentBudgetInvoiced", Strings.ProfitPercentBudgetInvoiced, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      // The markup percentages complete the set: MarkupPercentBudget maps to MarkupPercentActual
      // and its three variants map the same way.
      p.AddPercent("MarkupPercentBudget", Strings.MarkupPercentBudget, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("MarkupPercentBudgetNonCommitted", Strings.MarkupPercentBudgetNonCommitted, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("MarkupPercentBudgetEstimated", Strings.MarkupPercentBudgetEstimated, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      p.AddPercent("MarkupPercentBudgetInvoiced", Strings.MarkupPercentBudgetInvoiced, "ProjectFinancialsBudgetCost")
          .Tee(c =>
          {
            c.FilterSubtotalWarning = true;
            c.ActualCostColumn = c.Name.Replace("Budget", "Actual");
          });
      // These are the actual columns from ProjectActuals, and each one is the target of a budget
      // column above. They set FilterSubtotalWarning but no ActualCostColumn of their own.
      p.AddCurrency("TransactionActualCost", Strings.TransactionActualCost, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionActualNonCommittedCost", Strings.TransactionActualNonCommittedCost,
          "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionActualWipCost", Strings.TransactionActualWipCost, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("TransactionActualInvoiceCost", Strings.TransactionActualInvoiceCost, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ProfitActual", Strings.ProfitActual, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ProfitActualNonCommitted", Strings.ProfitActualNonCommitted, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ProfitActualEstimated", Strings.ProfitActualEstimated, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddCurrency("ProfitActualInvoiced", Strings.ProfitActualInvoiced, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("ProfitPercentActual", Strings.ProfitPercentActual, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("ProfitPercentActualNonCommitted", Strings.ProfitPercentActualNonCommitted, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("ProfitPercentActualEstimated", Strings.ProfitPercentActualEstimated, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("ProfitPercentActualInvoiced", Strings.ProfitPercentActualInvoiced, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("MarkupPercentActual", Strings.MarkupPercentActual, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("MarkupPercentActualNonCommitted", Strings.MarkupPercentActualNonCommitted, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("MarkupPercentActualEstimated", Strings.MarkupPercentActualEstimated, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });
      p.AddPercent("MarkupPercentActualInvoiced", Strings.MarkupPercentActualInvoiced, "ProjectActuals").Tee(c => { c.FilterSubtotalWarning = true; });

      // Rating and the duration and schedule decimals below are shown with no decimal places using
      // "#0", so 4.6 displays as 5. Filter and sort are turned on explicitly, and Totals is NONE.
      p.AddDecimal("Rating", Strings.Rating, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      // The performance columns read from ProjectPerformance. The currency and percent columns
      // here keep whatever flags their Add methods set, with no FilterSubtotalWarning.
      p.AddCurrency("BudgetAtCompletion", Strings.BudgetAtCompletion, "ProjectPerformance");
      // Field names say Cost while the labels use Charge strings: ActualCost shows as
      // ActualCharge, and CostVariance, EstimatedCostAtCompletion and CostRecovery follow the same
      // pattern. A search by field name and by label therefore finds different words.
      p.AddCurrency("ActualCost", Strings.ActualCharge, "ProjectPerformance");
      p.AddPercent("ActualCostPercentage", Strings.ActualChargePercentage, "ProjectPerformance");
      p.AddCurrency("EstimatedValue", Strings.EstimatedValue, "ProjectPerformance");
      p.AddPercent("EstimatedValuePercentage", Strings.EstimatedValuePercentage, "ProjectPerformance");
      p.AddCurrency("PlannedValue", Strings.PlannedValue, "ProjectPerformance");
      p.AddPercent("PlannedValuePercentage", Strings.PlannedValuePercentage, "ProjectPerformance");
      // The three index columns are plain decimals with Totals NONE and no Format set here.
      p.AddDecimal("CPI", Strings.ChargePerformanceIndex, "ProjectPerformance").Tee(c => c.Totals = "NONE");
      p.AddDecimal("SPI", Strings.SchedulePerformanceIndex, "ProjectPerformance").Tee(c => c.Totals = "NONE");
      p.AddDecimal("IPI", Strings.InvoicePerformanceIndex, "ProjectPerformance").Tee(c => c.Totals = "NONE");
      p.AddCurrency("CostVariance", Strings.ChargeVariance, "ProjectPerformance");
      p.AddPercent("CostVariancePercentage", Strings.ChargeVariancePercentage, "ProjectPerformance");
      p.AddCurrency("ScheduleVariance", Strings.ScheduleVariance, "ProjectPerformance");
      p.AddPercent("ScheduleVariancePercentage", Strings.ScheduleVariancePercentage, "ProjectPerformance");
      p.AddCurrency("EstimatedCostAtCompletion", Strings.EstimatedChargeAtCompletion, "ProjectPerformance");
      p.AddCurrency("EstimatedCostToComplete", Strings.EstimatedChargeToComplete, "ProjectPerformance");
      p.AddPercent("InvoicedValuePercentage", Strings.InvoicedValuePercentage, "ProjectPerformance");
      p.AddCurrency("CostRecovery", Strings.ChargeRecovery, "ProjectPerformance");
      p.AddPercent("CostRecoveryPercentage", Strings.ChargeRecoveryPercentage, "ProjectPerformance");
      p.AddDecimal("PlannedDuration", Strings.PlannedDuration, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      p.AddDecimal("EstimatedDuration", Strings.EstimatedDuration, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      // EstimatedCompletionDate is the only date in the performance block.
      p.AddDate("EstimatedCompletionDate", Strings.EstimatedCompletionDate, "ProjectPerformance");
      p.AddDecimal("EstimatedDurationVariance", Strings.EstimatedDurationVariance, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      p.AddDecimal("EarnedSchedule", Strings.EarnedSchedule, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      p.AddDecimal("ActualTime", Strings.ActualTime, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      p.AddPercent("ActualTimePercentage", Strings.ActualTimePercentage, "ProjectPerformance");
      p.AddDecimal("EarnedScheduleVariance", Strings.EarnedScheduleVariance, "ProjectPerformance").Tee(c =>
      {
        c.CanFilter = true;
        c.CanSort = true;
        c.Format = "#0";
        c.Totals = "NONE";
      });
      p.AddPercent("EarnedScheduledVariancePercentage", Strings.EarnedScheduledVariancePercentage, "ProjectPerformance");
      // HasTransactionsWithStatus offers the fixed TransactionStatuses list keyed on Id. Its
      // PrepareValue always returns "?" and it cannot be selected.
      p.AddFixedList("HasTransactionsWithStatus", "Id", Strings.HasTransactionsWithStatus,
          WellKnownConstants.TransactionStatuses, "").Tee(c =>
          {
            c.PrepareValue = (row, configuration, t, tc) => "?";
            c.CanSelect = false;
          });
      // HasProjectManager and the Has columns after it have no per-row value: PrepareValue returns
      // "?" for every row.
      p.AddBoolean("HasProjectManager", Strings.HasProjectManager, "").Tee(c =>
      {
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
      });
      p.AddBoolean("HasPrimaryContact", Strings.HasPrimaryContact, "").Tee(c =>
      {
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
      });
      // HasInvoiceContact sets PrepareValue directly on the returned column without Tee. It leaves
      // CanSelect as AddBoolean set it, unlike the neighbouring Has columns.
      p.AddBoolean("HasInvoiceContact", Strings.HasInvoiceContact,
          "").PrepareValue = (row, configuration, t, tc) => "?";
      p.AddBoolean("HasProjectSpecificRates", Strings.HasProjectSpecificRates, "").Tee(c =>
      {
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
      });
      p.AddBoolean("HasStageSpecificRates", Strings.HasStageSpecificRates, "").Tee(c =>
      {
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
      });
      // LastInvoiceDate is the one date column read from ProjectSummaryFinancials.
      p.AddDate("LastInvoiceDate", Strings.LastInvoiceDate, "ProjectSummaryFinancials");
      p.AddInvertedBoolean("IsActive", Strings.IsArchived, "");
      // ArchiveLocation is shown under the ArchiveNote label.
      p.AddString("ArchiveLocation", Strings.ArchiveNote, "");
      // Adds the created and updated date and by columns, using the same empty source argument as
      // the plain project fields.
      p.AddCreatedUpdatedDateAndBy("");
      // Each join is listed by table or alias name with an ON condition against [Projects]. Joins
      // that do not set Join keep the ReportJoin default. Those set to LEFT OUTER keep projects
      // that have no matching row.
      p.Joins.Add(new ReportJoin("ProjectCustomFields", "[ProjectCustomFields].Id = [Projects].Id"));
      p.Joins.Add(new ReportJoin("ProjectStatusChanges", "[ProjectStatusChanges].ProjectId = [Projects].Id") { Join = "LEFT OUTER" });
      // Contact-role joins go through ProjectContacts, aliased [j] in PreJoin and filtered by one
      // role flag. ProjectManager uses an INNER pre-join and no Join override, so a project with
      // no manager row drops out when this join is used. The other roles use LEFT OUTER on both
      // steps and keep such projects.
      p.Joins.Add(new ReportJoin("ProjectManager", "[j].ContactId = [ProjectManager].Id") { PreJoin = "INNER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsManager = 1" });
      // Each role has a Contact join and a Personnel join with the same pre-join. The Contact join
      // matches [j].ContactId, and the Personnel join matches [j].PersonnelContactId.
      p.Joins.Add(new ReportJoin("PrimaryContact", "[j].ContactId = [PrimaryContact].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsPrimary = 1", Join = "LEFT OUTER" });
      p.Joins.Add(new ReportJoin("PrimaryPersonnel", "[j].PersonnelContactId = [PrimaryPersonnel].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsPrimary = 1", Join = "LEFT OUTER" });
      p.Joins.Add(new ReportJoin("InvoiceContact", "[j].ContactId = [InvoiceContact].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsInvoice = 1", Join = "LEFT OUTER" });
      p.Joins.Add(new ReportJoin("InvoicePersonnel", "[j].PersonnelContactId = [InvoicePersonnel].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsInvoice = 1", Join = "LEFT OUTER" });
      p.Joins.Add(new ReportJoin("CareOfContact", "[j].ContactId = [CareOfContact].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsCareOf = 1", Join = "LEFT OUTER" });
      p.Joins.Add(new ReportJoin("CareOfPersonnel", "[j].PersonnelContactId = [CareOfPersonnel].Id") { PreJoin = "LEFT OUTER JOIN [ProjectContacts] as [j] ON [Projects].Id = [j].ProjectId and [j].IsCareOf = 1", Join = "LEFT OUTER" });
      // SiteAddress is reached through the project's own AddressId rather than a ProjectId on the
      // address.
      p.Joins.Add(new ReportJoin("SiteAddress", "[Projects].AddressId = [SiteAddress].Id"));
      // Stages, ProjectContacts and Invoices link by ProjectId, so a single project can match
      // several of their rows.
      p.Joins.Add(new ReportJoin("Stages", "[Stages].ProjectId = [Projects].Id"));
      p.Joins.Add(new ReportJoin("ProjectStatus", "[ProjectStatus].Id = [Projects].StatusId"));
      p.Joins.Add(new ReportJoin("ProjectTypes", "[ProjectTypes].Id = [Projects].ProjectTypeId"));
      p.Joins.Add(new ReportJoin("ProjectContacts", "[ProjectContacts].ProjectId = [Projects].Id"));
      p.Joins.Add(new ReportJoin("Invoices", "[Invoices].ProjectId = [Projects].Id"));
      // Notes reach projects through NoteLinks, again aliased [j] in a LEFT OUTER pre-join.
      p.Joins.Add(new ReportJoin("Notes", "[j].NoteId = [Notes].Id") { PreJoin = "LEFT OUTER JOIN [NoteLinks] as [j] ON [Projects].Id = [j].ProjectId", Join = "LEFT OUTER" });
      // LEFT OUTER keeps projects that have no default rate group; the join reads
      // DefaultRateGroupId, as does the RateGroups list above.
      p.Joins.Add(new ReportJoin("RateGroups", "[Projects].DefaultRateGroupId = [RateGroups].Id") { Join = "LEFT OUTER" });
      // ProjectResourcingSummary links by ProjectId and keeps the ReportJoin default join kind.
      p.Joins.Add(new ReportJoin("ProjectResourcingSummary", "[ProjectResourcingSummary].ProjectId = [Projects].Id"));
      // Offices and Currencies back the Offices.Name and Currencies.Code lists defined above.
      p.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [Projects].OfficeId"));
      p.Joins.Add(new ReportJoin("Currencies", "[Projects].CurrencyId = [Currencies].Id"));
      return p;
    }
  }
}
