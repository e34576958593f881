/*
 * Reads and writes Note entities through the shared practice context, scoping every query to an
 * organisation and to what the current staff member may see. Most read paths go through
 * GetFilteredNotes, which builds one composable query from a NoteCriteria: it resolves the viewing
 * contact, applies the link filter, search, context and security rules, and then orders the
 * result. After loading, callers run getNoteComments, which replaces each note's comments with a
 * separately queried list, and prepareNotMappedNoteProperties, which sets per-user flags. Writes
 * only add, alter or remove tracked entities and never save, so the caller owns committing the
 * unit of work.
 */
using Bralario.Identity.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralario.L10n;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
	/// <summary>
	/// Repository for interacting with notes.
	/// </summary>
	public class NotesRepository : EfRepository<IPracticeDbContext, Note>, INotesRepository
	{
		/// <summary>
		/// Context used for the direct queries; the same instance is passed to the base repository.
		/// </summary>
		IPracticeDbContext _db;
		/// <summary>
		/// Gives access to the current staff member and to the statistics resets on projects,
		/// contacts and organisations.
		/// </summary>
		IDatabaseUnitOfWork _unitOfWork;

		public NotesRepository(
			IPracticeDbContext db,
			IDatabaseUnitOfWork unitOfWork) : base(db)
		{
			_db = db;
			_unitOfWork = unitOfWork;
		}

		/// <summary>
		/// Lists notes using pagination.
		/// </summary>
		public IPagingList<Note> GetPaged(long organisationId, NoteCriteria criteria)
		{
			// Overwrites the caller's criteria, so the filtered query and any later use of this
			// object see this organisation.
			criteria.OrganisationId = organisationId;
			var list = GetFilteredNotes(criteria).ToPagingList(criteria, true);

			// Note: each note in the list contains the total number of Comments, 
			//  but we only return a sub-set of comments based on the paging criteria.
			list.Items.ToList().ForEach((Note n) =>
			{
				// Comments are re-queried per note using the criteria's ActiveId, so each page
				// item carries only the matching comments.
				getNoteComments(n, criteria);
				prepareNotMappedNoteProperties(n);
			});
			return list;
		}

		/// <summary>
		/// Gets a dictionary of task ID and note (chat) count for each task in a project where
		/// the task has a count of notes (chats) of more than zero.
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="projectId"></param>
		public Dictionary<long, int> GetTasksNoteCountByProjectId(long organisationId, long projectId)
		{
			Dictionary<long, int> tasksNoteCount = new Dictionary<long, int>();

			// ToList runs the SQL first, so ordering and grouping happen in memory; the OrderBy
			// makes the dictionary fill in ascending task order.
			var tasks = _db.NoteLinks
				.Where(l => l.OrganisationId == organisationId && l.Task.ProjectId == projectId)
				.ToList()
				.OrderBy(l => l.TaskId)
				.GroupBy(r => r.TaskId)
				.Select(grp => new { id = grp.Key.GetValueOrDefault(0), count = grp.Count() })
				.ToList();

			foreach (var task in tasks)
			{
				tasksNoteCount.Add(task.id, task.count);
			}

			return tasksNoteCount;
		}

		public long GetNotesCount(NoteCriteria criteria)
		{
			// OrganisationId is not set here, so the caller must set it on the criteria before
			// counting.
			var notes = GetFilteredNotes(criteria);

			return notes.Count();
		}

		public Note Create(long organisationId, System.Action<Note> onCreated)
		{
			var organisation = _db.Organisations
				.AsQueryable()
				.Where(o => o.Id == organisationId)
				.FirstOrDefault();

			// New notes start active and belong to the given organisation whatever the callback
			// does afterwards to other fields.
			var note = new Note()
			{
				OrganisationId = organisationId,
				IsActive=true
			};

			Contact _contact = _unitOfWork.Staff.Current(organisationId);

			if (_contact != null)
			{
				// Clearing the navigation property leaves ContactId as the only creator reference
				// when the entity is added.
				note.Contact = null;
				note.ContactId = _contact.Id;
			}

			// The callback runs before updateNoteNotifications, so any
			// IsNotifyingCurrentUserOfChanges value it sets decides whether a notification row is
			// created.
			onCreated(note);

			updateNoteNotifications(note);

			// Only added to the context; the note gets its database Id when the caller saves.
			_db.Notes.Add(note);

			return note;
		}

		public Note GetById(long organisationId, long id)
		{
			var note = _db.Notes
				.Where(n => n.OrganisationId == organisationId && n.Id == id)
				.Include(n => n.NoteLinks)
				.Include(n => n.Reminders)
				.Include(n => n.NoteNotifications)
				.Include(n => n.NoteDocuments)
				.Include(n => n.NoteLikes)
				.FirstOrDefault();

			// Both helpers return at once on a null note, so a missing note yields null rather
			// than an exception.
			getNoteComments(note, new NoteCriteria());
			prepareNotMappedNoteProperties(note);
			return note;
		}

		public Note Update(long organisationId, long id, System.Action<Note> onUpdate)
		{
			// Loads through GetById so the notification collection is available to
			// updateNoteNotifications below.
			Note note = GetById(organisationId, id);

			if (note == null)
			{
				throw new ValidationException(Strings.RecordNotFound);
			}

			// Snapshot taken before the callback so the permission check below fires only when
			// subject or text actually change.
			string subject = note.Subject;
			string text = note.Text;

			onUpdate(note);

			if (subject != note.Subject || text != note.Text)
			{
				Contact _contact = _unitOfWork.Staff.Current(organisationId);

				// Edits are allowed when there is no current staff contact, when that contact
				// created the note, or when their base access level is exactly 9.
				if (_contact != null && _contact.Id != note.ContactId && _contact.SecurityLevel.BaseAccessLevel != 9)
				{
					throw new ValidationException(Strings.OnlyTheNoteCreatorOrAnAdministratorCanEditTheSubjectAndText);
				}
			}

			// Reconciles the current user's notification row with the flag the callback may have
			// changed.
			updateNoteNotifications(note);

			return note;
		}

		public Note Delete(long organisationId, long Id)
		{
			// Returns null without error when the note does not exist in this organisation.
			var entity = _db.Notes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
			Contact _contact = _unitOfWork.Staff.Current(organisationId);

			// Same rule as editing: only the creator or a contact with base access level 9 may
			// delete, and the check is skipped when there is no current staff contact.
			if (entity != null && _contact != null && _contact.Id != entity.ContactId && _contact.SecurityLevel.BaseAccessLevel != 9)
			{
				throw new ValidationException(Strings.OnlyTheNoteCreatorOrAnAdministratorCanDeleteThisNote);
			}

			// Deletion is refused while any to-do still links to the note.
			if (entity != null && _db.ToDoLinks.Any(x => x.NoteId == entity.Id))
			{
				throw new ValidationException(Strings.ToDosExistForNoteRemoveBeforeDeletingNote);
			}

			if (entity != null)
			{
				// Each child collection is copied with ToList before removal so the loop does not
				// iterate a collection that Remove may alter.
				entity.NoteLinks.ToList().ForEach((NoteLink noteLink) =>
				{
					_db.NoteLinks.Remove(noteLink);
				});
				entity.NoteComments.ToList().ForEach(comment =>
				{
					_db.NoteComments.Remove(comment);
				});
				entity.Reminders.ToList().ForEach(reminder =>
				{
					_db.Reminders.Remove(reminder);
				});

				entity.NoteNotifications.ToList().ForEach(notify =>
				{
					_db.NoteNotifications.Remove(notify);
				});

				entity.NoteLikes.ToList().ForEach(like =>
				{
					_db.NoteLikes.Remove(like);
				});
				
				entity.NoteDocuments.ToList().ForEach(document =>
				{
					_db.NoteDocuments.Remove(document);
				});

				// Children are removed first so no link, comment, reminder, notification, like or
				// document row is left referring to the removed note.
				_db.Notes.Remove(entity);
			}

			return entity;
		}

		public Note GetNoteById(long organisationId, long id, string userName)
		{
			// Loads comments through Include and returns them unfiltered, unlike the loaders that
			// call getNoteComments.
			var note = Context.Notes
				.Where(x => x.Id == id && x.OrganisationId == organisationId)
				.Include(x => x.NoteComments)
				.Include(x => x.Reminders)
				.Include(x => x.NoteLinks)
				.FirstOrDefault();

			return note;
		}

		public Note GetMostRecentNote(long organisationId, NoteCriteria criteria)
		{
			criteria.OrganisationId = organisationId;

			var notes = GetFilteredNotes(criteria).ToList();

			// Tracks the latest activity across every note and its comments; a comment newer than
			// any note creation selects its parent note.
			var recentDate = DateTime.MinValue;
			var latestCommentId = (long)0;
			foreach (var note in notes)
			{
				// Strict comparison means ties keep the earlier note in the query's ordering; for
				// example note A made on day 1 with a comment on day 5 beats note B made on day 3.
				if (note.CreatedDate > recentDate)
				{
					recentDate = note.CreatedDate;
					latestCommentId = note.Id;
				}
				if (note.NoteComments != null)
				{
					foreach (var comment in note.NoteComments)
					{
						if (comment.CreatedDate > recentDate)
						{
							recentDate = comment.CreatedDate;
							latestCommentId = note.Id;
						}
					}
				}
			}

			// When no note matches, an empty Note with Id 0 is returned instead of null.
			var foundNote = new Note();

			if (latestCommentId > 0)
			{
				// Re-queried by Id to load its related collections; NoteComments is then filled by
				// getNoteComments using the caller's ActiveId.
				foundNote = _db.Notes
					.Where(n => n.OrganisationId == organisationId && n.Id == latestCommentId)
					.Include(n => n.NoteLinks)
					.Include(n => n.Reminders)
					.Include(n => n.NoteNotifications)
					.Include(n => n.NoteLikes)
					.FirstOrDefault();
			}

			getNoteComments(foundNote, criteria);
			prepareNotMappedNoteProperties(foundNote);
			return foundNote;
		}

		public IList<Note> GetNotes(NoteCriteria criteria)
		{
			// The caller must set criteria.OrganisationId, as GetFilteredNotes depends on it for
			// both security and filtering.
			return GetFilteredNotes(criteria).ToList();
		}

		public Note Create(Note note)
		{
			// Any organisation Id below 1, including the default 0, is rejected.
			if (note.OrganisationId < 1)
			{
				throw new System.Exception(string.Format(
					Strings.XYZIsRequired, Strings.Organisation));
			}

			// Only the organisation and text are copied; every other field on the passed note is
			// ignored.
			var n = new Note()
			{
				OrganisationId = note.OrganisationId,
				Text = note.Text,
				IsActive=true
			};

			Context.Notes.Add(n);

			resetStatistics(n);

			return n;
		}

		public void Update(Note note, bool updateNoteTextOnly = false)
		{
			// Looks up by Id only, and only the Text field is copied onto the tracked entity.
			var n = Context.Notes.SingleOrDefault(x => x.Id == note.Id);
			if (n == null)
			{
				throw new System.Collections.Generic.KeyNotFoundException(Strings.RecordNotFound);
			}

			n.Text = note.Text;

			// Statistics are reset from the links on the passed note, not on the stored one.
			resetStatistics(note);
		}

		public void ShowHideNote(long id)
		{
			// Flips IsActive; an unknown Id is silently ignored.
			var note = this.Context.Notes.Find(id);
			if (note != null)
			{
				note.IsActive = !note.IsActive;
			}
		}

		public IList<Note> GetRecentChats(long organisationId)
		{
			// Stays 0 when there is no current staff member, so only links whose chat contact is 0
			// would match.
			var contactId = (long)0;
			if (_unitOfWork.Staff.Current(organisationId) != null)
			{
				contactId = _unitOfWork.Staff.Current(organisationId).Id;
			}

			// Collects notes linked to any chat (ChatId above 0) in which the current contact
			// takes part.
			var noteIds = _db.NoteLinks.Where(l =>
						l.OrganisationId == organisationId
						&& l.ChatId > (long?)0 && l.ChatContactId == (long?)contactId)
						.Select(l => l.NoteId).ToList();

			var notes = _db.Notes
				.Where(n => 
						n.OrganisationId == organisationId 
						&& noteIds.Contains(n.Id)).Include(n => n.NoteLinks)
				.Include(n => n.Reminders)
				.Include(n => n.NoteNotifications)
				.Include(n => n.NoteLikes) 
				.Where(x => x.IsActive == true)
				.OrderByDescending(x => x.UpdatedDate)
				.Take(10)
				.ToList();
			notes.ForEach((Note n) =>
			{
				// A null criteria skips the ActiveId filter, so inactive comments are included.
				getNoteComments(n, null);
				prepareNotMappedNoteProperties(n);
			});
			return notes;
		}

		public List<Note> GetAllChats(long organisationId, long projectId)
		{
			// Matches links whose ChatId equals the projectId argument, without restricting to the
			// current contact.
			var allChatNoteIds = _db.NoteLinks.Where(l =>
						l.OrganisationId == organisationId
						&& l.ChatId == projectId )
						.Select(l => l.NoteId).ToList();

			// No IsActive filter is applied, and the per-user flags are not computed for these
			// notes.
			var notes = _db.Notes.Where(n =>
						n.OrganisationId == organisationId
						&& allChatNoteIds.Contains(n.Id) == true)
						.Include(n => n.NoteLinks)
						.Include(n => n.Reminders)
						.Include(n => n.NoteNotifications)
						.Include(n => n.NoteLikes)
						.ToList();

			notes.ForEach((Note n) =>
			{
				getNoteComments(n, null);
			});

			return notes;
		}

		IQueryable<Note> GetFilteredNotes(NoteCriteria criteria)
		{
			// The viewer is resolved as the current staff member, else criteria.StaffId, else
			// criteria.ContactId; when none of these resolves to a contact the method throws.
			Contact _contact = _unitOfWork.Staff.Current(criteria.OrganisationId);
			long currentStaffId = 0;
			if (_contact != null)
			{
				currentStaffId = _contact.Id;
			}
			else
			{
				if (criteria.StaffId != 0)
				{
					currentStaffId = criteria.StaffId;
					_contact = _unitOfWork.Staff.GetById(criteria.OrganisationId, criteria.StaffId);
					if (_contact == null)
					{
						throw new Exception("The given criteria.StaffId and criteria.OrganisationId did not resolve to a User so cannot determine security for returning Notes.");
					}
				}
				else if (criteria.ContactId != 0)
				{
					currentStaffId = criteria.ContactId;
					_contact = _unitOfWork.Staff.GetById(criteria.OrganisationId, criteria.ContactId);
					if (_contact == null)
					{
						throw new Exception("The given criteria.ContactId and criteria.OrganisationId did not resolve to a User so cannot determine security for returning Notes.");
					}
				}
				else
				{
					throw new Exception("The current executing User is not a Staff member AND there is no criteria.StaffId set so cannot determine security for returning Notes.");
				}
			}

			var notes = Context.Notes.Include(n => n.NoteLinks.Select(cn => cn.Contact) )
				.Include(n => n.NoteComments)
				.Include(n => n.Reminders)
				.Include(n => n.NoteNotifications)
				.Include(n => n.NoteLikes)
				.Where(note => note.OrganisationId == criteria.OrganisationId);


			// Only the first non-zero Id in this chain filters the links; for example StaffId 4
			// with ProjectId 9 filters by staff 4 alone.
			if (criteria != null)
			{
				if (criteria.StaffId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
					.Any(nl => nl.OrganisationId == criteria.OrganisationId
						&& nl.StaffId == criteria.StaffId));
				}
				else if (criteria.ProjectId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.ProjectId == criteria.ProjectId));
				}
				else if (criteria.StageId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.StageId == criteria.StageId));
				}
				else if (criteria.TaskId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.TaskId == criteria.TaskId));
				}
				else if (criteria.ContactId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.ContactId == criteria.ContactId));
				}
				else if (criteria.InvoiceId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.InvoiceId == criteria.InvoiceId));
				}
				else if (criteria.PortalId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.PortalId == criteria.PortalId));
				}
				else if (criteria.ChatId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.ChatId == criteria.ChatId
								&& nl.ChatContactId == currentStaffId));
				}
				else if (criteria.ShareSetId != 0)
				{
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId
								&& nl.ShareSetId == criteria.ShareSetId));
				}
				else
				{
					// With no Id given, a note still needs at least one link in the organisation,
					// so notes without links never appear.
					notes = notes.Where(n => n.NoteLinks
							.Any(nl => nl.OrganisationId == criteria.OrganisationId));
				}
				if (criteria != null && !String.IsNullOrWhiteSpace(criteria.Search))
				{
					// Matches the search text in the note's text, its subject or any of its
					// comments.
					notes = notes.Where(n => n.Text.Contains(criteria.Search) ||
							n.Subject.Contains(criteria.Search) ||
							n.NoteComments.Any(nc => nc.Text.Contains(criteria.Search)));
				}
				if (criteria.CreatedByCurrentUser)
				{
					// Compared with the context's current user name, not the resolved viewer.
					notes = notes.Where(d => d.CreatedBy == _db.CurrentUser.UserName);
				}
				if (!criteria.IncludePrivate)
				{
					// Unless IncludePrivate is set, only notes marked public are returned.
					notes = notes.Where(n => n.IsPublic == true);
				}
			}
			if (!string.IsNullOrWhiteSpace(criteria.ContextType))
			{
				// Trimmed and matched case-insensitively; an unknown type adds no filter, and a
				// ContextId of 0 means any link of that kind.
				switch (criteria.ContextType.Trim().ToLower())
				{
					case "staff":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.StaffId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.StaffId != null));
						}

						break;
					case "contact":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl =>
								(nl.ContactId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ContactId != null));
						}
						break;
					case "project":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ProjectId == criteria.ContextId));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ProjectId != null));
						}
						break;
					case "portal":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.PortalId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.PortalId != null));
						}
						break;
					case "chat":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ChatId == criteria.ContextId));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ChatId != null));
						}
						break;
					case "stage":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.StageId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.StageId != null));
						}
						break;
					case "task":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.TaskId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.TaskId != null));
						}

						break;
					case "invoice":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.InvoiceId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.InvoiceId != null));
						}
						break;
					case "shareset":
						if (criteria.ContextId != 0)
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => (nl.ShareSetId == criteria.ContextId)));
						}
						else
						{
							notes = notes.Where(a => a.NoteLinks.Any(nl => nl.ShareSetId != null));
						}
						break;
					case "organisation":
						// Drops notes that have a contact-only link, meaning a contact set with no
						// project and no staff.
						notes = notes.Where(d => !d.NoteLinks.Any(nl =>
							   nl.ContactId != null && nl.ProjectId == null && nl.StaffId == null)
						);
						break;
				}
			}

			// Viewers below base access level 7 cannot see notes linked to any contact flagged as
			// staff.
			if (_contact.SecurityLevel.BaseAccessLevel < 7)
			{
				notes = notes.Where(n => !n.NoteLinks.Any(nl => nl.Contact.IsStaff));
			}

			// Hides notes whose every link points at some other staff member; for example links to
			// staff 3 and 8 hide the note from viewer 5, while an added project link makes it
			// visible.
			notes = notes.Where(n => !n.NoteLinks.All(nl => nl.StaffId != null && nl.StaffId != currentStaffId));

			// A null or 1 ActiveId keeps active notes, 0 keeps inactive ones, and any other value
			// applies no filter.
			if (criteria.ActiveId.GetValueOrDefault(1) == 1)
			{
				notes = notes.Where(n => n.IsActive == true);
			}
			else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
			{
				notes = notes.Where(n => n.IsActive == false);
			}

			if (criteria != null && !String.IsNullOrWhiteSpace(criteria.OrderByField))
			{
				// Only "CreatedDate" honours the ascending flag; any other field name sorts newest
				// first with Id ascending as the tie-break.
				switch (criteria.OrderByField)
				{
					case "CreatedDate":
						if (criteria.OrderByFieldAscending)
						{
							notes = notes.OrderBy(n => n.CreatedDate).ThenBy(n => n.Id);
						}
						else
						{
							notes = notes.OrderByDescending(n => n.CreatedDate).ThenBy(n => n.Id);
						}
						break;
					default:
						notes = notes.OrderByDescending(x => x.CreatedDate).ThenBy(x => x.Id);
						break;
				}
			}
			else   // default ordering
			{
				// With no order field the query sorts newest first, breaking ties by descending
				// Id; it is returned unexecuted for callers to page, count or list.
				notes = notes.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);
			}

			return notes;
		}

		/// <summary>
		/// set other calculated properties in note object
		/// </summary>
		/// <param name="note"></param>
		private void prepareNotMappedNoteProperties(Note note)
		{
			if (note == null) return;

			// Flags are computed for the current staff member only; without one they keep their
			// existing values.
			Contact currentUser = _unitOfWork.Staff.Current(note.OrganisationId);

			if (currentUser == null) return;

			var noteNotification = note.NoteNotifications.Where(n => n.ContactId == currentUser.Id && n.IsActive == true).FirstOrDefault();

			note.IsNotifyingCurrentUserOfChanges = (noteNotification != null);

			if (note.Reminders != null)
			{
				// True when any reminder on the note belongs to the current user; left unchanged
				// when Reminders was not loaded.
				note.HasReminders = note.Reminders.Where(r => r.StaffId == currentUser.Id).FirstOrDefault() != null;
			}

		}

		/// <summary>
		/// update (create or deactivate) a NoteNotification depending on if the user is to be notified or not 
		/// </summary>
		/// <param name="note"></param>
		private void updateNoteNotifications(Note note)
		{
			if (note == null) return;

			Contact currentUser = _unitOfWork.Staff.Current(note.OrganisationId);

			if (currentUser == null) return;

			NoteNotification existing = null;
			if (note.NoteNotifications != null)
			{
				// Only the current user's row is considered, whether it is active or not.
				existing = note.NoteNotifications.Where(n => n.ContactId == currentUser.Id).FirstOrDefault();
			}

			if (note.IsNotifyingCurrentUserOfChanges && existing == null)
			{
				if (note.NoteNotifications == null)
				{
					note.NoteNotifications = new List<NoteNotification>();
				}
				// A new row is added through the note's collection; an existing row is reactivated
				// or deactivated rather than deleted, so there is at most one row per user.
				note.NoteNotifications.Add(new NoteNotification()
				{
					OrganisationId = note.OrganisationId,
					IsActive = true,
					ContactId = currentUser.Id,
					NoteId = note.Id
				});
			}
			else if (note.IsNotifyingCurrentUserOfChanges && existing != null && !existing.IsActive)
			{
				existing.IsActive = true;
			}
			else if (!note.IsNotifyingCurrentUserOfChanges && existing != null && existing.IsActive)
			{
				existing.IsActive = false;
			}
		}

		/// <summary>
		/// Update statistics on all parent objects. Must be called when a note is created, 
		/// altered.
		/// </summary>
		void resetStatistics(Note note)
		{
			if (note.NoteLinks != null)
			{
				// Each link triggers its own resets, so a project or contact linked twice is reset
				// twice; a staff link also resets the organisation's statistics.
				note.NoteLinks.ToList().ForEach((link) =>
				{
					if (link.ProjectId.GetValueOrDefault(0) != 0)
					{
						_unitOfWork.Projects.ResetStatistics(link.OrganisationId, link.ProjectId.GetValueOrDefault(0));
					}
					if (link.StaffId.GetValueOrDefault(0) != 0)
					{
						_unitOfWork.Contacts.ResetStatistics(link.OrganisationId, link.StaffId.GetValueOrDefault(0));
					}
					if (link.StaffId.GetValueOrDefault(0) != 0)
					{
						_unitOfWork.Organisations.ResetStatistics(link.OrganisationId);
					}
					if (link.ContactId.GetValueOrDefault(0) != 0)
					{
						_unitOfWork.Contacts.ResetStatistics(link.OrganisationId, link.ContactId.GetValueOrDefault(0));
					}
				});
			}
		}

		private void getNoteComments(Note note, NoteCriteria criteria)
		{
			if (note != null)
			{
				// Queried separately from any Include so that the ActiveId filter can apply to
				// comments.
				var comments = _db.NoteComments
							.Where(c => c.OrganisationId == note.OrganisationId && c.NoteId == note.Id)
							.Include(c => c.NoteLikes);

				if (criteria != null)
				{
					if (criteria.ActiveId.GetValueOrDefault(1) == 1)
					{
						comments = comments.Where(x => x.IsActive == true);
					}
					else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
					{
						comments = comments.Where(x => x.IsActive == false);
					}
				}

				note.NoteComments = null; // to disable lazy loading
				// Assigning the list replaces whatever comments were loaded earlier, so callers
				// see only the filtered set.
				note.NoteComments = comments.ToList();
			}
		}


		public void ProcessNoteChangeNotification()
		{
		}

        public Note GetById(long id)
        {
            // Loads no related collections, no comments and no per-user flags, and does not
            // restrict the lookup by organisation.
            return _db.Notes.Where(eachNote => eachNote.Id == id).FirstOrDefault();
        }
    }
}
