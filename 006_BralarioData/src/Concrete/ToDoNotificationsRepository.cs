using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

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

        public void RemoveNotificationFromToDo(long organisationId, long toDoId, long toDoNotificationId)
        {
            var toDoItem = _db.ToDos.Where(t => t.Id == toDoId && t.OrganisationId == organisationId).FirstOrDefault();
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
