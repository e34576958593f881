/*
 * Creates, looks up, updates and deletes to-do notification rows for one organisation, and removes
 * one notification from a given to-do. Every query matches the organisation id as well as the row
 * id. None of these methods saves anything: they only stage additions, edits and removals on the
 * context, and the caller commits them later.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Removes individual notification rows from to-dos within an organisation.
    /// </summary>
    public class ToDoNotificationsRepository : EfRepository<IPracticeDbContext, ToDoNotification>, IToDoNotificationsRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public ToDoNotificationsRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        public ToDoNotification Create(long organisationId, Action<ToDoNotification> onCreated)
        {
            // The organisation id is set before the callback runs, so the callback can read it or
            // overwrite it. The row is added to the set only after the callback returns.
            var notification = new ToDoNotification() { OrganisationId = organisationId };
            onCreated(notification);

            _db.ToDoNotifications.Add(notification);
            return notification;
        }

        public ToDoNotification GetById(long organisationId, long id)
        {
            // Returns null when no row matches both the organisation and the id.
            return _db.ToDoNotifications.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        public ToDoNotification Update(long organisationId, long id, Action<ToDoNotification> onUpdate)
        {
            // The callback edits the tracked entity, and those edits are saved on the caller's
            // save. If no row matches, this throws a validation exception with the localised
            // not-found text instead of returning null.
            var notification = GetById(organisationId, id);
            if (notification == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            onUpdate(notification);
            return notification;
        }

        /// <summary>
        /// Returns null when nothing matches.
        /// </summary>
        public ToDoNotification Delete(long organisationId, long Id)
        {
            var notification = GetById(organisationId, Id);
            if (notification != null)
            {
                _db.ToDoNotifications.Remove(notification);
            }
            return notification;
        }

        public void RemoveNotificationFromToDo(long organisationId, long toDoId, long toDoNotificationId)
        {
            // If the to-do does not exist or belongs to another organisation, the method returns
            // silently.
            var toDoItem = _db.ToDos.Where(t => t.Id == toDoId && t.OrganisationId == organisationId).FirstOrDefault();
            if (toDoItem == null)
            {
                return;
            }
            // The notification must belong to the same organisation and the same to-do. For
            // example, notification 7 on to-do 3 is left alone when the call names to-do 4.
            var notification =
                _db.ToDoNotifications.Where(
                        eachContact =>
                            eachContact.OrganisationId == organisationId && eachContact.ToDoId == toDoItem.Id && eachContact.Id == toDoNotificationId)
                    .FirstOrDefault();
            if (notification != null)
            {
                // Marking the entry Deleted and then calling Remove both stage the same deletion;
                // the row goes on the caller's save.
                _db.Entry(notification).State = EntityState.Deleted;
                _db.ToDoNotifications.Remove(notification);
            }
        }
    }
}
