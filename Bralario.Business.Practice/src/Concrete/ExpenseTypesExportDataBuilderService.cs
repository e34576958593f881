/*
 * Turns an organisation's expense types into a three-column export table: the name under
 * ExpenseType, the account code under Account, and the active flag. A single GenerateData call
 * queries the injected unit of work, converts the projection with ToDataTable and assigns the
 * requested table name. On an exception during conversion, it logs the organisation id and the
 * exception. AppendErrors then receives the table name and no data table is added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class ExpenseTypesExportDataBuilderService : IExportDataBuilderService
    {

        private readonly IDatabaseUnitOfWork _db;

        public ExpenseTypesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // This query runs before the try, so a repository exception propagates to the caller
            // without the logging below.
            var expenseTypes = _db.ExpenseTypes.GetAll(organisationId);

            try
            {
                DataTable table = expenseTypes.Select(x => new
                {
                    ExpenseType = x.Name,
                    Account = x.AccountCode,
                    IsActive = x.Active
                }).ToDataTable();

                table.TableName = tableName;

                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));

                tables.Add(table);
            }
            catch (Exception e)
            {
                tables.AppendErrors(tableName);
                TraceLogger.LogError(string.Format("Failed to export data for {0}. OrganisationId = {1}", tableName, organisationId));
                TraceLogger.LogException(e);
            }

            return tables;
        }
    }
}
