using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// A repository for note links.
    /// </summary>
    /// <seealso cref="Bralario.Data.Abstract.INoteLinksRepository" />
    /// <seealso cref="Bralario.Infrastructure.Concrete.EfRepository{TContext, TEntity}" />
    public class NoteLinksRepository : EfRepository<IPracticeDbContext, NoteLink>, INoteLinksRepository
    {
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="NoteLinksRepository"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="databaseUnitOfWork">The database unit of work.</param>
        public NoteLinksRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context)
        {
            _databaseUnitOfWork = databaseUnitOfWork;
        }


        /// <summary>
        /// Allfors the parents.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="parentTypeId">The parent type identifier.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>IList&lt;NoteLink&gt;.</returns>
        public IList<NoteLink> AllForParents(long organisationId, NoteTypes parentTypeId, List<long> parentId)
        {
            // Throws when parentTypeId is not handled by the internal query, because the query is
            // null and ToList is called on it.
            return AllForParentsInternal(organisationId, parentTypeId, parentId).ToList();
        }

        /// <summary>
        /// Allfors the parents internal.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="parentTypeId">The parent type identifier.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>IQueryable&lt;NoteLink&gt;.</returns>
        private IQueryable<NoteLink> AllForParentsInternal(long organisationId, NoteTypes parentTypeId, List<long> parentId)
        {
            IQueryable<NoteLink> retVal = null;

            // The copy is a plain list that Entity Framework can translate into an IN clause; for
            // example ids 4 and 9 become "StageId IN (4, 9)".
            var listOfIds = parentId.ToList();

            switch (parentTypeId)
            {
                case NoteTypes.stage:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.StageId.Value));
                    break;

                case NoteTypes.task:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.TaskId.Value));
                    break;

                case NoteTypes.project:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.ProjectId.Value));
                    break;

                case NoteTypes.staff:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.StaffId.Value));
                    break;

                case NoteTypes.contact:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.ContactId.Value));
                    break;

                case NoteTypes.portal:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.PortalId.Value));
                    break;

                case NoteTypes.invoice:
                    retVal = Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId && listOfIds.Contains(c.InvoiceId.Value));
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Gets the notes for parents.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="parentTypeId">The parent type identifier.</param>
        /// <param name="parentIds">The parent ids.</param>
        /// <returns>Dictionary&lt;System.Int64, IEnumerable&lt;Note&gt;&gt;.</returns>
        public Dictionary<long, IEnumerable<Note>> GetNotesForParents(long organisationId, NoteTypes parentTypeId, List<long> parentIds)
        {
            Dictionary<long, IEnumerable<Note>> retVal = null;
            // AllForParentsInternal returns null for any type it does not handle, so such types
            // start from all links of the organisation and rely on the Contains filter below to
            // narrow them.
            var sourceList = AllForParentsInternal(organisationId, parentTypeId, parentIds)
                ?? Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId);

            switch (parentTypeId)
            {
                case NoteTypes.project:
                    // Grouping keys on the nullable id; the Contains filter already excludes rows
                    // where it is null, so GetValueOrDefault never yields 0 for a real row. The
                    // same holds for each case below.
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.ProjectId.Value)).GroupBy(nl => nl.ProjectId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.stage:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.StageId.Value)).GroupBy(nl => nl.StageId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.task:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.TaskId.Value)).GroupBy(nl => nl.TaskId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.staff:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.StaffId.Value)).GroupBy(nl => nl.StaffId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.contact:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.ContactId.Value)).GroupBy(nl => nl.ContactId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.portal:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.PortalId.Value)).GroupBy(nl => nl.PortalId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;

                case NoteTypes.invoice:
                    retVal = sourceList.Where(nl => parentIds.Contains(nl.InvoiceId.Value)).GroupBy(nl => nl.InvoiceId)
                        .ToDictionary(tbl => tbl.Key.GetValueOrDefault(), nl => nl.Select(tb => tb.Note));
                    break;
            }

            // Every requested id gets an entry, so callers can index the result by any id they
            // passed in; a parent with no notes maps to an empty list. Duplicate ids are skipped
            // by the key check rather than throwing on Add.
            foreach (var id in parentIds)
            {
                // retVal is still null here when parentTypeId matches none of the cases above, so
                // this line throws for such a type.
                if (!retVal.Keys.Contains(id))
                {
                    retVal.Add(id, new List<Note>());
                }
            }

            return retVal;
        }

        /// <summary>
        /// Alls for organisation.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <returns>IList&lt;NoteLink&gt;.</returns>
        public IList<NoteLink> AllForOrganisation(long organisationId)
        {
            return Context.NoteLinks.AsQueryable().Where(c => c.OrganisationId == organisationId).AsNoTracking().ToList();
        }

        /// <summary>
        /// Creates the note link.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="noteId">The note identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="staffId">The staff identifier.</param>
        /// <param name="contactId">The contact identifier.</param>
        public void CreateNoteLink(long organisationId, long noteId, long? projectId, long? staffId, long? contactId)
        {
            var noteLink = new NoteLink()
            {
                OrganisationId = organisationId,
                NoteId = noteId,
                ProjectId = projectId,
                StaffId = staffId,
                ContactId = contactId
            };

            // The link is only added to the context here; nothing is saved, so the statistics
            // resets below run before the link is persisted and the caller's unit of work must
            // commit both together.
            Add(noteLink);
            //REset counts
            if (noteLink.ProjectId.GetValueOrDefault(0) != 0)
            {
                _databaseUnitOfWork.Projects.ResetStatistics(organisationId, noteLink.ProjectId.GetValueOrDefault(0));
            }
            if (noteLink.StaffId.GetValueOrDefault(0) != 0)
            {
                // Staff ids are reset through the contacts repository, and a staff link also
                // resets the organisation-wide statistics in the next block.
                _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, noteLink.StaffId.GetValueOrDefault(0));
            }
            if (noteLink.StaffId.GetValueOrDefault(0) != 0)
            {
                _databaseUnitOfWork.Organisations.ResetStatistics(organisationId);
            }
            if (noteLink.ContactId.GetValueOrDefault(0) != 0)
            {
                _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, noteLink.ContactId.GetValueOrDefault(0));
            }
        }
        /// <summary>
        /// Matches every nullable column exactly, so a null projectId only finds links whose
        /// ProjectId is also null. For example (org 1, note 5, project 7, null, null) does not
        /// match a link that also has a staff id.
        /// </summary>
        public bool NoteLinkExists(long organisationId, long noteId, long? projectId, long? staffId, long? contactId)
        {
            var note = ReadQuery<NoteLink>().Where(a => a.OrganisationId == organisationId && a.NoteId == noteId &&
           a.ProjectId == projectId && a.StaffId == staffId && a.ContactId == contactId).FirstOrDefault();

            return (note != null);
        }

        /// <summary>
        /// Deletes the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="organisationId">The organisation identifier.</param>
        public void Delete(long id, long organisationId)
        {
            // Filtering on the organisation as well as the id keeps a caller from removing another
            // organisation's link by id alone. If no row matches, nothing is removed and no
            // statistics are touched.
            var model = Context.NoteLinks.Where(a => a.Id == id && a.OrganisationId == organisationId).FirstOrDefault();
            if (model != null)
            {
                // Remove only marks the link for deletion; the statistics resets that follow run
                // before the deletion is saved.
                Context.NoteLinks.Remove(model);
                //REset counts
                if (model.ProjectId.GetValueOrDefault(0) != 0)
                {
                    _databaseUnitOfWork.Projects.ResetStatistics(organisationId, model.ProjectId.GetValueOrDefault(0));
                }
                if (model.StaffId.GetValueOrDefault(0) != 0)
                {
                    _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, model.StaffId.GetValueOrDefault(0));
                }
                if (model.StaffId.GetValueOrDefault(0) != 0)
                {
                    _databaseUnitOfWork.Organisations.ResetStatistics(organisationId);
                }
                if (model.ContactId.GetValueOrDefault(0) != 0)
                {
                    _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, model.ContactId.GetValueOrDefault(0));
                }
            }
        }

        /// <summary>
        /// Gets the note links by note identifier.
        /// </summary>
        /// <param name="noteId">The note identifier.</param>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="ExcludeType">Type of the exclude.</param>
        /// <param name="ExcludeId">The exclude identifier.</param>
        /// <returns>List&lt;NoteLink&gt;.</returns>
        public List<NoteLink> GetNoteLinksByNoteId(long noteId, long organisationId, string ExcludeType, long ExcludeId)
        {
            // Only links with a chat contact, chat or staff id are returned, so project-only and
            // contact-only links never appear here even when no exclusion applies.
            var result = Context.NoteLinks.Where(links => links.NoteId == noteId && links.OrganisationId == organisationId && // Ignore stage links - we can never display these in views as their stage id is ignored.
                                    (links.ChatContactId != null || links.ChatId != null || links.StaffId != null)).AsQueryable();

            // Unknown ExcludeType values fall through the switch and exclude nothing. The
            // comparison follows SQL null semantics, so for example "contact" also drops links
            // whose ContactId is null.
            if (ExcludeType != null)
            {
                switch (ExcludeType)
                {
                    case "contact":
                        result = result.Where(c => c.ContactId != ExcludeId);
                        break;

                    case "project":
                        result = result.Where(c => c.ProjectId != ExcludeId);
                        break;

                    case "staff":
                        result = result.Where(c => c.StaffId != ExcludeId);
                        break;
                }
            }

            // Newest links first, assuming Id grows with insertion order.
            return result.OrderByDescending(a => a.Id).ToList();
        }

        /// <summary>
        /// Sets the note links read.
        /// </summary>
        /// <param name="noteLinkId">The note link identifier.</param>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="excludeId">The exclude identifier.</param>
        /// <param name="IsRead">if set to <c>true</c> [is read].</param>
        /// <param name="onUpdate">The on update.</param>
        /// <returns>NoteLink.</returns>
        public NoteLink SetNoteLinksRead(long noteLinkId, long organisationId, long excludeId, bool IsRead, Action<NoteLink> onUpdate)
        {
            NoteLink note;
            // When IsRead is true the link must belong to contact excludeId; when it is false it
            // must belong to any other contact. A non-matching link returns null and onUpdate is
            // not called.
            if (IsRead)
            {
                note = Context.NoteLinks.Where(n => n.OrganisationId == organisationId && n.ContactId == excludeId && n.Id == noteLinkId).FirstOrDefault();
            }
            else
            {
                note = Context.NoteLinks.Where(n => n.OrganisationId == organisationId && n.ContactId != excludeId && n.Id == noteLinkId).FirstOrDefault();
            }

            if (note != null)
            {
                // The callback changes the tracked entity, and the change is saved with the
                // caller's unit of work.
                onUpdate(note);
            }
            return note;
        }

        /// <summary>
        /// Deletes the note comment.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="noteId">The note identifier.</param>
        public void DeleteNoteComment(long id, long organisationId, long noteId)
        {
            // The comment must match the id, organisation and note together; a mismatch on any of
            // them leaves the comment in place without error.
            var model = Context.NoteComments.Where(a => a.Id == id && a.OrganisationId == organisationId && a.NoteId == noteId).FirstOrDefault();
            if (model != null)
            {
                Context.NoteComments.Remove(model);
            }
        }

        /// <summary>
        /// Creates the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="onCreated">The on created.</param>
        /// <returns>NoteLink.</returns>
        public NoteLink Create(long organisationId, Action<NoteLink> onCreated)
        {
            var org = Context.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

            var noteLink = new NoteLink()
            {
                OrganisationId = organisationId
            };

            // The callback runs before the link is attached, so it can set the parent ids first.
            // OrganisationId is set before the call, but the callback can still overwrite it.
            onCreated(noteLink);
            Context.NoteLinks.Add(noteLink);
            return noteLink;
        }
    }
}
