/*
 * Exports an organisation's tax rules as one DataTable. Each row holds the code and description,
 * the four rounding settings, the from and to location fields, and the active and default flags.
 * GenerateData queries the TaxRules repository, projects each rule into an anonymous row and
 * converts it with ToDataTable. It then sets the caller's table name and traces the row count. If
 * conversion throws, the error and organisation id are logged and AppendErrors receives the table
 * name instead of a table.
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
    public class TaxRuleExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public TaxRuleExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // Fetched before the try, so a repository failure propagates to the caller unlogged.
            var taxRules = _db.TaxRules.GetAll(organisationId);

            try
            {
                // The country and state columns carry the stored ids (FromCountryId, FromStateId,
                // ToCountryId, ToStateId), not names; town, postcode and local government values
                // are copied unchanged.
                DataTable table = taxRules.Select(x => new
                {
                    Code = x.Code,
                    Description = x.Description,
                    RoundingUnit = x.RoundingUnit,
                    RoundingPrecision = x.RoundingPrecision,
                    RoundingAbove = x.RoundingAbove,
                    RoundingBelow = x.RoundingBelow,
                    FromCountry = x.FromCountryId,
                    FromState = x.FromStateId,
                    FromTown = x.FromTown,
                    FromPostCode = x.FromPostCode,
                    FromLocalGovernment = x.FromLocalGovernment,
                    ToCountry = x.ToCountryId,
                    ToState = x.ToStateId,
                    ToTown = x.ToTown,
                    ToPostCode = x.ToPostCode,
                    ToLocalGovernment = x.ToLocalGovernment,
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

            // On success the list contains only this one table; after a failure it contains only
            // AppendErrors' entries.
            return tables;
        }
    }
}
