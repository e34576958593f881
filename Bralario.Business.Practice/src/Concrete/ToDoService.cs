/*
 * Manages to-dos for an organisation: paging and fetching them with tags attached, creating them
 * with links and notifications, updating, deleting and completing them, and handling replies. Each
 * change is committed with SaveChanges before tags are written through the tag service, and only
 * after that is a message queued with the notification processor. Creating a link to a task or an
 * invoice can add a notification for a project or stage manager. The message senders catch and log
 * every exception, so a failed message never fails a change that is already saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Notifications;
using Task = Bralario.Models.Task;
using static Bralario.Infrastructure.WellKnownConstants;


namespace Bralario.Business.Practice.Concrete {
	public class ToDoService : IToDoService {
		private readonly IDatabaseUnitOfWork _unitOfWork;
		private readonly ITableUnitOfWork _tableUnitOfWork;
		private readonly ITagService _tagService;
		private readonly INotificationProcessorService _notificationProcessorService;

		public ToDoService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, ITagService tagService, INotificationProcessorService notificationProcessorService) {
			_unitOfWork = unitOfWork;
			_tableUnitOfWork = tableUnitOfWork;
			_tagService = tagService;
			_notificationProcessorService = notificationProcessorService;
		}

		/// <summary>
		/// Tags for the whole page are fetched in one call keyed by to-do Id; an item with no entry
		/// in the returned dictionary keeps its existing Tags.
		/// </summary>
		public IPagingList<ToDo> GetPaged(long organisationId, ToDoCriteria criteria) {

			IPagingList<ToDo> todos = _unitOfWork.ToDos.GetPaged(organisationId, criteria);
			var ids = todos.Items.Select(d => d.Id).ToList();
			var dictionaryTags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.TagParentType.ToDo, ids);
			foreach (var item in todos.Items) {
				if (dictionaryTags.ContainsKey(item.Id)) {
					item.Tags = dictionaryTags[item.Id];
				}
			}

			return todos;
		}

		/// <summary>
		/// Throws ValidationException when the to-do is not found, and otherwise attaches its tags
		/// the same way GetPaged does.
		/// </summary>
		public ToDo GetById(long organisationId, long id) {
			var todo = _unitOfWork.ToDos.GetById(organisationId, id);

			if (todo == null) {
				throw new ValidationException(Strings.RecordNotFound);
			}

			var ids = new List<long>();
			ids.Add(todo.Id);
			var dictionaryTags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.TagParentType.ToDo, ids);
			if (dictionaryTags.ContainsKey(todo.Id)) {
				todo.Tags = dictionaryTags[todo.Id];
			}

			return todo;
		}

		public ToDo Create(long organisationId, ToDo toDo) {
			if (toDo.ToDoLinks.Count == 0) {
				throw new ValidationException("TODOS REQUIRE AT LEAST ONE LINK");
			}

			var created = _unitOfWork.ToDos.Create(organisationId, (newToDo) => {
				newToDo.Subject = toDo.Subject;
				newToDo.Text = toDo.Text;
				newToDo.AssignedContactId = toDo.AssignedContactId;
				newToDo.DueDate = toDo.DueDate;
				newToDo.Tags = toDo.Tags;
				// Each incoming link becomes a new primary link that copies only the first
				// non-zero target in the order below, so a link with both ProjectId 4 and TaskId 9
				// keeps only ProjectId 4.
				foreach (var link in toDo.ToDoLinks) {
					var newLink = new ToDoLink {
						OrganisationId = organisationId,
						IsPrimary = true
					};
					// A StaffId of -1 is checked before any other field and is replaced by the Id
					// of the current staff member.
					if (link.StaffId == -1) {
						newLink.StaffId = _unitOfWork.Staff.Current(organisationId).Id;
					} else if (link.ProjectId.GetValueOrDefault() != 0) {
						newLink.ProjectId = link.ProjectId;
					} else if (link.StageId.GetValueOrDefault() != 0) {
						newLink.StageId = link.StageId;
					} else if (link.TaskId.GetValueOrDefault() != 0) {
						newLink.TaskId = link.TaskId;

						// A to-do cannot be created for a milestone task; for other tasks, a flat
						// project notifies its project manager, and otherwise the stage manager is
						// notified.
						var task = _unitOfWork.Tasks.GetById(organisationId, newLink.TaskId.Value);
						if (task.Type == TaskType.Milestone) {
							throw new ValidationException(string.Format(Strings.XYZCannotBeCreatedForABC, Strings.ToDo, Strings.Milestone));
						}
						if (task.Stage.Project.IsFlat) {
							this.AddProjectManagerNotification(newToDo, task.ProjectId);
						} else {
							this.AddStageManagerNotification(newToDo, task.StageId, task);
						}
					} else if (link.NoteId.GetValueOrDefault() != 0) {
						newLink.NoteId = link.NoteId;
					} else if (link.ContactId.GetValueOrDefault() != 0) {
						newLink.ContactId = link.ContactId;
						// Linking a contact resets that contact's statistics, as Delete does for
						// the to-do's own contact.
						_unitOfWork.Contacts.ResetStatistics(organisationId, link.ContactId.Value);
					} else if (link.StaffId.GetValueOrDefault() != 0) {
						newLink.StaffId = link.StaffId;
					} else if (link.InvoiceId.GetValueOrDefault() != 0) {
						newLink.InvoiceId = link.InvoiceId;

						// The invoice link is kept even when the invoice cannot be found; only the
						// project manager notification is skipped.
						var newInvoice = _unitOfWork.Invoices.GetById(newToDo.OrganisationId, link.InvoiceId.Value);
						if (newInvoice != null) {
							AddProjectManagerNotification(newToDo, newInvoice.ProjectId);
						}
					} else if (link.TransactionId.GetValueOrDefault() != 0) {
						newLink.TransactionId = link.TransactionId;
					}

					newToDo.ToDoLinks.Add(newLink);
				}

				// Notifications supplied by the caller are appended after the links are built, and
				// each is marked active under the new to-do's organisation.
				foreach (var notification in toDo.ToDoNotifications) {
					notification.OrganisationId = newToDo.OrganisationId;
					notification.IsActive = true;
					newToDo.ToDoNotifications.Add(notification);
				}
			});
			// Saving first gives the to-do its Id, which both the tag update and the created
			// message use.
			_unitOfWork.SaveChanges();
			_tagService.UpdatetagsforParent(created.OrganisationId, (int)WellKnownConstants.TagParentType.ToDo, created.Id, toDo.Tags, true);
			SendToDoCreateNotification(created);

			return created;
		}

		public ToDo Update(long organisationId, ToDo toDo) {
			// The result of CopyToNew is kept as the before state that
			// SendToDoUpdateNotificationAfterCheck compares with the updated to-do.
			var before = _unitOfWork.ToDos.GetById(organisationId, toDo.Id);
			before = before.CopyToNew<ToDo>();
			var updated = _unitOfWork.ToDos.Update(organisationId, toDo.Id, (update) => {
				update.Subject = toDo.Subject;
				update.Text = toDo.Text;
				update.DueDate = toDo.DueDate;
				update.AssignedContactId = toDo.AssignedContactId;
				update.Completed = toDo.Completed;

				// Notifications are compared by ContactId: with stored contacts 5 and 7 and
				// requested contacts 7 and 9, the notification for 5 is removed through the
				// repository, one for 9 is added, and the one for 7 is left as it is.
				List<long> oldNotifications = (update.ToDoNotifications != null && update.ToDoNotifications.Any()) ? update.ToDoNotifications.Select(n => n.ContactId).ToList() : new List<long>();
				List<long> newNotifications = (toDo.ToDoNotifications != null && toDo.ToDoNotifications.Any()) ? toDo.ToDoNotifications.Select(n => n.ContactId).ToList() : new List<long>();
				var removedNotifications = oldNotifications.Except(newNotifications).ToList();
				var addedNotifications = newNotifications.Except(oldNotifications).ToList();

				foreach (var contactId in removedNotifications) {
					var notification = update.ToDoNotifications.FirstOrDefault(n => n.ContactId == contactId);
					_unitOfWork.ToDoNotifications.RemoveNotificationFromToDo(organisationId, toDo.Id, notification.Id);
				}

				foreach (var contactId in addedNotifications) {
					var notification = toDo.ToDoNotifications.FirstOrDefault(n => n.ContactId == contactId);
					notification.OrganisationId = update.OrganisationId;
					notification.IsActive = true;
					update.ToDoNotifications.Add(notification);
				}
			});
			_unitOfWork.SaveChanges();
			_tagService.UpdatetagsforParent(updated.OrganisationId, (int)WellKnownConstants.TagParentType.ToDo, updated.Id, toDo.Tags, true);
			// Tags are rewritten on every update, but the updated message is sent only when
			// SendToDoUpdateNotificationAfterCheck finds a change.
			SendToDoUpdateNotificationAfterCheck(before, updated);
			return updated;
		}

		/// <summary>
		/// Returns null without saving when the to-do does not exist; otherwise it resets the
		/// linked contact's statistics when ContactId is positive, then deletes the to-do.
		/// </summary>
		public ToDo Delete(long organisationId, long id) {
			var deleted = _unitOfWork.ToDos.GetById(organisationId, id);
			if (deleted != null) {
				if (deleted.ContactId > 0) {
					_unitOfWork.Contacts.ResetStatistics(organisationId, deleted.ContactId);
				}
				_unitOfWork.ToDos.Delete(organisationId, id);
				_unitOfWork.SaveChanges();
			}

			return deleted;
		}

		/// <summary>
		/// Whenever the to-do exists, this saves and sends the updated message, even if Completed
		/// already had the requested value; a missing to-do returns null.
		/// </summary>
		public ToDo ToggleIsCompleted(long organisationId, long id, bool completed) {
			var todo = _unitOfWork.ToDos.GetById(organisationId, id);
			if (todo != null) {
				todo.Completed = completed;
				_unitOfWork.SaveChanges();

				SendToDoUpdatedNotification(todo);
			}

			return todo;
		}

		#region replies

		/// <summary>
		/// An empty reply is rejected. A given contactId must match an existing contact; without
		/// one, the current staff member becomes the author. In both cases the to-do must exist.
		/// </summary>
		public ToDoReply AddReply(long organisationId, long toDoId, string reply, long? contactId) {
			if (string.IsNullOrEmpty(reply)) {
				throw new ValidationException("Reply is required");
			}
			var todo = _unitOfWork.ToDos.GetById(organisationId, toDoId);
			Contact contact = null;
			if (contactId.HasValue) {
				contact = _unitOfWork.Contacts.GetById(organisationId, contactId.Value);
				if (contact == null || todo == null) {
					throw new ValidationException(Strings.RecordNotFound);
				}
			} else {
				contact = _unitOfWork.Staff.Current(organisationId);
				if (contact == null || todo == null) {
					throw new ValidationException(Strings.RecordNotFound);
				}
			}
			var newToDoReply = new ToDoReply {
				ToDo = todo,
				ToDoId = todo.Id,
				ContactId = contact.Id,
				Text = reply,
				OrganisationId = organisationId
			};
			todo.ToDoReplies.Add(newToDoReply);
			_unitOfWork.SaveChanges();
			SendToDoReplyNotification(todo, newToDoReply);
			return newToDoReply;
		}

		public ToDoReply GetReply(long organisationId, long toDoReplyId) {
			return _unitOfWork.ToDoReplies.GetById(organisationId, toDoReplyId);
		}

		public IList<ToDoReply> GetReplies(long organisationId, long toDoId) {
			return _unitOfWork.ToDoReplies.GetAll(organisationId, toDoId);
		}

		/// <summary>
		/// Takes the reply Id before organisationId, the reverse of the repository call's order;
		/// DeleteReply uses the same order.
		/// </summary>
		public ToDoReply UpdateReply(long id, long organisationId, string reply) {
			bool changed = false;
			var updatedReply = _unitOfWork.ToDoReplies.Update(organisationId, id, toDoReply =>
			 {
				 changed = toDoReply.Text != reply;
				 toDoReply.Text = reply;
			 });
			_unitOfWork.SaveChanges();
			return updatedReply;
		}

		public ToDoReply DeleteReply(long id, long organisationId) {
			var toDoReply = _unitOfWork.ToDoReplies.Delete(organisationId, id);
			_unitOfWork.SaveChanges();
			return toDoReply;
		}
		#endregion

		/// <summary>
		/// Adds an active notification for the project's first manager contact unless the to-do
		/// already has one for that contact. Returns quietly when the to-do is null or the project
		/// has no manager, and creates the notification list when it is null.
		/// </summary>
		private void AddProjectManagerNotification(ToDo toDo, long projectId) {
			if (toDo == null) {
				return;
			}
			var project = _unitOfWork.Projects.GetById(projectId);
			var projectManager = project.ProjectContacts.Where(c => c.IsManager).FirstOrDefault();
			if (projectManager == null) {
				return;
			}
			ToDoNotification notification = null;
			if (toDo.ToDoNotifications != null) {
				notification = toDo.ToDoNotifications.Where(n => n.ContactId == projectManager.ContactId).FirstOrDefault();
			}
			if (notification == null) {
				toDo.ToDoNotifications = toDo.ToDoNotifications ?? new List<ToDoNotification>();
				toDo.ToDoNotifications.Add(new ToDoNotification { OrganisationId = toDo.OrganisationId, IsActive = true, ContactId = projectManager.ContactId, ToDoId = toDo.Id });
			}
		}

		/// <summary>
		/// Works like AddProjectManagerNotification but uses the stage's Manager, whose Id becomes
		/// the notification's ContactId.
		/// </summary>
		private void AddStageManagerNotification(ToDo toDo, long stageId, Task task) {
			if (toDo == null) {
				return;
			}
			var stage = _unitOfWork.Stages.GetById(toDo.OrganisationId, stageId);
			var stageManager = stage.Manager;
			if (stageManager == null) {
				return;
			}
			ToDoNotification notification = null;
			if (toDo.ToDoNotifications != null) {
				notification = toDo.ToDoNotifications.Where(n => n.ContactId == stageManager.Id).FirstOrDefault();
			}
			if (notification == null) {
				toDo.ToDoNotifications = toDo.ToDoNotifications ?? new List<ToDoNotification>();
				toDo.ToDoNotifications.Add(new ToDoNotification { OrganisationId = toDo.OrganisationId, IsActive = true, ContactId = stageManager.Id, ToDoId = toDo.Id });
			}
		}

		/// <summary>
		/// The updater is found by matching the current user's user name to a contact; any
		/// exception from that lookup or from the send is caught and logged, so the saved change
		/// stands.
		/// </summary>
		private void SendToDoUpdatedNotification(ToDo todo) {
			try {
				var staff = _unitOfWork.Contacts.GetContactByUserName(todo.OrganisationId, _unitOfWork.CurrentUser.UserName);
				_notificationProcessorService.New(
					new NotificationMessage {
						MessageType = "TODO_UPDATED",
						Attributes = new Dictionary<string, string>
						{
                        { "ToDo.Id", todo.Id.ToString(CultureInfo.InvariantCulture)},
                        { "Organisation.Id", todo.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
						{ "UpdatedByContact.Id",staff.Id.ToString(CultureInfo.InvariantCulture)}
						}
					}
				);
			}
			catch (Exception ex) {
				TraceLogger.LogTrace("Error Sending ToDo Update notification -> " + ex.Message);
				TraceLogger.LogException(ex);
			}
		}

		/// <summary>
		/// Reports the to-do's own ContactId as the creator; failures are logged and not rethrown.
		/// </summary>
		private void SendToDoCreateNotification(ToDo todo) {
			try {
				_notificationProcessorService.New(
					new NotificationMessage {
						MessageType = "TODO_CREATED",
						Attributes = new Dictionary<string, string>
						{
                        { "ToDo.Id", todo.Id.ToString(CultureInfo.InvariantCulture)},
                        { "Organisation.Id", todo.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
						{ "CreatedByContact.Id", todo.ContactId.ToString(CultureInfo.InvariantCulture)}
						}
					}
				);
			}
			catch (Exception ex) {
				TraceLogger.LogTrace("Error Sending ToDo create notification -> " + ex.Message);
				TraceLogger.LogException(ex);
			}
		}

		/// <summary>
		/// Sends only when a scalar field changed or a notification Id from the before state is
		/// missing afterwards. For example, before Ids 1 and 2 against after Ids 2 and 3 share one
		/// Id, which differs from the before count of 2, so a message goes out.
		/// </summary>
		private void SendToDoUpdateNotificationAfterCheck(ToDo before, ToDo after) {
			if ((before.Subject != after.Subject)
				|| (before.Text != after.Text)
				|| (before.Completed != after.Completed)
				|| (before.AssignedContactId != after.AssignedContactId)
				|| (before.DueDate != after.DueDate)
				|| (before.ToDoNotifications.Select(eachContact => eachContact.Id).Intersect(after.ToDoNotifications.Select(eachContact => eachContact.Id)).Count() != before.ToDoNotifications.Count())) {
				SendToDoUpdatedNotification(after);
			}
		}

		private void SendToDoReplyNotification(ToDo todo, ToDoReply reply) {
			try {
				_notificationProcessorService.New(
					new NotificationMessage {
						MessageType = "TODO_REPLIED",
						Attributes = new Dictionary<string, string>
						{
                        { "ToDo.Id", todo.Id.ToString(CultureInfo.InvariantCulture)},
                        { "Organisation.Id", todo.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl },
						{ "RepliedBy.ContactId", reply.ContactId.ToString(CultureInfo.InvariantCulture)}
						}
					}
				);
			}
			catch (Exception ex) {
				TraceLogger.LogTrace("Error Sending ToDo create notification -> " + ex.Message);
				TraceLogger.LogException(ex);
			}
		}
	}
}
