/*
 * Exports all of an organisation's transactions as one table, sorted by project name and then by
 * date, with related names flattened to text. The range MinValue to MaxValue asks the repository
 * for every date. Projection failures are logged and become AppendErrors' entry.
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
    /// Builds the transactions export: one row per time, expense and other transaction of the
    /// organisation, of every date, with its project, stage, staff member and rate.
    /// </summary>
    public class TransactionsDataBuilderFactoryService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public TransactionsDataBuilderFactoryService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();
            // Fetched before the try, so an exception from the repository reaches the caller
            // instead of producing the error entry.
            var data = _db.Transactions.GetAllByOrganisationId(organisationId, DateTime.MinValue, DateTime.MaxValue);

            try
            {
                // Transactions without a project sort under an empty name and so come first. Every
                // missing related record becomes an empty string, while TransactionType is the raw
                // type id and Date is the date's ToString text.
                var table = data.OrderBy(x => x.Project == null ? "" : x.Project.Name).ThenBy(x => x.Date).Select(x => new
                {
                    ProjectName = x.Project == null ? "" : x.Project.Name,
                    ProjectNumber = x.Project == null ? "" : x.Project.Number,
                    StageName = x.Stage == null ? "" : x.Stage.Name,
                    StaffName = x.Staff == null ? "" : x.Staff.Name,
                    StaffCode = x.Staff == null ? "" : x.Staff.StaffId,
                    TransactionType = x.TransactionTypeId,
                    Status = x.Status,
                    Date = x.Date.ToString(),
                    RateName = x.Rate == null ? "" : x.Rate.Name,
                    ExpenseType = x.ExpenseType == null ? "" : x.ExpenseType.Name,
                    Units = x.Units,
                    RateValue = x.RateValue,
                    Value = x.Value,
                    ValueTotal = x.ValueTotal,
                    Cost = x.Cost,
                    CostTotal = x.CostTotal,
                    TotalExTax = x.TotalExTax,
                    TaxRule = x.TaxRule == null ? "" : x.TaxRule.Code,
                    Note = x.Note
                }).ToDataTable();

                // Named after conversion; the catch uses the same tableName for the error entry.
                table.TableName = tableName;

                TraceLogger.LogTrace($"Generated {table.Rows.Count} rows for {table.TableName}");
                tables.Add(table);
            }
            catch (Exception ex)
            {
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
