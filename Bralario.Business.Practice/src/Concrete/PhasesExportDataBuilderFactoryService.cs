/*
 * Exports the organisation's phases as one table. Each row carries the project name and number and
 * the phase's sort, position, name, note, creator, creation date as text and active flag. Rows are
 * ordered by project name and converted with ToDataTable under tableName. Errors are logged and
 * recorded with AppendErrors.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class PhasesExportDataBuilderFactoryService : IExportDataBuilderService
    {
        public PhasesExportDataBuilderFactoryService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();
            
            // This is fetched before the try, so an exception from this call itself is not caught
            // here and goes to the caller.
            var entities = _db.Phases.GetAllForOrganisation(organisationId);

            try
            {
                // ProjectName is named explicitly because x.Project.Name would otherwise clash
                // with the phase's own Name. Ordering by ProjectName keeps each project's phases
                // together.
                var table = entities.Select(x => new
                {
                    ProjectName = x.Project.Name,
                    x.Project.Number,
                    x.Sort,
                    x.Position,
                    x.Name,
                    Note = x.Note,
                    x.CreatedBy,
                    CreatedDate = x.CreatedDate.ToString(),
                    x.IsActive
                }).OrderBy(x => x.ProjectName).ToDataTable();

                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
                tables.Add(table);
            }
            catch(Exception ex)
            {
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
