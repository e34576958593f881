/*
 * Exports an organisation's project types as a DataTable with the code, the name under
 * ProjectType, the account, and the active and default flags. GenerateData fetches the records
 * from the unit of work and maps them to an anonymous row. It converts them with ToDataTable, then
 * applies the caller's table name and traces the row count. A conversion failure is logged with
 * the organisation id and handed to AppendErrors in place of the table.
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
    public class ProjectTypesExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public ProjectTypesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // Fetched outside the try, so repository exceptions are not caught or logged here.
            var projectTypes = _db.ProjectTypes.GetAll(organisationId);

            try
            {
                DataTable table = projectTypes.Select(x => new
                {
                    Code = x.Code,
                    ProjectType = x.Name,
                    Account = x.Account,
                    IsActive = x.IsActive,
                    IsDefault = x.IsDefault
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

            // Holds exactly one table when conversion succeeded.
            return tables;
        }
    }
}
