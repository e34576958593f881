/*
 * Exports the organisation's staff cost records, one row per record. Each row holds the contact's
 * name, email and staff id, the cost figures, and readable names for the staff type and
 * calculation method. Staff types are resolved through WellKnownConstants.StaffTypes and
 * calculation methods through MapCalculateBy. The rows are then converted with ToDataTable, and
 * failures are logged and marked with AppendErrors under tableName.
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
    public class OrganisationStaffCostsExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationStaffCostsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // The dictionary is read once before the projection and reused for every row; an
                // unmapped StaffTypeId becomes "<UNKNOWN>" rather than throwing.
                var staffTypes = WellKnownConstants.StaffTypes;

                // CalculateBy is exported both as its raw number and as the name produced by
                // MapCalculateBy.
                var table = _db.StaffCosts.GetAll(organisationId).Select(x => new
                {
                    x.Contact.FirstName,
                    x.Contact.LastName,
                    x.Contact.Email,
                    x.Contact.StaffId,
                    StaffType = staffTypes.ContainsKey(x.StaffTypeId) ? staffTypes[x.StaffTypeId] : "<UNKNOWN>",
                    x.Start,
                    x.End,
                    x.CostPerHour,
                    x.AnnualPackage,
                    x.AnnualBase,
                    x.AnnualExtras,
                    x.SuperRate,
                    x.SuperTotal,
                    x.AnnualHours,
                    x.Availability,
                    x.Utilisation,
                    x.Cost,
                    x.SetCost,
                    x.OverheadAdjustment,
                    x.OverheadRate,
                    x.InsuranceRate,
                    x.InsuranceTotal,
                    x.CalculateBy,
                    CalculateByName = MapCalculateBy(x.CalculateBy)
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
        /// Only ids 1 to 4 index WellKnownConstants.StaffCalculateBy, using the long keys 1L to 4L.
        /// Any other id, including 0, returns "&lt;UNKNOWN&gt;" without touching the dictionary.
        /// For example, 3 gives StaffCalculateBy[3L].
        /// </summary>
        private string MapCalculateBy(int calculateById)
        {
            var calculateBy = "<UNKNOWN>";

            switch(calculateById)
            {
                case 1:
                    calculateBy = WellKnownConstants.StaffCalculateBy[1L];
                    break;
                case 2:
                    calculateBy = WellKnownConstants.StaffCalculateBy[2L];
                    break;
                case 3:
                    calculateBy = WellKnownConstants.StaffCalculateBy[3L];
                    break;
                case 4:
                    calculateBy = WellKnownConstants.StaffCalculateBy[4L];
                    break;
            }

            return calculateBy;
        }
    }
}
