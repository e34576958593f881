/*
 * Exports an organisation's tax lines as a DataTable. Each row holds its tax rule's code, the
 * sequence, the pre-subtotal flag, code, description, method, rate, min, max and value, the from
 * and to values as text, and the active flag. GenerateData reads the lines through the TaxLines
 * repository's All method, converts the projection with ToDataTable and names the table for the
 * caller. A conversion failure is logged and reported through AppendErrors.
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
    public class TaxLineExportDataBuilderService :IExportDataBuilderService
    {
       
          private readonly IDatabaseUnitOfWork _db;

        public TaxLineExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // Runs outside the try, so an exception here reaches the caller without being logged.
            var taxLines = _db.TaxLines.All(organisationId);

            try
            {
                // x.TaxRule.Code needs each line's tax rule to be present; Select is deferred, so
                // a null TaxRule throws inside ToDataTable and lands in the catch.
                DataTable table = taxLines.Select(x => new
                {
                    TaxRule = x.TaxRule.Code,
                    Sequence = x.Sequence,
                    PreSubTotal = x.PreSubTotal,
                    Code = x.Code,
                    Description = x.Description,
                    Method = x.Method,
                    Rate = x.Rate,
                    Min = x.Min,
                    Max = x.Max,
                    Value = x.Value,
                    From = x.From.ToString(),
                    To = x.To.ToString(),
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
