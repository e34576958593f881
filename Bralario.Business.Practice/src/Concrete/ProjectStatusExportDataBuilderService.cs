/*
 * Produces the export table of an organisation's project statuses, with the name, the active and
 * default flags, and the status type as Type. GenerateData queries the ProjectStatus repository,
 * projects the results and converts them with ToDataTable. It then names the table and traces the
 * row count. Errors during conversion are logged and recorded through AppendErrors, so that path
 * still returns a list.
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
    public class ProjectStatusExportDataBuilderService : IExportDataBuilderService 
    {
        private readonly IDatabaseUnitOfWork _db;

        public ProjectStatusExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // The query runs before the try, so a failure here propagates to the caller unlogged.
            var projectStatus = _db.ProjectStatus.GetAll(organisationId, true);

            try
            {
                DataTable table = projectStatus.Select(x => new
                {
                    Name = x.Name,
                    IsActive = x.IsActive,
                    IsDefault = x.IsDefault,
                    Type = x.StatusType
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

            // The list holds one table on success; otherwise it holds only what AppendErrors
            // added.
            return tables;
        }
    }
}
