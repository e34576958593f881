/*
 * Exports the roles of one organisation as a DataTable with the name and the active, default,
 * staff, contact and staff-default flags. GenerateData queries the Roles repository and projects
 * each role into an anonymous row. It converts the rows with ToDataTable, names the table from the
 * tableName argument and traces the row count. An exception while building the table is logged,
 * and AppendErrors adds its entry for the table name instead.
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
    public class RolesExportDataBuilderService :IExportDataBuilderService 
    {
        private readonly IDatabaseUnitOfWork _db;

        public RolesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // This call is outside the try, so a repository failure propagates rather than being
            // logged here.
            var roles = _db.Roles.GetAll(organisationId);

            try
            {
                DataTable table = roles.Select(x => new
                {
                    Name = x.Name,
                    IsActive = x.IsActive,
                    IsDefault = x.IsDefault,
                    IsStaff = x.IsStaff,
                    IsContact = x.IsContact,
                    IsStaffDefault = x.IsStaffDefault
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
