/*
 * Exports the organisation's rate variations, replacing each variation's related ids with names
 * looked up from the contact, cost centre, discipline, rate group, stage, project and staff
 * repositories. Each variation is projected into a row with its rate name, values, dates and
 * flags. The rows are converted with ToDataTable and named tableName. Errors while building are
 * logged and recorded with AppendErrors.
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
    public class OrganisationRatesVariationsExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationRatesVariationsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // In every lookup an id of 0 means no link and gives "", except RateGroupId 0,
                // which gives "Standard". When a non-zero id finds nothing, Stage and Project show
                // "<UNKNOWN>" while the others show "". A found record is fetched twice, once for
                // the null test and once for its name, so a row can cost up to fourteen repository
                // calls. For example, StageId 12 with no matching stage gives "<UNKNOWN>", and
                // ContactId 0 gives "".
                var table = _db.RateVariations.All(organisationId).Select(x => new
                {
                    Rate = x.Rate.Name,
                    x.Value,
                    x.Markup,
                    x.Cost,
                    x.OverheadCost,
                    x.Start,
                    x.End,
                    Contact = x.ContactId == 0 ? "" : _db.Contacts.GetById(organisationId, x.ContactId) == null ? "" : _db.Contacts.GetById(organisationId, x.ContactId).Name,
                    CostCenter = x.CostCenterId == 0 ? "" : _db.CostCentres.GetbyId(organisationId, x.CostCenterId) == null ? "" : _db.CostCentres.GetbyId(organisationId, x.CostCenterId).Name,
                    Discpline = x.DisciplineId == 0 ? "" : _db.Disciplines.GetById(organisationId, x.DisciplineId) == null ? "" : _db.Disciplines.GetById(organisationId, x.DisciplineId).Name,
                    RateGroup = x.RateGroupId == 0 ? "Standard" : _db.RateGroups.GetById(organisationId, x.RateGroupId) == null ? "" : _db.RateGroups.GetById(organisationId, x.RateGroupId).Description,
                    Stage  = x.StageId == 0 ? "" : _db.Stages.GetById(organisationId, x.StageId) == null ? "<UNKNOWN>" : _db.Stages.GetById(organisationId, x.StageId).Name,
                    Project = x.ProjectId == 0 ? "" : _db.Projects.GetById(organisationId, x.ProjectId, false, false, false) == null? "<UNKNOWN>" : _db.Projects.GetById(organisationId, x.ProjectId, false, false, false).Name,
                    Staff = x.StaffId == 0 ? "" : _db.Staff.GetStaffById(organisationId, x.StaffId) == null? "" : _db.Staff.GetStaffById(organisationId, x.StaffId).Name,
                    x.IsActive,
                    x.IsStandard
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
