/*
 * Exports the organisation's rates as one table listing type, name, sort order, colour and active
 * flag. Each rate's TypeId is translated through WellKnownConstants.RateTypes. The rows are
 * converted with ToDataTable and named tableName, and errors are logged and recorded through
 * AppendErrors.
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
    public class OrganisationRatesExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationRatesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // The ContainsKey check stops an unmapped TypeId from throwing
                // KeyNotFoundException and writes "<UNKNOWN>" instead. The Colour column takes its
                // value from ColorAslong.
                var table = _db.Rates.All(organisationId).Select(x => new
                {
                    Type = WellKnownConstants.RateTypes.ContainsKey(x.TypeId) ? WellKnownConstants.RateTypes[x.TypeId] : "<UNKNOWN>",
                    x.Name,
                    x.Sort,
                    Colour = x.ColorAslong,
                    x.IsActive
                }).ToDataTable();

                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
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
