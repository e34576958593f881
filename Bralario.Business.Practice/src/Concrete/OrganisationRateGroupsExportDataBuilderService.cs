/*
 * Exports the organisation's rate groups as one table and adds a readable name for each group's
 * adjustment method beside its numeric value. GenerateData projects each group returned by
 * GetAllRateGroups and converts the rows with ToDataTable. MapAdjustmentMethod turns the method
 * number into localised text from Strings. Failures are logged and recorded with AppendErrors
 * under tableName.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class OrganisationRateGroupsExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationRateGroupsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // The raw AdjustmentMethod is exported next to its mapped name, so a value with no
                // mapping still shows its number.
                var table = _db.RateGroups.GetAllRateGroups(organisationId, false).Select(x => new
                {
                    x.Description,
                    x.InitalPercent,
                    x.IsActive,
                    AdjustmentMethodName = MapAdjustmentMethod(x.AdjustmentMethod),
                    x.AdjustmentMethod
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

        /// <summary>
        /// Maps 0, 1 and 2 to the Same, Discount and Surcharge resource strings; any other value
        /// keeps the "&lt;UNKNOWN&gt;" default. For example, 1 gives
        /// Strings.RateGroupAdjustmentMethodDiscount and 5 gives "&lt;UNKNOWN&gt;".
        /// </summary>
        private string MapAdjustmentMethod(int adjustmentMethodId)
        {
            var adjustmentMethod = "<UNKNOWN>";

            switch (adjustmentMethodId)
            {
                case 0:
                    adjustmentMethod = Strings.RateGroupAdjustmentMethodSame;
                    break;
                case 1:
                    adjustmentMethod = Strings.RateGroupAdjustmentMethodDiscount;
                    break;
                case 2:
                    adjustmentMethod = Strings.RateGroupAdjustmentMethodSurcharge;
                    break;
            }
            
            return adjustmentMethod;
        }
    }
}
