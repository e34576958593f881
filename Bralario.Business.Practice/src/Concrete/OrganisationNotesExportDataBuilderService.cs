/*
 * Builds one export table of notes attached to staff members. Staff names are loaded once into a
 * dictionary, then every note link of the organisation that has a StaffId becomes a row carrying
 * that staff member's name. Errors are logged and replaced by AppendErrors' entry.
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
    /// <summary>
    /// Exports the notes kept against staff members, one row per staff link; notes on projects,
    /// stages, tasks, contacts, chats and portals go to the Notes export instead.
    /// </summary>
    public class OrganisationNotesExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationNotesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // Keyed by staff Id for the lookups below. ToDictionary throws on a repeated Id,
                // and the catch turns that into the error entry.
                var staffNames = _db.Staff.GetStaffByOrganisationId(organisationId).ToDictionary(x => x.Id, x => x.Name);
                // Links without a StaffId are dropped; a StaffId with no matching staff member is
                // kept and named <UNKNOWN>. Dates are turned into text with ToString, and rows
                // keep the order the links come back in, with no sort.
                var table = _db.NoteLinks.AllForOrganisation(organisationId)
                    .Where(x => x.StaffId.HasValue)
                    .Select(x => new
                    {
                        x.Note.CreatedBy,
                        CreatedDate = x.Note.CreatedDate.ToString(),
                        x.Note.UpdatedBy,
                        UpdatedDate = x.Note.UpdatedDate.ToString(),
                        StaffName = staffNames.ContainsKey(x.StaffId.Value) ? staffNames[x.StaffId.Value] : "<UNKNOWN>",
                        x.Note.Subject,
                        VisibilityType = x.Note.Display,
                        x.Note.Text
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
