/*
 * Exports an organisation's invoice terms as a DataTable with term, description, active and
 * default columns. GenerateData reads the records through the InvoiceTerms repository's All method
 * and projects them. It converts the projection with ToDataTable and renames the table to the
 * caller's tableName before adding it to the result list. If conversion fails, the failure is
 * logged and passed to AppendErrors, and the list is returned without a data table.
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
    public class InvoiceTermsExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;
        public InvoiceTermsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // Unlike the conversion below, this call is outside the try, so any exception it
            // raises is not logged by this method.
            var invoiceTerms = _db.InvoiceTerms.All(organisationId);

            try
            {
                DataTable table = invoiceTerms.Select(x => new
                {
                    Term = x.Term,
                    Description = x.Description,
                    IsActive = x.IsActive,
                    IsDefault = x.IsDefault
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
