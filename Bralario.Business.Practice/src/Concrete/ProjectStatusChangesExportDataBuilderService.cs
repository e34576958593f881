/*
 * Exports one organisation's project status change history as a DataTable. Each row holds the
 * project name, the from and to status, and who created and last updated the change and when.
 * Records come from GetAllForExport, are flattened to an anonymous row and converted by
 * ToDataTable. The table then gets the caller's name and is added to the returned list. Any
 * exception during that conversion is logged with the organisation id and reported through
 * AppendErrors.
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
    public class ProjectStatusChangesExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public ProjectStatusChangesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            var statusChanges = _db.ProjectStatusChange.GetAllForExport(organisationId);

            try
            {
                // Reading x.Project.Name needs every change to have its project present; Select is
                // deferred, so a null Project throws inside ToDataTable and is caught below.
                DataTable table = statusChanges.Select(x => new
                {
                    Project = x.Project.Name,
                    FromStatus = x.FromStatusType,
                    ToStatus = x.ToStatusType,
                    CreatedBy = x.CreatedBy,
                    CreatedOn = x.CreatedDate.ToString(),
                    UpdatedBy = x.UpdatedBy,
                    UpdatedOn = x.UpdatedDate.ToString()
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
