/*
 * Exports an organisation's salutations as a two-column DataTable of name and active flag.
 * GenerateData reads the salutations from the unit of work, projects them and converts them with
 * ToDataTable. It then sets the requested table name and adds the table to the returned list. If
 * conversion throws, the exception is logged with the organisation id, and AppendErrors receives
 * the table name instead of a table.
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
    public class SalutationsExportDataBuilderService : IExportDataBuilderService 
    {
        private readonly IDatabaseUnitOfWork _db;

        public SalutationsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // Queried before the try, so exceptions from the repository are not caught by this
            // method.
            var salutations = _db.Salutations.GetAll(organisationId);

            try
            {
                DataTable table = salutations.Select(x => new
                {
                    Name = x.Name,
                    IsActive = x.IsActive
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
