/*
 * Exports the organisation's staff, or one staff member, as a single table sorted by name. Both
 * public methods share Generate, and differ only in the optional staffId filter. Any exception is
 * logged and replaced by AppendErrors' entry for tableName, so callers always receive a list.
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
    /// Exports the organisation's staff, one row per staff member, active or not.
    /// </summary>
    public class OrganisationStaffExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationStaffExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            return Generate(organisationId, tableName, null);
        }

        /// <summary>
        /// The same table for one staff member only (the staff member's own Excel export).
        /// </summary>
        public IList<DataTable> GenerateDataSpecific(long organisationId, string tableName, long staffId)
        {
            return Generate(organisationId, tableName, staffId);
        }

        private IList<DataTable> Generate(long organisationId, string tableName, long? staffId)
        {
            var tables = new List<DataTable>();

            try
            {
                // A null staffId lets every staff member through. A given one leaves at most that
                // member, or an empty table when the Id is not in this organisation. No IsActive
                // filter is applied, so inactive staff appear with IsActive false.
                var table = _db.Staff.GetStaffByOrganisationId(organisationId).Where(x => staffId == null || x.Id == staffId).OrderBy(x => x.Name).Select(x => new
                {
                    x.Name,
                    x.FirstName,
                    x.LastName,
                    x.Email,
                    x.Position,
                    Type = x.TypeDisplay,
                    Phone = x.PhoneDisplay,
                    Mobile = x.MobileDisplay,
                    x.IsActive
                }).ToDataTable();

                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
                tables.Add(table);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging; the returned list holds the error
                // entry instead of data.
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
