/*
 * Manages an organisation's notes: creating, updating and deleting them, their links to other
 * records, comments, likes, follow flags and file attachments. Each public method works through
 * the shared database unit of work and saves before it reads back or notifies. Tags are kept apart
 * from the note and are read or replaced through the tag service, keyed by note id. Some changes
 * are reported by queueing a NoteQueueMessage, which ProcessNoteNotificationQueue later drains;
 * others go straight to the notification processor as a typed NotificationMessage. Apart from
 * Delete, each method that notifies does so only when the note has at least one NoteNotifications
 * entry.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.Concrete.Jobs;
using Bralario.L10n;
using System.Globalization;
using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Stateless apart from its injected services, so every call starts from whatever the unit of
    /// work currently tracks. Methods that reload through GetById inherit its not-found
    /// ValidationException.
    /// </summary>
    public class NoteService : INoteService
    {
        /// <summary>
        /// Gives access to every repository used here, plus CurrentUser and SaveChanges. Entities
        /// added to navigation collections are persisted only by a later SaveChanges call.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Holds NoteQueueMessage items that ProcessNoteNotificationQueue consumes later.
        /// </summary>
        private readonly INoteQueueRepository _noteQueueRepository;
        /// <summary>
        /// Blob storage for note and comment attachments, reached per organisation through
        /// NoteAttachment.
        /// </summary>
        private readonly IPracticeBlobContext _blobs;
        private readonly ITagService _tagService;
        private readonly IImageProcessorService _imageProcessorService;
        /// <summary>
        /// Receives the typed NOTE_UPDATED, NOTE_DELETED and NOTE_REPLIED messages, which bypass
        /// the note queue.
        /// </summary>
        private readonly INotificationProcessorService _notificationProcessorService;

        /// <summary>
        /// All dependencies are stored as given, with no null checks, so a missing service fails
        /// only when a method first uses it.
        /// </summary>
        public NoteService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, INoteQueueRepository noteQueueRepository,
            IPracticeBlobContext blobs, ITagService tagService, IImageProcessorService imageProcessorService,
            INotificationProcessorService notificationProcessorService)
        {
            this._unitOfWork = unitOfWork;
            this._tableUnitOfWork = tableUnitOfWork;
            this._noteQueueRepository = noteQueueRepository;
            this._tagService = tagService;
            this._blobs = blobs;
            this._imageProcessorService = imageProcessorService;
            this._notificationProcessorService = notificationProcessorService;
        }

        /// <summary>
        /// Returns one page of notes with their tags attached. The tag service is called once for
        /// the whole page rather than once per note.
        /// </summary>
        public IPagingList<Note> GetPaged(long organisationId, NoteCriteria criteria)
        {
            var items = _unitOfWork.Notes.GetPaged(organisationId, criteria);
            // Ids of the notes on this page only. For a page holding notes 7 and 9, tags are
            // requested for exactly [7, 9].
            var parentIds = items.Items.Select(d => d.Id).ToList();
            var tags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.NoteTypes.Notes, parentIds);
            foreach (var item in items.Items)
            {
                // Notes with no entry in the tag dictionary keep whatever Tags value the
                // repository loaded.
                if (tags.ContainsKey(item.Id))
                {
                    item.Tags = tags[item.Id];
                }
            }


            return items;
        }

        /// <summary>
        /// Pass-through to the repository. It returns a map keyed by id for the given project; the
        /// repository decides what the keys are.
        /// </summary>
        public Dictionary<long, int> GetTasksNoteCountByProjectId(long organisationId, long projectId)
        {
            return _unitOfWork.Notes.GetTasksNoteCountByProjectId(organisationId, projectId);
        }

        /// <summary>
        /// Loads one note, fills display names on its staff links and attaches its tags. A missing
        /// note throws a ValidationException instead of returning null. Many methods here reload
        /// through this method after saving, so they throw the same way.
        /// </summary>
        public Note GetById(long organisationId, long id)
        {
            var entity = _unitOfWork.Notes.GetById(organisationId, id);
            if (entity == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            if (entity.NoteLinks != null)
            {
                // Only links with a non-zero StaffId are touched. A null StaffId counts as 0
                // through GetValueOrDefault, so those links are skipped. Each remaining link costs
                // one Staff lookup.
                entity.NoteLinks.Where(l => l.StaffId.GetValueOrDefault() != 0).ToList().ForEach(l =>
                {
                    // "?" stays as the name when the staff record is not found in this
                    // organisation, so callers never see a null StaffName on a staff link.
                    l.StaffName = "?";
                    var contact = _unitOfWork.Staff.GetById(organisationId, l.StaffId.GetValueOrDefault());
                    if (contact != null)
                    {
                        l.StaffName = contact.Name;
                    }
                });
            }

            // The tag service takes a list of parent ids, so the single id is wrapped in a
            // one-element list.
            var parentIds = new List<long>();
            parentIds.Add(entity.Id);
            var tags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.NoteTypes.Notes, parentIds);
            if (tags.ContainsKey(entity.Id))
            {
                entity.Tags = tags[entity.Id];
            }

            return entity;
        }

        public NoteComment GetCommentById(long organisationId, long id)
        {
            return _unitOfWork.NoteComments.GetById(organisationId, id);
        }

        /// <summary>
        /// Attaches an existing note to a chat for the given contact and queues an "added" notice.
        /// A missing contactId is rejected before anything is loaded. A missing note or contact
        /// raises RecordNotFound.
        /// </summary>
        public NoteLink AddChatLink(long organisationId, long chatId, long noteId, long? contactId, string contactName, long userId)
        {
            if (!contactId.HasValue)
            {
                throw new ValidationException(Strings.ContactIsRequired);
            }
            // The note is loaded before the contact so that one check can reject a missing note
            // together with a missing contact.
            var note = _unitOfWork.Notes.GetById(organisationId, noteId);
            Contact contact = null;
            if (contactId.HasValue)
            {
                contact = _unitOfWork.Contacts.GetById(organisationId, contactId.Value);
                if (contact == null || note == null)
                {
                    throw new ValidationException(Strings.RecordNotFound);
                }
            }
            else
            {
                contact = _unitOfWork.Staff.Current(organisationId);
                if (contact == null || note == null)
                {
                    throw new ValidationException(Strings.RecordNotFound);
                }
            }

            // The new link is always primary, unread and not followed. ChatContactId records the
            // contact, so DeleteLink can later find the link by that contact id.
            var link = new NoteLink
            {
                Note = note,
                OrganisationId = organisationId,
                NoteId = note.Id,
                IsPrimary = true,
                Follow = false,
                IsRead = false,
                ChatId = chatId,
                ChatContactId = contactId
            };

            // Adding the link through the note's own collection lets the following SaveChanges
            // persist it with the note already tracked by the unit of work.
            note.NoteLinks.Add(link);
            _unitOfWork.SaveChanges();

            // When the caller gives no display name, the loaded contact's Name is used in the
            // notification text.
            if (string.IsNullOrEmpty(contactName))
            {
                contactName = contact.Name;
            }

            // The queued message records userId as the one who made the change.
            // ProcessNoteNotificationQueue uses this to leave that person out of the recipients.
            if (link.Note.NoteNotifications != null && link.Note.NoteNotifications.Count > 0)
            {
                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = link.Note.Id,
                    OrganisationId = link.OrganisationId,
                    Text = string.Format(Strings.XYZWasAdded, contactName),
                    ChangedByStaffId = userId
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return link;
        }

        /// <summary>
        /// Creates a note with its links, derived parent links, manager notifications, optional
        /// non-follower record and tags, then queues a creation notice. A note with no links is
        /// rejected before anything is created.
        /// </summary>
        public Note Create(long organisationId, Note note)
        {
            if (note.NoteLinks.Count == 0)
            {
                throw new ValidationException("NOTES REQUIRE AT LEAST ONE LINK");
            }

            // The repository creates the entity and passes it to this callback to populate.
            // Everything added to newNote here is saved by the SaveChanges that follows.
            var createdNote = _unitOfWork.Notes.Create(organisationId, (newNote) =>
            {
                newNote.Subject = note.Subject;
                newNote.Text = note.Text;
                newNote.IsActive = note.IsActive;
                newNote.IsNotifyingCurrentUserOfChanges = note.IsNotifyingCurrentUserOfChanges;
                // A ContactId of 0 means "not supplied", so the value the repository already
                // assigned to the new note is kept.
                newNote.ContactId = (note.ContactId == 0) ? newNote.ContactId : note.ContactId;
                newNote.IsPublic = note.IsPublic;

                // Each incoming link gets exactly one target, picked in this order: StaffId -1,
                // ContactId, ProjectId, StageId, TaskId, StaffId, InvoiceId, PortalId, ChatId,
                // ShareSetId. For example, an item carrying both ContactId 5 and ProjectId 9
                // becomes a contact link to 5 only. An item with none of these set is still added,
                // with no target.
                foreach (var item in note.NoteLinks)
                {
                    var link = new NoteLink
                    {
                        IsPrimary = item.IsPrimary,
                        Follow = item.Follow,
                        Note = newNote,
                        OrganisationId = organisationId
                    };

                    // StaffId -1 is a marker meaning "the note's own contact". The link's StaffId
                    // becomes the ContactId resolved just above.
                    if (item.StaffId == -1)
                    {
                        link.StaffId = newNote.ContactId;
                    }
                    else
                    if (item.ContactId.GetValueOrDefault(0) != 0)
                    {
                        link.ContactId = item.ContactId;

                        // Linking a note to a contact resets that contact's statistics. Delete
                        // does the same for the note's ContactId.
                        _unitOfWork.Contacts.ResetStatistics(organisationId, item.ContactId.Value);
                    }
                    else
                    if (item.ProjectId.GetValueOrDefault(0) != 0)
                    {
                        link.ProjectId = item.ProjectId;
                    }
                    else
                    if (item.StageId.GetValueOrDefault(0) != 0)
                    {
                        link.StageId = item.StageId;
                    }
                    else
                    if (item.TaskId.GetValueOrDefault() != 0)
                    {
                        link.TaskId = item.TaskId;
                        var task = _unitOfWork.Tasks.GetById(organisationId, link.TaskId.Value);

                        // Notes cannot be attached to milestone tasks. The exception is thrown
                        // inside the create callback, so the SaveChanges after it is never
                        // reached.
                        if (task.Type == (long)WellKnownConstants.TaskType.Milestone)
                        {
                            throw new ValidationException(string.Format(Strings.XYZCannotBeCreatedForABC, Strings.Notes, Strings.Milestone));
                        }
                        else if (task.Stage.Project.IsFlat)
                        {
                            AddProjectManagerNotification(newNote, task.ProjectId);
                        }
                        else
                        {
                            AddStageManagerNotification(newNote, task.StageId, task);
                        }
                    }
                    else
                    if (item.StaffId.GetValueOrDefault(0) != 0)
                    {
                        link.StaffId = item.StaffId;
                    }
                    else
                    if (item.InvoiceId.GetValueOrDefault(0) != 0)
                    {
                        link.InvoiceId = item.InvoiceId;
                        // If the invoice cannot be found, the link is still created but no project
                        // manager notification is added.
                        var invoice = _unitOfWork.Invoices.GetById(newNote.OrganisationId, item.InvoiceId.Value);
                        if (invoice != null)
                        {
                            AddProjectManagerNotification(newNote, invoice.ProjectId);
                        }
                    }
                    else
                    if (item.PortalId.GetValueOrDefault(0) != 0)
                    {
                        link.PortalId = item.PortalId;
                        // The PortalId value itself is passed as the project id when looking up
                        // the manager to notify.
                        AddProjectManagerNotification(newNote, item.PortalId.Value);
                    }
                    else
                    if (item.ChatId.GetValueOrDefault(0) != 0)
                    {
                        // A chat item produces two links: this one carrying the chat id, and a
                        // second one whose ChatContactId is the current staff member. That second
                        // link records the creator as a chat participant.
                        link.ChatId = item.ChatId;

                        var chatLink = new NoteLink
                        {
                            IsPrimary = item.IsPrimary,
                            Follow = item.Follow,
                            Note = newNote,
                            OrganisationId = organisationId,
                            ChatId = item.ChatId,
                            ChatContactId = _unitOfWork.Staff.Current(organisationId).Id
                        };

                        newNote.NoteLinks.Add(chatLink);
                    }
                    else
                    if (item.ShareSetId.GetValueOrDefault(0) != 0)
                    {
                        link.ShareSetId = item.ShareSetId;
                    }

                    newNote.NoteLinks.Add(link);
                }

                // If no link is marked primary, the first link in the collection becomes primary.
                // The collection cannot be empty here, because the earlier count check guarantees
                // at least one item and every item adds a link.
                var primaryLink = newNote.NoteLinks.Where(n => n.IsPrimary).FirstOrDefault();
                if (primaryLink == null)
                {
                    newNote.NoteLinks.FirstOrDefault().IsPrimary = true;
                }

                // Runs after the primary link is chosen, so derived parent links never become
                // primary through the rule above.
                AddSuplimentaryLinks(organisationId, newNote);
            });
            // Persists the note, its links, any manager notifications and derived links together.
            _unitOfWork.SaveChanges();

            // create the is following bit for the staff member that's not notifying if they're
            // deciding not to follow new notes being created
            if (createdNote.IsNotifyingCurrentUserOfChanges == false)
            {
                // Records that the creating user does not follow this note. It needs the note's
                // generated Id, so it can only be created after the first SaveChanges.
                _unitOfWork.EntityNonFollowers.Create(new EntityNonFollower
                {
                    OrganisationId = organisationId,
                    ContactId = createdNote.ContactId,
                    Username = _unitOfWork.CurrentUser.UserName,
                    ParentEntityId = createdNote.Id,
                    ParentEntityType = (long)FenralixEnumeration.FenralixEnumeration.NoteType
                });
                _unitOfWork.SaveChanges();
            }

            // Replaces the new note's tags with the submitted list. Tags are stored through the
            // tag service, not on the note entity.
            _tagService.UpdatetagsforParent(createdNote.OrganisationId, (int)WellKnownConstants.NoteTypes.Notes, createdNote.Id, note.Tags, true);

            // NoteNotifications are usually filled during creation, by
            // AddProjectManagerNotification or AddStageManagerNotification, so a note with no
            // task, invoice or portal link may send nothing here.
            if (createdNote.NoteNotifications != null && createdNote.NoteNotifications.Count > 0)
            {
                var userFullName = "";
                var message = "";

                var user = _unitOfWork.Staff.Current(createdNote.OrganisationId);
                // The message text is chosen from the submitted links, not the saved ones. A task
                // link wins over a stage link, and the first such link is used. For example, links
                // to task 12 and stage 4 produce the task-based text naming the project, stage and
                // task.
                if (note.NoteLinks.Where(a => a.TaskId.HasValue).Any())
                {
                    var task = _unitOfWork.Tasks.GetById(createdNote.OrganisationId, note.NoteLinks.Where(a => a.TaskId.HasValue).FirstOrDefault().TaskId.Value);
                    userFullName = user.Name;
                    // Unlike the fallback branch, the task and stage messages are built from a
                    // fixed English template rather than from the localised Strings resources.
                    message = $"{userFullName} has added a note against {task.Stage.Project.Name} - {task.Stage.Name} - { task.Name}. The note was '{note.Text}'.";
                }
                else
                if (note.NoteLinks.Where(a => a.StageId.HasValue).Any())
                {
                    var stage = _unitOfWork.Stages.GetById(createdNote.OrganisationId, note.NoteLinks.Where(a => a.StageId.HasValue).FirstOrDefault().StageId.Value);
                    userFullName = user.Name;
                    message = $"{userFullName} has added a note against {stage.Project.Name} - { stage.Name}. The note was '{note.Text}'.";
                }
                else
                {
                    userFullName = user.Name;
                    message = string.Format(Strings.UserXYZCreatedNoteABC, userFullName, createdNote.Display);
                }

                // The current staff member's id goes into ChangedByStaffId so that
                // ProcessNoteNotificationQueue leaves the author out of the recipients.
                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = createdNote.Id,
                    OrganisationId = createdNote.OrganisationId,
                    Text = message,
                    ChangedByStaffId = user.Id
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return createdNote;
        }

        /// <summary>
        /// Adds links to the parents of each linked record. A stage adds its project; an invoice
        /// adds its contact and its project; a task adds its stage and its project; a person
        /// contact adds its parent contact. Only one level is added, and the derived links are not
        /// expanded again.
        /// </summary>
        private void AddSuplimentaryLinks(long organisationId, Note createdNote)
        {
            // New links are gathered in a separate list and added after the loop, because adding
            // to NoteLinks while enumerating it would make the foreach throw.
            var list = new List<NoteLink>();
            try
            {
                foreach (var item in createdNote.NoteLinks)
                {
                    if (item.StageId.GetValueOrDefault() != 0)
                    {
                        // A stage that cannot be found throws here. The catch below then logs it,
                        // and none of the gathered links are added.
                        var projectId = _unitOfWork.Stages.GetById(organisationId, item.StageId.Value).ProjectId;
                        list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, ProjectId = projectId });
                    }

                    if (item.InvoiceId.GetValueOrDefault() != 0)
                    {
                        var invoice = _unitOfWork.Invoices.GetById(organisationId, item.InvoiceId.Value);
                        var contactId = invoice.ContactId;
                        list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, ContactId = contactId });

                        var projectId = invoice.ProjectId;
                        list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, ProjectId = projectId });
                    }

                    if (item.TaskId.GetValueOrDefault() != 0)
                    {
                        var task = _unitOfWork.Tasks.GetById(organisationId, item.TaskId.Value);

                        var stageId = task.StageId;
                        list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, StageId = stageId });

                        var projectId = task.ProjectId;
                        list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, ProjectId = projectId });
                    }

                    if (item.ContactId.GetValueOrDefault() != 0)
                    {
                        // This contact lookup takes only the contact id, unlike the
                        // organisation-scoped lookups used elsewhere in this method.
                        var contact = _unitOfWork.Contacts.GetById(item.ContactId.Value);

                        // Only contacts of the Person type add a link to their parent contact. For
                        // other contact types nothing is derived.
                        if (contact.ContactTypeId == (long)WellKnownConstants.ContactType.Person)
                        {
                            list.Add(new NoteLink { OrganisationId = organisationId, Note = createdNote, ContactId = contact.ParentContactId });
                        }
                    }
                }

                // Reached only if the whole loop succeeded, so a failure on any link leaves the
                // note with no supplementary links at all.
                list.ForEach(link => createdNote.NoteLinks.Add(link));
            }
            catch (Exception exception)
            {
                // The exception is logged and swallowed, so Create goes on and saves the note
                // without the derived links.
                TraceLogger.LogException(exception);
            }
        }

        /// <summary>
        /// Creates a bare note: there is no link check, no derived links, no manager notifications,
        /// no non-follower record and no queued notice. Only the tags are written after saving.
        /// </summary>
        public Note CreateWithoutLink(long organisationId, Note note)
        {
            var createdNote = _unitOfWork.Notes.Create(organisationId, (newNote) =>
            {
                newNote.Subject = note.Subject;
                newNote.Text = note.Text;
                newNote.IsActive = note.IsActive;
                newNote.IsNotifyingCurrentUserOfChanges = note.IsNotifyingCurrentUserOfChanges;
                newNote.ContactId = (note.ContactId == 0) ? newNote.ContactId : note.ContactId;
                // Clearing the Contact navigation leaves ContactId as the only reference to the
                // note's contact.
                newNote.Contact = null;
                newNote.IsPublic = note.IsPublic;
                newNote.IsNotifyingCurrentUserOfChanges = note.IsNotifyingCurrentUserOfChanges;
            });
            _unitOfWork.SaveChanges();

            _tagService.UpdatetagsforParent(createdNote.OrganisationId, (int)WellKnownConstants.NoteTypes.Notes, createdNote.Id, note.Tags, true);

            return createdNote;
        }

        /// <summary>
        /// Copies only subject, text, active state and the notify flag onto the stored note. Links,
        /// contact and IsPublic are left as they were. The current user's follow state is then
        /// synced, tags are replaced, and NOTE_UPDATED is sent only if the display text changed.
        /// </summary>
        public Note Update(long organisationId, Note note)
        {
            var originalIsNotifyingCurrentUserOfChanges = note.IsNotifyingCurrentUserOfChanges;
            var originalFullDisplay = "";

            var updatedNote = _unitOfWork.Notes.Update(organisationId, note.Id, (update) =>
            {
                // FullDisplay is read inside the callback before any field is overwritten, so it
                // holds the value from before the update for the comparison further down.
                originalFullDisplay = update.FullDisplay;

                update.Subject = note.Subject;
                update.Text = note.Text;
                update.IsActive = note.IsActive;
                update.IsNotifyingCurrentUserOfChanges = originalIsNotifyingCurrentUserOfChanges;
            });

            var user = _unitOfWork.Contacts.GetContactByUserName(updatedNote.OrganisationId, _unitOfWork.CurrentUser.UserName);
            // The notify flag drives the current user's non-follower record. True removes an
            // existing record; false adds one.
            if (updatedNote.IsNotifyingCurrentUserOfChanges)
            {
                // user is now following, remove isFollowing entry
                if (_unitOfWork.EntityNonFollowers.GetByUsername(_unitOfWork.CurrentUser.UserName, (long)WellKnownConstants.NoteTypes.Notes, new List<long> { updatedNote.Id }) != null)
                {
                    _unitOfWork.EntityNonFollowers.Delete(_unitOfWork.CurrentUser.UserName, (long)WellKnownConstants.NoteTypes.Notes, updatedNote.Id);
                }
            }
            else
            {
                // user not following, add isFollowing entry
                _unitOfWork.EntityNonFollowers.Create(new EntityNonFollower
                {
                    OrganisationId = organisationId,
                    ContactId = user.Id,
                    Username = _unitOfWork.CurrentUser.UserName,
                    ParentEntityType = (long)WellKnownConstants.NoteTypes.Notes,
                    ParentEntityId = updatedNote.Id
                });
            }

            // Saves the follow-state change. The note fields were changed through the repository's
            // update callback.
            _unitOfWork.SaveChanges();

            _tagService.UpdatetagsforParent(updatedNote.OrganisationId, (int)WellKnownConstants.NoteTypes.Notes, updatedNote.Id, note.Tags, true);

            // An update that leaves FullDisplay unchanged sends no NOTE_UPDATED message, even when
            // other saved fields changed.
            if ((originalFullDisplay != updatedNote.FullDisplay)
                && updatedNote.NoteNotifications != null && updatedNote.NoteNotifications.Count > 0)
            {
                _notificationProcessorService.New(new Bralario.Models.Notifications.NotificationMessage()
                {
                    MessageType = "NOTE_UPDATED",
                    Attributes = new Dictionary<string, string>()
                    {
                        { "Note.Id", note.Id.ToString(CultureInfo.InvariantCulture) },
                        { "Organisation.Id", note.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
                        { "UpdatedBy.ContactId", user.Id.ToString(CultureInfo.InvariantCulture) }
                    }
                });
            }

            return updatedNote;
        }

        /// <summary>
        /// Deletes a note and sends NOTE_DELETED with a trimmed copy of it. This message is sent
        /// without checking whether the note has any NoteNotifications.
        /// </summary>
        public Note Delete(long organisationId, long id)
        {
            var note = _unitOfWork.Notes.GetById(organisationId, id);
            // The snapshot is taken before the delete so the message can still describe the note's
            // primary link and active followers afterwards.
            var noteJson = SerialiseForNotificationMessage(note);

            if (note != null)
            {
                if (note.ContactId > 0)
                {
                    // A ContactId of 0 or less means no contact, so no statistics are reset.
                    _unitOfWork.Contacts.ResetStatistics(organisationId, note.ContactId);
                }

                _unitOfWork.Notes.Delete(organisationId, id);
                _unitOfWork.SaveChanges();
            }

            var user = _unitOfWork.Contacts.GetContactByUserName(organisationId, _unitOfWork.CurrentUser.UserName);
            _notificationProcessorService.New(new Bralario.Models.Notifications.NotificationMessage()
            {
                MessageType = "NOTE_DELETED",
                Attributes = new Dictionary<string, string>()
                {
                    { "Note", noteJson.ToJson() },
                    { "Organisation.Id", note.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                    { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
                    { "DeletedBy.ContactId", user.Id.ToString(CultureInfo.InvariantCulture) }
                }
            });

            return note;
        }

        private IList<Reminder> GetReminders(long organisationId, long noteId, string currentUserName)
        {
            return new List<Reminder>();
        }

        /// <summary>
        /// Counts notes matching the criteria. No organisation id is passed here, so any scoping
        /// must come from the criteria itself.
        /// </summary>
        public long GetNotesCount(NoteCriteria criteria)
        {
            return _unitOfWork.Notes.GetNotesCount(criteria);
        }

        /// <summary>
        /// Adds a comment by the given contact, or by the current staff member when contactId is
        /// null. It marks the note as updated and may mirror the comment onto an invoice feed. An
        /// empty comment or a missing note or contact raises a ValidationException.
        /// </summary>
        public NoteComment AddComment(long organisationId, long noteId, string comment, long? contactId, bool isActive)
        {
            if (string.IsNullOrEmpty(comment))
            {
                throw new ValidationException(Strings.CommentIsRequired);
            }

            var note = _unitOfWork.Notes.GetById(organisationId, noteId);
            Contact contact = null;
            if (contactId.HasValue)
            {
                contact = _unitOfWork.Contacts.GetById(organisationId, contactId.Value);
                if (contact == null || note == null)
                {
                    throw new ValidationException(Strings.RecordNotFound);
                }
            }
            else
            {
                contact = _unitOfWork.Staff.Current(organisationId);
                if (contact == null || note == null)
                {
                    throw new ValidationException(Strings.RecordNotFound);
                }
            }

            // The comment copies the author's id, email and name at the time of writing, so later
            // changes to the contact do not alter it.
            var commentEntity = new NoteComment
            {
                Note = note,
                OrganisationId = organisationId,
                NoteId = note.Id,
                ContactId = contact.Id,
                Text = comment,
                UserEmail = contact.Email,
                UserFullName = contact.Name,
                IsActive = true
            };
            note.NoteComments.Add(commentEntity);

            // Touching UpdatedDate and UpdatedBy makes a new comment count as a change to the note
            // itself.
            note.UpdatedDate = DateTime.UtcNow;
            note.UpdatedBy = contact.UserName;

            // Public notes linked to an invoice mirror each comment as a reply on that invoice's
            // feed item. The first link with an InvoiceId is used, and no feed item means no
            // reply.
            if (note.IsPublic && note.NoteLinks != null)
            {
                var invoiceId = note.NoteLinks.Where(eachLink => eachLink.InvoiceId != null)
                    .Select(eachLink => eachLink.InvoiceId).FirstOrDefault();
                if (invoiceId.HasValue)
                {
                    var invoice = _unitOfWork.Invoices.GetById(organisationId, invoiceId.Value);
                    var feedItem = _unitOfWork.FeedItems.GetForInvoice(organisationId, invoice.ProjectId, invoice.Id);
                    if (feedItem != null)
                    {
                        var feedItemReply = new Bralario.Models.FeedItemReply
                        {
                            OrganisationId = organisationId,
                            ProjectId = invoice.ProjectId,
                            IsActive = true,
                            ReplyMessage = comment,
                            ContactId = contact.Id,
                            FeedItem = feedItem
                        };
                        _unitOfWork.FeedItemReplies.Create(organisationId, feedItemReply);
                    }
                }
            }

            // One save persists the comment, the note's updated stamp and any feed reply together.
            _unitOfWork.SaveChanges();

            if (commentEntity.Note.NoteNotifications != null && commentEntity.Note.NoteNotifications.Count > 0)
            {
                // The NOTE_REPLIED author is the contact matching the logged-in user name. This
                // can differ from the contactId the comment was written for.
                var user = _unitOfWork.Contacts.GetContactByUserName(organisationId, _unitOfWork.CurrentUser.UserName);

                _notificationProcessorService.New(new Bralario.Models.Notifications.NotificationMessage()
                {
                    MessageType = "NOTE_REPLIED",
                    Attributes = new Dictionary<string, string>()
                    {
                        { "Note.Id", note.Id.ToString(CultureInfo.InvariantCulture) },
                        { "Organisation.Id", note.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
                        { "RepliedBy.ContactId", user.Id.ToString(CultureInfo.InvariantCulture) }
                    }
                });
            }
            return commentEntity;
        }

        /// <summary>
        /// Same lookup as GetCommentById.
        /// </summary>
        public NoteComment GetNoteComment(long organisationId, long noteCommentId)
        {
            return _unitOfWork.NoteComments.GetById(organisationId, noteCommentId);
        }

        /// <summary>
        /// Changes a comment's text and active state. A notice is queued only when the text
        /// actually changed.
        /// </summary>
        public NoteComment UpdateComment(long id, long organisationId, string comment, bool isActive)
        {
            var changed = false;

            var noteComment = _unitOfWork.NoteComments.Update(organisationId, id, (updater) =>
            {
                // Compared inside the callback, before Text is overwritten. Changing only isActive
                // therefore leaves changed false and queues nothing.
                changed = updater.Text != comment;

                updater.Text = comment;
                updater.IsActive = isActive;
            });

            _unitOfWork.SaveChanges();

            if (changed && noteComment.Note.NoteNotifications != null && noteComment.Note.NoteNotifications.Count > 0)
            {
                // ChangedByStaffId is the comment's original author, not the current user, so the
                // author is the one left out of the recipients.
                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = noteComment.Note.Id,
                    OrganisationId = noteComment.OrganisationId,
                    ChangedByStaffId = noteComment.ContactId,
                    Text = string.Format(Strings.UserXYZEditedCommentABCOnNoteDEF, noteComment.UserFullName, noteComment.Text, noteComment.Note.Display)
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return noteComment;
        }

        /// <summary>
        /// Deletes a comment, then reloads its note through GetById to decide whether to queue a
        /// notice. A missing note throws after the comment is already deleted and saved.
        /// </summary>
        public NoteComment DeleteComment(long id, long organisationId)
        {
            var noteComment = _unitOfWork.NoteComments.Delete(organisationId, id);

            _unitOfWork.SaveChanges();

            var noteToPost = GetById(organisationId, noteComment.NoteId);
            if (noteToPost.NoteNotifications != null && noteToPost.NoteNotifications.Count > 0)
            {
                // With no current staff member, an empty Contact is used, so the message carries
                // that object's default Id and a null name.
                var staffMember = _unitOfWork.Staff.Current(organisationId) ?? new Contact();

                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = noteToPost.Id,
                    OrganisationId = noteToPost.OrganisationId,
                    ChangedByStaffId = staffMember.Id,
                    Text = string.Format(Strings.UserXYZDeletedACommentOnNoteDEF, staffMember.Name, noteToPost.Display)
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return noteComment;
        }

        /// <summary>
        /// Sets the read flag for one contact on every link of the note, then saves once.
        /// </summary>
        public bool UpdateLinkRead(long organisationId, long contactId, long noteId, bool IsRead)
        {
            try
            {
                var note = _unitOfWork.Notes.GetById(organisationId, noteId);
                foreach (var link in note.NoteLinks)
                {
                    // The callback is applied to the repository's selected link or links for this
                    // link id and contact; which ones those are is decided by the repository.
                    _unitOfWork.NoteLinks.SetNoteLinksRead(link.Id, organisationId, contactId, IsRead, (noteLink) => { noteLink.IsRead = IsRead; });
                }
                _unitOfWork.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a missing note, surfaces as a plain Exception with this
                // fixed text. The original exception is not attached.
                throw new Exception("Cant update note comments to isRead");
            }
        }

        /// <summary>
        /// Removes the link whose ChatContactId equals id, which is a contact id rather than a link
        /// id, and queues a "removed" notice naming name. The notice is queued whether or not a
        /// link was deleted.
        /// </summary>
        public NoteLink DeleteLink(long organisationId, long noteId, long id, string name)
        {
            var links = _unitOfWork.NoteLinks.GetNoteLinksByNoteId(noteId, organisationId, null, 0);
            // If the repository returns null, this empty placeholder is what the method returns.
            // Otherwise it is replaced by the FirstOrDefault result, which may be null.
            NoteLink linkToDelete = new NoteLink();
            if (links != null)
            {
                linkToDelete = links.Where(n => n.ChatContactId == id).ToList().FirstOrDefault();
            }

            // Deletes only the first matching link. For example, if two links both have
            // ChatContactId 31, one of them remains.
            if (links != null && links.Count > 0 && linkToDelete != null)
            {
                _unitOfWork.NoteLinks.Delete(linkToDelete.Id, organisationId);
                _unitOfWork.SaveChanges();
            }
            // Reloaded after the save, so NoteNotifications reflects the current state. A missing
            // note throws here.
            var note = GetById(organisationId, noteId);
            if (note.NoteNotifications != null && note.NoteNotifications.Count > 0)
            {
                var staffMember = _unitOfWork.Staff.Current(organisationId) ?? new Contact();

                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = note.Id,
                    OrganisationId = note.OrganisationId,
                    ChangedByStaffId = staffMember.Id,
                    Text = string.Format(Strings.XYZWasRemoved, name)
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return linkToDelete;
        }

        /// <summary>
        /// Drains the note queue. For each message the note is reloaded and its recipients are
        /// narrowed to active notifications for staff with user names, leaving out
        /// ChangedByStaffId.
        /// </summary>
        public void ProcessNoteNotificationQueue()
        {
            _noteQueueRepository.ProcessNotificationQueue(message =>
            {
                // GetById throws for a note deleted since the message was queued. What happens
                // then depends on the repository's queue processing.
                var noteToPost = GetById(message.OrganisationId, message.NoteId);
                var staffExcludedNotifications = noteToPost.GetNoteNotifications().FilterActive().FilterOutContactsIDs(new List<long> { message.ChangedByStaffId }).FilterStaffWithUsernames();

                // Each recipient looks at the note's primary link. The link kinds are checked in a
                // fixed order: chat, portal, project, contact, staff, stage, task, invoice. Each
                // return leaves only this recipient's lambda, so the loop moves on to the next
                // recipient.
                staffExcludedNotifications.ForEach(noteNotification =>
                {
                    // The organisation is looked up again for every recipient. When it is null,
                    // every link-kind check is skipped for that recipient.
                    var userResult = _unitOfWork.Organisations.GetById(message.OrganisationId);

                    var link = noteNotification.Note.NoteLinks.Where(l => l.IsPrimary).FirstOrDefault();
                    if (link != null)
                    {
                        if (userResult != null)
                        {
                            if (link.ChatId.GetValueOrDefault() > 0)
                            {
                                var projectLink = String.Format("/Project/{0}/{1}/FEED/#/chats/{2}", userResult.Slug, link.ChatId.GetValueOrDefault(), noteNotification.NoteId);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.PortalId.GetValueOrDefault() > 0)
                            {
                                var portalLink = String.Format("/Project/{0}/{1}/FEED/#/comments/{2}", userResult.Slug, link.PortalId.GetValueOrDefault(), noteNotification.NoteId);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.ProjectId.GetValueOrDefault() > 0)
                            {
                                var project = _unitOfWork.Projects.GetById(userResult.Id, link.ProjectId.GetValueOrDefault());
                                if (project == null)
                                {
                                    return;
                                }

                                var noteLink = String.Format("/{0}/{1}/{2}/Notes", (project.IsOfficeProject ? "OfficeProject" : "Project"), userResult.Slug, project.Id);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.ContactId.GetValueOrDefault() > 0)
                            {
                                var contact = _unitOfWork.Contacts.GetById(userResult.Id, link.ContactId.GetValueOrDefault());
                                if (contact == null)
                                {
                                    return;
                                }

                                if (contact.IsStaff)
                                {
                                    var contactLink = String.Format("/Staff/{0}/{1}/Notes", userResult.Slug, link.ContactId.GetValueOrDefault());
                                }
                                else
                                {
                                    String.Format("/Contact/{0}/{1}/Notes", userResult.Slug, link.ContactId.GetValueOrDefault());
                                }
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.StaffId.GetValueOrDefault() > 0)
                            {
                                var staffLink = String.Format("/Organisation/{0}/Notes", userResult.Slug);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.StageId.GetValueOrDefault() > 0)
                            {
                                var stage = _unitOfWork.Stages.GetById(userResult.Id, link.StageId.GetValueOrDefault());
                                if (stage == null)
                                {
                                    return;
                                }

                                var stageLink = String.Format("/{0}/{1}/{2}/Workbreakdown/Entry", (stage.Project.IsOfficeProject ? "OfficeProject" : "Project"), userResult.Slug, stage.ProjectId);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.TaskId.GetValueOrDefault() > 0)
                            {
                                var task = _unitOfWork.Tasks.GetById(userResult.Id, link.TaskId.GetValueOrDefault());
                                if (task == null)
                                {
                                    return;
                                }

                                var taskLink = String.Format("/{0}/{1}/{2}/Workbreakdown/Entry", (task.Project.IsOfficeProject ? "OfficeProject" : "Project"), userResult.Slug, task.ProjectId);
                                return;
                            }
                        }

                        if (userResult != null)
                        {
                            if (link.InvoiceId.GetValueOrDefault() > 0)
                            {
                                var invoice = _unitOfWork.Invoices.GetById(userResult.Id, link.InvoiceId.GetValueOrDefault());
                                if (invoice != null)
                                {
                                    var invoiceLink = String.Format("/{0}/{1}/{2}/Invoices/Invoice/{3}/#/invoice", "Project", userResult.Slug, invoice.ProjectId, invoice.Id);
                                }
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Only in debug mode is the queue processed straight away, inside the request that queued
        /// the message. Otherwise messages stay queued until something else calls
        /// ProcessNoteNotificationQueue.
        /// </summary>
        private void processNoteQueuesNowInDeveloperEnvironment()
        {
            if (WellKnownConfig.OnDebugMode)
            {
                ProcessNoteNotificationQueue();
            }
        }

        /// <summary>
        /// Toggles the contact's like on a note, then reloads the note. A notice is queued only
        /// when a like now exists.
        /// </summary>
        public Note LikeUnlike(long organisationId, long noteId, long? contactId)
        {
            _unitOfWork.NoteLikes.LikeUnlike(organisationId, noteId, contactId, null);
            _unitOfWork.SaveChanges();

            var note = GetById(organisationId, noteId);
            // After the toggle, a matching like means this call added it. For example, a first
            // call for contact 8 finds a like and notifies; a second call removes it, finds none
            // and sends nothing.
            if (note.NoteLikes.Where(o => o.OrganisationId == organisationId && o.NoteId == noteId && o.ContactId == contactId).FirstOrDefault() != null)
            {
                if (note.NoteNotifications != null && note.NoteNotifications.Count > 0)
                {
                    // The notice names the current staff member, which may differ from the
                    // contactId whose like was toggled.
                    var contact = _unitOfWork.Staff.Current(note.OrganisationId);
                    _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                    {
                        Date = DateTime.UtcNow,
                        NoteId = note.Id,
                        OrganisationId = note.OrganisationId,
                        ChangedByStaffId = contact.Id,
                        Text = string.Format(Strings.UserXYZLikedNoteABC, contact.Name, note.Display)
                    });

                    processNoteQueuesNowInDeveloperEnvironment();
                }
            }

            return note;
        }

        /// <summary>
        /// Same toggle as LikeUnlike but for a comment. The comment is reloaded to see whether the
        /// like now exists, and its note is loaded to check for followers.
        /// </summary>
        public NoteComment LikeUnlikeComment(long organisationId, long noteCommentId, long? contactId)
        {
            _unitOfWork.NoteLikes.LikeUnlike(organisationId, noteId: null, noteCommentId: noteCommentId, contactId: contactId);
            _unitOfWork.SaveChanges();

            var like = _unitOfWork.NoteComments.GetById(organisationId, noteCommentId);

            var ld = like.NoteLikes.Where(o => o.OrganisationId == organisationId && o.NoteCommentId == noteCommentId && o.ContactId == contactId).FirstOrDefault();
            // GetById throws if the comment's note is missing, even when the toggle has already
            // been saved.
            var note = GetById(organisationId, like.NoteId);

            if (ld != null)
            {
                if (note.NoteNotifications != null && note.NoteNotifications.Count > 0)
                {
                    var contact = _unitOfWork.Staff.Current(like.OrganisationId);

                    _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                    {
                        Date = DateTime.UtcNow,
                        NoteId = note.Id,
                        OrganisationId = note.OrganisationId,
                        ChangedByStaffId = contact.Id,
                        Text = string.Format(Strings.UserXYZLikedNoteCommentABC, contact.Name, like.Text)
                    });

                    processNoteQueuesNowInDeveloperEnvironment();
                }
            }
            return like;
        }

        /// <summary>
        /// Stores a file against a note: it creates the document row, uploads the stream to blob
        /// storage, records the size, makes a thumbnail for common image types and returns the
        /// reloaded note. A missing note raises RecordNotFound before anything is created.
        /// </summary>
        public Note AddAttachment(long organisationId, long noteId, string fileName, System.IO.Stream stream, string contentType = null)
        {
            var note = _unitOfWork.Notes.GetById(organisationId, noteId);
            if (note == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Name holds the file name without its extension, and Extension holds the dot and
            // suffix as given. For example, "plan.PDF" gives Name "plan" and Extension ".PDF".
            var document = _unitOfWork.NoteDocuments.Create(organisationId, new NoteDocument { OrganisationId = organisationId, NoteId = noteId, Name = System.IO.Path.GetFileNameWithoutExtension(fileName), Extension = System.IO.Path.GetExtension(fileName) });
            // Saving first gives the document its Id and LatestVersion, and the blob name below is
            // built from both.
            _unitOfWork.SaveChanges();

            if (document == null)
            {
                throw new Exception("Failed to add note attachment");
            }

            // The blob name is the document id, a dash, LatestVersion formatted as yyyyMMddHHmmss,
            // then the extension. For example, document 42 from "photo.JPG" becomes
            // "42-<timestamp>.JPG". GetAttachment rebuilds this same name, so Id, LatestVersion
            // and Extension must stay as they were, or the file will not be found.
            var uniqueName = String.Format("{0}-{1}{2}", document.Id, document.LatestVersion.Value.ToString("yyyyMMddHHmmss"), new System.IO.FileInfo(fileName).Extension);
            // The stream is read from its current position. The returned info supplies the stored
            // size, container and unique name.
            var info = _blobs.NoteAttachment(organisationId).UploadFromStream(uniqueName, uniqueName, stream);

            // A second save stores the size reported by the upload.
            _unitOfWork.NoteDocuments.Update(organisationId, document.Id, doc => { doc.FileSize = info.Size; });
            _unitOfWork.SaveChanges();

            // check if img and add thumb
            switch (document.Extension.ToLower())
            {
                case ".jpg":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".png":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".jpeg":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".gif":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".bmp":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
            }

            // Reloading through GetById returns the note with its tags and staff names filled in.
            return GetById(organisationId, noteId);
        }

        /// <summary>
        /// Same steps as AddAttachment, but the document is attached to a comment through
        /// NoteCommentId, and the reloaded comment is returned.
        /// </summary>
        public NoteComment AddCommentAttachment(long organisationId, long noteCommentId, string fileName, System.IO.Stream stream, string contentType = null)
        {
            var noteComment = _unitOfWork.NoteComments.GetById(organisationId, noteCommentId);
            if (noteComment == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            var document = _unitOfWork.NoteDocuments.Create(organisationId, new NoteDocument { OrganisationId = organisationId, NoteCommentId = noteCommentId, Name = System.IO.Path.GetFileNameWithoutExtension(fileName), Extension = System.IO.Path.GetExtension(fileName) });
            _unitOfWork.SaveChanges();

            if (document == null)
            {
                throw new Exception("Failed to add note attachment");
            }

            // Built the same way as in AddAttachment, so GetAttachment can find comment
            // attachments with the same name rule.
            var uniqueName = String.Format("{0}-{1}{2}", document.Id, document.LatestVersion.Value.ToString("yyyyMMddHHmmss"), new System.IO.FileInfo(fileName).Extension);
            var info = _blobs.NoteAttachment(organisationId).UploadFromStream(uniqueName, uniqueName, stream);
            _unitOfWork.NoteDocuments.Update(organisationId, document.Id, doc => { doc.FileSize = info.Size; });
            _unitOfWork.SaveChanges();
            // check if img and add thumb
            switch (document.Extension.ToLower())
            {
                case ".jpg":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".png":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".jpeg":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".gif":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
                case ".bmp":
                    {
                        _imageProcessorService.GenerateSmallThumbnail(info.BlobContainerName, info.UniqueName);
                        break;
                    }
            }

            // Reloaded from the repository so the returned comment includes the new document.
            return _unitOfWork.NoteComments.GetById(organisationId, noteCommentId);
        }

        /// <summary>
        /// Deletes a note document and reloads its note to decide whether to queue a notice.
        /// NoteId.Value is read directly, so the document must belong to a note.
        /// </summary>
        public NoteDocument DeleteAttachment(long organisationId, long id)
        {
            var attachment = _unitOfWork.NoteDocuments.Delete(organisationId, id);
            _unitOfWork.SaveChanges();

            var note = GetById(organisationId, attachment.NoteId.Value);
            if (note.NoteNotifications != null && note.NoteNotifications.Count > 0)
            {
                // Falls back to an empty Contact when there is no current staff member, as
                // DeleteComment does.
                var staffMember = _unitOfWork.Staff.Current(organisationId) ?? new Contact();

                _noteQueueRepository.AddNoteNotificationMessageToQueue(new NoteQueueMessage()
                {
                    Date = DateTime.UtcNow,
                    NoteId = note.Id,
                    OrganisationId = note.OrganisationId,
                    ChangedByStaffId = staffMember.Id,
                    Text = string.Format(Strings.UserXYZDeletedACommentOnNoteDEF, staffMember.Name, note.Display)
                });

                processNoteQueuesNowInDeveloperEnvironment();
            }

            return attachment;
        }

        /// <summary>
        /// Returns the bytes of a stored attachment. A missing document row raises RecordNotFound,
        /// and a missing blob returns null.
        /// </summary>
        public byte[] GetAttachment(long organisationId, long id)
        {
            var attachment = _unitOfWork.NoteDocuments.GetById(organisationId, id);
            if (attachment == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Rebuilds the blob name with the same rule used at upload: id, dash, LatestVersion as
            // yyyyMMddHHmmss, then the stored Extension.
            var uniqueName = String.Format("{0}-{1}{2}", attachment.Id, attachment.LatestVersion.Value.ToString("yyyyMMddHHmmss"), attachment.Extension);
            byte[] file;
            if (_blobs.NoteAttachment(organisationId).HasFile(uniqueName))
            {
                // The whole file is buffered in memory before the array is returned, so large
                // attachments take their full size in memory.
                using (var stream = new System.IO.MemoryStream())
                {
                    _blobs.NoteAttachment(organisationId).DownloadToStream(uniqueName, stream);
                    file = stream.ToArray();
                }
            }
            else
            {
                return null;
            }

            return file;
        }

        /// <summary>
        /// Plain lookup. It returns whatever the repository gives for an unknown id.
        /// </summary>
        public Bralario.Models.NoteDocument GetNoteDocument(long organisationId, long id)
        {
            return _unitOfWork.NoteDocuments.GetById(organisationId, id);
        }

        /// <summary>
        /// True only when the note exists, has a likes collection and that collection holds a like
        /// for the contact. Every other case returns false.
        /// </summary>
        public bool IsNoteLikedByContact(long organisationId, long noteId, long contactId)
        {
            var note = _unitOfWork.Notes.GetById(organisationId, noteId);
            if (note != null)
            {
                if (note.NoteLikes != null)
                {
                    var likes = note.NoteLikes.Where(o => o.ContactId == contactId).FirstOrDefault();
                    if (likes != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Following means an active notification entry for the contact. An inactive entry counts
        /// as not following, the same as no entry.
        /// </summary>
        public bool IsNoteFollowedByContact(long organisationId, long noteId, long contactId)
        {
            var note = _unitOfWork.Notes.GetById(organisationId, noteId);
            if (note != null)
            {
                if (note.NoteNotifications != null)
                {
                    var notification = note.NoteNotifications.Where(o => o.ContactId == contactId && o.IsActive == true).FirstOrDefault();
                    if (notification != null)
                    {
                        // following
                        return true;
                    }
                    else
                    {
                        // not following
                        return false;
                    }
                }
                else
                {
                    // not following
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The comment-level version of IsNoteLikedByContact: a missing comment, a null likes
        /// collection or no matching like all give false.
        /// </summary>
        public bool IsNoteCommentLikedByContact(long organisationId, long noteCommentId, long contactId)
        {
            var noteComment = _unitOfWork.NoteComments.GetById(organisationId, noteCommentId);
            if (noteComment != null)
            {
                if (noteComment.NoteLikes != null)
                {
                    var likes = noteComment.NoteLikes.Where(o => o.ContactId == contactId).FirstOrDefault();
                    if (likes != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Toggles follow state in the repository, saves, and returns the reloaded note so the
        /// caller sees the new NoteNotifications.
        /// </summary>
        public Note FollowUnfollow(long organisationId, long noteId, long contactId)
        {
            _unitOfWork.NoteNotifications.FollowUnfollow(organisationId, noteId, contactId);
            _unitOfWork.SaveChanges();
            return GetById(organisationId, noteId);
        }

        /// <summary>
        /// Adds an active notification for the project's first manager unless the note already has
        /// an entry for that contact. An existing inactive entry also counts, so it is not
        /// reactivated. The list is created if it is null.
        /// </summary>
        private void AddProjectManagerNotification(Note note, long projectId)
        {
            if (note == null)
            {
                return;
            }

            // This project lookup takes only the project id, without the organisation id.
            var project = _unitOfWork.Projects.GetById(projectId);
            var projectManager = project.ProjectContacts.Where(c => c.IsManager).FirstOrDefault();
            if (projectManager == null)
            {
                return;
            }

            NoteNotification notification = null;
            if (note.NoteNotifications != null)
            {
                // Matches on ContactId alone, ignoring IsActive, so a manager who has unfollowed
                // is not added again.
                notification = note.NoteNotifications.Where(n => n.ContactId == projectManager.ContactId).FirstOrDefault();
            }
            if (notification == null)
            {
                note.NoteNotifications = note.NoteNotifications ?? new List<NoteNotification>();
                note.NoteNotifications.Add(
                    new NoteNotification
                    {
                        OrganisationId = note.OrganisationId,
                        IsActive = true,
                        ContactId = projectManager.ContactId,
                        NoteId = note.Id
                    });
            }
        }

        /// <summary>
        /// Stage-level version of AddProjectManagerNotification. The stage's Manager id is used as
        /// the notification's ContactId. A stage with no manager adds nothing.
        /// </summary>
        private void AddStageManagerNotification(Note note, long stageId, Task task)
        {
            if (note == null)
            {
                return;
            }

            var stage = _unitOfWork.Stages.GetById(note.OrganisationId, stageId);
            var stageManager = stage.Manager;
            if (stageManager == null)
            {
                return;
            }

            NoteNotification notification = null;
            if (note.NoteNotifications != null)
            {
                // Same duplicate rule as for project managers: any entry for the manager's id,
                // active or not, blocks a new one.
                notification = note.NoteNotifications.Where(n => n.ContactId == stageManager.Id).FirstOrDefault();
            }
            if (notification == null)
            {
                note.NoteNotifications = note.NoteNotifications ?? new List<NoteNotification>();
                note.NoteNotifications.Add(
                    new NoteNotification
                    {
                        OrganisationId = note.OrganisationId,
                        IsActive = true,
                        ContactId = stageManager.Id,
                        NoteId = note.Id
                    });
            }
        }

        /// <summary>
        /// Pass-through; it returns whatever note the repository picks for the criteria.
        /// </summary>
        public Note GetMostRecentNote(long organisationId, Bralario.Infrastructure.Concrete.NoteCriteria criteria)
        {
            return _unitOfWork.Notes.GetMostRecentNote(organisationId, criteria);
        }

        /// <summary>
        /// Pass-through returning notes grouped by parent id for the given parent type.
        /// </summary>
        public Dictionary<long, IEnumerable<Note>> GetNotesForParents(long organisationId, WellKnownConstants.NoteTypes parentTypeId, List<long> parentIds)
        {
            return _unitOfWork.NoteLinks.GetNotesForParents(organisationId, parentTypeId, parentIds);
        }

        /// <summary>
        /// ToList runs the repository query here, so callers get a materialised list.
        /// </summary>
        public List<Note> GetRecentChats(long organisationId)
        {
            return _unitOfWork.Notes.GetRecentChats(organisationId).ToList();
        }

        /// <summary>
        /// Builds a detached copy holding only what the NOTE_DELETED message needs: id, subject,
        /// organisation, the primary link's main ids, and the active notifications. The copies
        /// carry no Note back-reference, so serialising them does not walk the entity graph.
        /// </summary>
        private Note SerialiseForNotificationMessage(Note note)
        {
            var noteJson = new Note()
            {
                Id = note.Id,
                Subject = note.Subject,
                OrganisationId = note.OrganisationId,
                NoteLinks = new List<NoteLink>(),
                NoteNotifications = new List<NoteNotification>()
            };

            // Only the primary link is copied, with its stage, contact, project, invoice and staff
            // ids. Chat, portal, task and share-set ids are not carried over.
            var link = note.NoteLinks.Where(eachLink => eachLink.IsPrimary).FirstOrDefault();
            if (link != null)
            {
                noteJson.NoteLinks.Add(
                    new NoteLink()
                    {
                        Id = link.Id,
                        NoteId = link.NoteId,
                        StageId = link.StageId,
                        ContactId = link.ContactId,
                        ProjectId = link.ProjectId,
                        InvoiceId = link.InvoiceId,
                        IsPrimary = link.IsPrimary,
                        StaffId = link.StaffId
                    });
            }

            // Inactive notifications are dropped. For example, a note with three notifications,
            // one of them inactive, produces two entries in the copy.
            note.NoteNotifications.Where(eachNotification => eachNotification.IsActive).ToList().ForEach(eachNoteNotification =>
            {
                noteJson.NoteNotifications.Add(
                    new NoteNotification()
                    {
                        Id = eachNoteNotification.Id,
                        ContactId = eachNoteNotification.ContactId,
                        IsActive = eachNoteNotification.IsActive,
                    });
            });

            return noteJson;
        }
    }
}
