/*
 * Builds one export table of invoice stages for an organisation. Each stage is flattened into a
 * single row that carries its invoice, stage, discipline, cost centre, fee type, tax rule and
 * manager. GenerateData reads the stages through _db, projects each into an anonymous row, orders
 * the rows by invoice number and converts them with the ToDataTable extension. On success the
 * returned list holds one table named tableName. If building the table throws, the exception is
 * logged and AppendErrors is called on the list for that name instead.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Concrete.ExportExtensions;

namespace Bralario.Business.Practice.Concrete
{
    public class InvoiceStagesExportDataBuilderService : IExportDataBuilderService
    {
        public InvoiceStagesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Unit of work that supplies the repositories; the fee type repository is also queried
        /// once or twice per row during the projection.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            // This is fetched before the try, so an exception raised by this call itself is not
            // caught below and reaches the caller.
            var entities = _db.InvoiceStages.GetAllForExport(organisationId);

            try
            {
                // Discipline and CostCentre names are read only when their ids are set, otherwise
                // the value is "". The fee type is looked up by FeeTypeId and shows "<UNKNOWN>"
                // when none is found, and TaxRule gives "" when null. PreviouslyInvoiced and
                // InvoicedPercent are written twice, the second time under the Total column names.
                // An exception while projecting any row abandons the whole table and takes the
                // catch path.
                var table = entities.Select(x => new
                {
                    x.Invoice.ProjectNameDisplay,
                    InvoiceNumber = x.Invoice.InvoiceNumberDisplay,
                    x.Name,
                    StageName = x.Stage.Name,
                    x.Stage.StatusName,
                    x.Sort,
                    x.Phase,
                    x.AgreedFee,
                    x.Percent,
                    x.Cap,
                    x.Budget,
                    x.BudgetRemaining,
                    x.PercentBudgetRemaining,
                    x.PreviouslyInvoiced,
                    x.PreviouslyInvoicedPercent,
                    x.HasInvoicePercent,
                    x.InvoicedThisMonth,
                    x.Residual,
                    x.ForecastThisMonth,
                    x.AutoInvoicedPercent,
                    x.InvoicedPercent,
                    x.AdjustmentPercent,
                    x.AdjustmentAmount,
                    x.AmountExTax,
                    x.AmountIncTax,
                    x.AmountTax,
                    x.AmountAdjustment,
                    x.AmountInvoicedPercent,
                    x.AmountTransactionBalance,
                    x.CreditsExTax,
                    x.CreditsIncTax,
                    x.CreditsTax,
                    x.CreditsPercent,
                    x.TotalExTax,
                    x.TotalIncTax,
                    x.TotalTax,
                    Discipline = !x.DisciplineId.HasValue ? "" : x.Discipline.Name,
                    CostCentre = !x.CostCentreId.HasValue ? "" : x.CostCentre.Name,
                    FeeType = _db.FeeTypes.GetById(x.FeeTypeId) == null ? "<UNKNOWN>" : _db.FeeTypes.GetById(x.FeeTypeId).Name,
                    PreviouslyInvoicedTotal = x.PreviouslyInvoiced,
                    InvoicedPercentTotal = x.InvoicedPercent,
                    TaxRule = x.TaxRule == null ? "" : x.TaxRule.Description,
                    ProjectManager_Name = x.Manager.Name,
                    ProjectManager_StaffId = x.Manager.StaffId,
                    ProjectManager_Email = x.Manager.Email
                }).OrderBy(x => x.InvoiceNumber).ToDataTable();

                // Naming the table after tableName lets the caller identify it in the returned
                // list.
                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
                tables.Add(table);
            }
            catch (Exception ex)
            {
                // The table name is recorded through AppendErrors in place of data, and the list
                // is still returned rather than the exception being rethrown.
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;

        }
    }
}
