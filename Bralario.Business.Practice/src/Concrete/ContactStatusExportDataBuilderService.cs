/*
 * Reads the contact statuses that the repository returns for one organisation and turns them into
 * a single export DataTable. Each row holds the status name, the four allow-new flags renamed to
 * CanAssign columns, and the active, default and contact-active flags. GenerateData is the only
 * entry point and keeps no state between calls apart from the injected unit of work. If building
 * the table throws, the error is logged and AppendErrors is given the table name, so a list is
 * still returned.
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
    public class ContactStatusExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;
        public ContactStatusExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // This query runs before the try, so an exception from the repository reaches the
            // caller and is not logged here.
            var contactStatuses = _db.ContactStatus.GetAll(organisationId);

            try
            {
                DataTable table = contactStatuses.Select(x => new
                {
                    Name = x.Name,
                    CanAssignProject = x.AllowNewProjects,
                    CanAssignTimesheet = x.AllowNewTimesheets,
                    CanAssignInvoice = x.AllowNewInvoices,
                    CanAssignBill = x.AllowNewBills,
                    IsActive = x.IsActive,
                    IsDefault = x.IsDefault,
                    IsContactActive = x.ContactIsActive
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

            // On success the list holds exactly one table; after a failure it holds only what
            // AppendErrors added.
            return tables;
        }
    }
}
