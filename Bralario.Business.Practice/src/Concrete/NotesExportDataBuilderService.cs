/*
 * Builds one export table of notes for an organisation, with a row for each note link that points
 * at a project, stage, task, contact, chat contact or portal. Links, tags and comments are loaded
 * first, and a project-name dictionary resolves portal ids. Each link is then projected into a row
 * with its note's audit fields, the linked item names, the note text, joined tags and joined
 * comments. The rows are converted with ToDataTable and named tableName, or AppendErrors records
 * that name if building throws.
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
    public class NotesExportDataBuilderService : IExportDataBuilderService
    {
        public NotesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            // Links with none of the six ids set are dropped. A note with several qualifying links
            // yields one row per link, and each of those rows repeats the note's text, tags and
            // comments.
            var noteLinks = _db.NoteLinks.AllForOrganisation(organisationId)
                                         .Where(x => x.ProjectId.HasValue || x.StageId.HasValue || x.TaskId.HasValue || x.ContactId.HasValue || x.ChatContactId.HasValue|| x.PortalId.HasValue);
            // Only tags whose ParentTypeId is 7 are kept; below, they are matched to a link where
            // ParentId equals its NoteId.
            var tags = _db.Tags.AllForOrganisation(organisationId).Where(x => x.ParentTypeId == 7);
            var noteCommnets = _db.NoteComments.AllForOrganisation(organisationId);

            // The three sets above are obtained before this try, so exceptions from those calls
            // themselves are not handled here.
            try
            {
                // A portal is a project's portal, so a link's PortalId is the project's id.
                var portalNames = _db.Projects.All(organisationId).ToDictionary(x => x.Id, x => x.Name);
                // For each row the full tag and comment sets are scanned for the link's NoteId.
                // Two tags join as "Urgent, Site", each comment becomes "[UserName: … Date: …
                // Text: …]" joined by ", ", and with no matches the field is "". PortalName is ""
                // when the link has no PortalId or no project has that id.
                var table = noteLinks.Select(x => new
                {
                    x.Note.CreatedBy,
                    CreatedDate = x.Note.CreatedDate.ToString(),
                    x.Note.UpdatedBy,
                    UpdatedDate = x.Note.UpdatedDate.ToString(),
                    ProjectName = x.Project == null ? "" : x.Project.Name,
                    ProjectNumber = x.Project == null ? "" : x.Project.Number,
                    StageName = x.Stage == null ? "" : x.Stage.Name,
                    TaskName = x.Task == null ? "" : x.Task.Name,
                    PortalName = x.PortalId.HasValue && portalNames.ContainsKey(x.PortalId.Value) ? portalNames[x.PortalId.Value] : "",
                    ContactName = x.Contact == null ? "" : x.Contact.Name,
                    ChatContactName = x.ChatContact == null? "" : x.ChatContact.Name,
                    VisibilityType = x.Note.Display,
                    Text = x.Note.Text,
                    Tags = string.Join(", ", tags.Where(t => t.ParentId == x.NoteId).Select(t => t.Text)),
                    Comments = string.Join(", ", noteCommnets.Where(c => c.NoteId == x.NoteId).Select(c => $"[UserName: {c.UserFullName} Date: {c.CreatedDate} Text: {c.Text}]"))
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
