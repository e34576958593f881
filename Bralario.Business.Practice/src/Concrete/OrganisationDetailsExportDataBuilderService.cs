/*
 * Exports the single organisation record as a one-row DataTable inside a list. A failure anywhere
 * in the lookup or the projection is logged and turned into AppendErrors' entry under tableName
 * instead of being thrown.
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
    /// <summary>
    /// Exports the organisation itself as a single row: name, contact details, address and
    /// regional settings.
    /// </summary>
    public class OrganisationDetailsExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationDetailsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // If GetById finds nothing, the projection below dereferences null. The resulting
                // exception goes to the catch, so the export gets the error entry rather than an
                // empty table.
                var organisation = _db.Organisations.GetById(organisationId);
                // Wrapping the one organisation in an array lets it use the same Select and
                // ToDataTable path as the list exports. Address parts become empty strings when
                // there is no address.
                var table = new[] { organisation }.Select(x => new
                {
                    x.Name,
                    x.ABN,
                    x.Email,
                    x.Website,
                    Address1 = x.Address == null ? "" : x.Address.Address1,
                    Address2 = x.Address == null ? "" : x.Address.Address2,
                    Town = x.Address == null ? "" : x.Address.Town,
                    State = x.Address == null ? "" : x.Address.State,
                    ZipCode = x.Address == null ? "" : x.Address.ZipCode,
                    Country = x.Address == null ? "" : x.Address.Country,
                    x.TimeZoneId,
                    x.CultureId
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
