/*
 * Exports every staff rate in the organisation as one table. Each row gives the staff contact's
 * name and email, the rate name and whether it is the default. Rows come from
 * GetAllStaffRatesForOrganisation, are converted with ToDataTable and are named tableName. On
 * failure the error is logged and AppendErrors records tableName.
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
    public class OrganisationStaffRatesExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationStaffRatesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // The rate's own Name is renamed to Rate so that it does not clash with the
                // contact's Name property in the anonymous row.
                var table = _db.Staff.GetAllStaffRatesForOrganisation(organisationId).Select(x => new
                {
                    x.Contact.Name,
                    x.Contact.Email,
                    Rate = x.Name,
                    x.IsDefault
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
