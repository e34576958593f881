/*
 * Builds one export table of an organisation's payment types. It exposes each record's Description
 * under the column name Name, alongside the active and default flags. GenerateData reads from the
 * injected unit of work, shapes the rows as an anonymous type for ToDataTable, sets the table name
 * and traces the row count. If conversion throws, the exception is logged and AppendErrors
 * receives the table name instead of a table being added.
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
    public class PaymentTypesExportDataBuilderService : IExportDataBuilderService 
    {
        private readonly IDatabaseUnitOfWork _db;
        public PaymentTypesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            var paymentTypes = _db.PaymentTypes.All(organisationId);

            try
            {
                // Mapping Description to Name is the only renaming here; the anonymous type's
                // member names are what ToDataTable receives.
                DataTable table = paymentTypes.Select(x => new
                {
                    Name = x.Description,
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
