/*
 * Builds a one-table export of an organisation's stages, flattening each stage and its project,
 * manager, phase, tax rule, rate group, fee type, notes and tags into a row. GenerateData first
 * loads tags, stages, note links and rate groups for the organisation. Then, inside a try, it
 * projects each stage into an anonymous row, sorts the rows by project name, converts them with
 * ToDataTable and names the table. If anything inside the try throws, no table is added:
 * AppendErrors is called on the list with the table name, the error is logged and the list is
 * still returned.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Holds only the unit of work, so each GenerateData call reloads its data and shares no state
    /// with other calls.
    /// </summary>
    public class StagesExportDataBuilderFactoryService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public StagesExportDataBuilderFactoryService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Dates are exported as ToString() text, not date values. Rows are sorted by ProjectName
        /// with a stable sort. Stages without a project have an empty name and come first, and
        /// stages of one project keep the order in which GetAllForOrganisation returned them.
        /// </summary>
        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();
            // These loads run before the try, so a failure while reading tags, stages, note links
            // or rate groups is not caught here and reaches the caller instead of producing an
            // error entry.
            var tags = _db.Tags.AllForOrganisation(organisationId);
            var data = _db.Stages.GetAllForOrganisation(organisationId);
            // Note links are cut down to StageId and Note so that the projection below can pick
            // out each stage's notes by its Id.
            var stageNotes = _db.NoteLinks.AllForOrganisation(organisationId).Select(x => new { x.StageId, x.Note });
            // Rate groups are loaded once per call and then searched in memory for every stage.
            var rateGroups = _db.RateGroups.GetAllRateGroups(organisationId);
            _db.FeeTypes.GetAll();

            try
            {
                // Each stage becomes one row. A missing Project, Manager, Status or TaxRule gives
                // empty strings, and a missing Phase gives 0 for its sort and position.
                // StageRateGroup scans rateGroups for RateGroupId and FeeType calls GetById for
                // each stage; both fall back to "<UNKNOWN>", so a stage with RateGroupId 7 and no
                // group 7 loaded exports "<UNKNOWN>". Notes joins that stage's notes with ", " as
                // "[UserName: … Date: … Text: …]" entries. Tags joins the texts of tags whose
                // ParentId equals the stage Id, so tags A and B give "A, B" and no tags give an
                // empty string.
                var table = data.Select(x => new
                {
                    ProjectName = x.Project == null ? "" : x.Project.Name,
                    ProjectNumber = x.Project == null ? "" : x.Project.Number,

                    StageName = x.Name,
                    ManagerName = x.Manager == null ? "" : x.Manager.Name,
                    ManagerEmail = x.Manager == null ? "" : x.Manager.Email,
                    ManagerCode = x.Manager == null ? "" : x.Manager.StaffId,
                    StageStatus = x.Status == null ? "" : x.StatusName,
                    StageSort = x.Sort,
                    StagePosition = x.Position,
                    StageColor = x.Color,
                    StageSpecificTasksOnly = x.SpecificTasksOnly,
                    StagePhaseDisplay = x.PhaseDispaly,
                    PhaseSort = x.Phase == null ? 0 : x.Phase.Sort,
                    PhasePosition = x.Phase == null ? 0 : x.Phase.Position,
                    StageDisciplineDisplay = x.DisciplineDisplay,
                    StageCostCentreDisplay = x.CostCentreDisplay,
                    StageClientNumber = x.ClientNumber,
                    TaxRule = x.TaxRule == null ? "" : x.TaxRule.Description,
                    StageRateGroup = rateGroups.Where(r => r.Id == x.RateGroupId).FirstOrDefault() == null ? "<UNKNOWN>" : rateGroups.Where(r => r.Id == x.RateGroupId).First().Description,
                    ContractAmount = x.ContractAmount,
                    ContractPercent = x.ContractPercent,
                    Fee = x.Fee,
                    CapValue = x.CapValue,
                    FeeType = _db.FeeTypes.GetById(x.FeeTypeId) == null ? "<UNKNOWN>" : _db.FeeTypes.GetById(x.FeeTypeId).Name,
                    DocumentPrefixId = x.DocumentPrefixId,
                    SpecificRatesOnly = x.SpecificRatesOnly,
                    RatesForDate = x.RatesForDate.ToString(),
                    IsProjectContractAmount = x.IsProjectContractAmount,
                    AgreedFeeAndCapFee = x.AgreedFee,
                    StartDate = x.StartDate.ToString(),
                    EndDate = x.EndDate.ToString(),
                    SpecificTasksOnly = x.SpecificTasksOnly,
                    Charge = x.Charge,
                    Total = x.Total,
                    RevenueForecast = x.RevenueForecast,
                    ForecastDuration = x.ForecastDuration,
                    InvoiceTotalExTax = x.InvoiceTotalExTax,
                    InvoiceTotalIncTax = x.InvoiceTotalIncTax,
                    InvoiceWriteOffExTax = x.InvoiceWriteOffExTax,
                    CreditTotalExTax = x.CreditTotalExTax,
                    CreditTotalIncTax = x.CreditTotalIncTax,
                    LastInvoiceExTax = x.LastInvoiceExTax,
                    LastInvoiceDate = x.LastInvoiceDate.ToString(),
                    Budget = x.Budget,
                    BudgetUsed = x.BudgetUsed,
                    PercentBudgetUsed = x.PercentBudgetUsed,
                    BudgetRemaining = x.BudgetRemaining,
                    PercentBudgetRemaining = x.PercentBudgetRemaining,
                    Residual = x.Residual,
                    PercentComplete = x.PercentComplete,
                    PercentToDate = x.PercentToDate,
                    TransactionValue = x.TransactionValue,
                    TransactionOriginalValue = x.TransactionOriginalValue,
                    TransactionNonCommittedValue = x.TransactionNonCommittedValue,
                    TransactionWipValue = x.TransactionWipValue,
                    TransactionInvoicedValue = x.TransactionInvoicedValue,
                    TransactionWipAndInvoicedValue = x.TransactionWipAndInvoicedValue,
                    TransactionInvoiceMarkupValue = x.TransactionInvoiceMarkupValue,
                    TransactionBudgetCost = x.TransactionBudgetCost,
                    TransactionBudgetNonCommittedCost = x.TransactionBudgetNonCommittedCost,
                    TransactionBudgetWipCost = x.TransactionBudgetWipCost,
                    TransactionBudgetInvoiceCost = x.TransactionBudgetInvoiceCost,
                    TransactionActualCost = x.TransactionActualCost,
                    TransactionActualNonCommittedCost = x.TransactionActualNonCommittedCost,
                    TransactionActualWipCost = x.TransactionActualWipCost,
                    TransactionActualInvoiceCost = x.TransactionActualInvoiceCost,
                    ProfitBudget = x.ProfitBudget,
                    ProfitBudgetNonCommitted = x.ProfitBudgetNonCommitted,
                    ProfitBudgetEstimated = x.ProfitBudgetEstimated,
                    ProfitBudgetInvoiced = x.ProfitBudgetInvoiced,
                    ProfitPercentBudget = x.ProfitPercentBudget,
                    ProfitPercentBudgetNonCommitted = x.ProfitPercentBudgetNonCommitted,
                    ProfitPercentBudgetEstimated = x.ProfitPercentBudgetEstimated,
                    ProfitPercentBudgetInvoiced = x.ProfitPercentBudgetInvoiced,
                    ProfitActual = x.ProfitActual,
                    ProfitActualNonCommitted = x.ProfitActualNonCommitted,
                    ProfitActualEstimated = x.ProfitActualEstimated,
                    ProfitActualInvoiced = x.ProfitActualInvoiced,
                    ProfitPercentActual = x.ProfitPercentActual,
                    ProfitPercentActualNonCommitted = x.ProfitPercentActualNonCommitted,
                    ProfitPercentActualEstimated = x.ProfitPercentActualEstimated,
                    ProfitPercentActualInvoiced = x.ProfitPercentActualInvoiced,
                    IsActive = x.IsActive,
                    SuccessFactor = x.SuccessFactor,
                    InvoiceWriteOffIncTax = x.InvoiceWriteOffIncTax,
                    MarkupPercentBudget = x.MarkupPercentBudget,
                    MarkupPercentBudgetNonCommitted = x.MarkupPercentBudgetNonCommitted,
                    MarkupPercentBudgetEstimated = x.MarkupPercentBudgetEstimated,
                    MarkupPercentBudgetInvoiced = x.MarkupPercentBudgetInvoiced,
                    MarkupPercentActual = x.MarkupPercentActual,
                    MarkupPercentActualNonCommitted = x.MarkupPercentActualNonCommitted,
                    MarkupPercentActualEstimated = x.MarkupPercentActualEstimated,
                    MarkupPercentActualInvoiced = x.MarkupPercentActualInvoiced,
                    TransactionWrittenOffValue = x.TransactionWrittenOffValue,
                    TransactionBudgetWrittenOffCost = x.TransactionBudgetWrittenOffCost,
                    TransactionActualWrittenOffCost = x.TransactionActualWrittenOffCost,
                    EstimatedProgress = x.EstimatedProgress,
                    InvoiceWriteUpExTax = x.InvoiceWriteUpExTax,
                    InvoiceWriteUpIncTax = x.InvoiceWriteUpIncTax,
                    TargetChargeTotal = x.TargetChargeTotal,
                    BudgetVariance = x.BudgetVariance,
                    BudgetPercentComplete = x.BudgetPercentComplete,
                    NetResidual = x.NetResidual,
                    CapUsedPercent = x.CapUsedPercent,
                    InvoiceWip = x.InvoiceWip,
                    InvoiceRatio = x.InvoiceRatio,
                    InvoiceRatioPercent = x.InvoiceRatioPercent,
                    ChargeInvoiced = x.ChargeInvoiced,
                    ChargeWIP = x.ChargeWIP,
                    FeeLessMargin = x.FeeLessMargin,
                    BudgetAtCost = x.BudgetAtCost,
                    WrittenOffCost = x.WrittenOffCost,
                    TotalCost = x.TotalCost,
                    ProfitBudgetWIP = x.ProfitBudgetWIP,
                    ProfitActualWIP = x.ProfitActualWIP,
                    CapAvailablePercent = x.CapAvailablePercent,
                    DefaultIsUtilised = x.DefaultIsUtilised,
                    DefaultExcludeFromUtilisation = x.DefaultExcludeFromUtilisation,
                    BudgetEstimate = x.BudgetEstimate,
                    BudgetDate = x.BudgetDate.ToString(),  
                    ConstructionFeePercent = x.ConstructionFeePercent,
                    ConstructionFeeValue = x.ConstructionFeeValue,
                    ConstructionFeeInclude = x.ConstructionFeeInclude,
                    WriteUpRatio = x.WriteUpRatio,
                    AgreedFeeAndCap = x.AgreedFeeAndCap,
                    FeeAndCap = x.FeeAndCap,
                    TransactionDraftInvoicedValue = x.TransactionDraftInvoicedValue,
                    Note = x.Note,

                    Notes = string.Join(", ", stageNotes.Where(c => c.StageId == x.Id).Select(c => $"[UserName: {c.Note.UserFullName} Date: {c.Note.CreatedDate} Text: {c.Note.Text}]")),
                    Tags = string.Join(", ", tags.Where(t => t.ParentId == x.Id).Select(t => t.Text))

                }).OrderBy(x => x.ProjectName).ToDataTable();

                // The name is set after conversion so the returned table and the log lines below
                // both carry the caller's tableName.
                table.TableName = tableName;

                // Reports the row count of the converted table, e.g. "Generated 12 rows for
                // Stages" when it has 12 rows and tableName is "Stages".
                TraceLogger.LogTrace($"Generated {table.Rows.Count} rows for {table.TableName}");
                // The table is added only after conversion and naming have both finished, so a
                // failure never leaves a partial table in the list.
                tables.Add(table);
            }
            catch (Exception ex)
            {
                // Runs on any exception from the projection, sorting, conversion or naming.
                // AppendErrors receives the same tableName, so the failure is recorded under the
                // name the caller asked for. The message and the exception are then logged
                // together with the organisation Id.
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            // Reached on both success and caught failure, so problems inside the try come back as
            // list contents rather than as an exception.
            return tables;
        }
    }
}
