/*
 * Reads and changes an organisation's to-dos through the shared context. Queries filter by
 * organisation id, while Create, Update and Delete only stage changes for a later save. Update and
 * Delete look a row up by both organisation and id, so a to-do of another organisation counts as
 * missing.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// To-dos of an organisation. Create, Update and Delete only change the context; the caller
    /// saves.
    /// </summary>
    public class ToDosRepository : EfRepository<IPracticeDbContext, ToDo>, IToDosRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public ToDosRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// The organisation's to-dos whose subject or text contains the search text, earliest due
        /// first.
        /// </summary>
        public IPagingList<ToDo> GetPaged(long organisationId, ToDoCriteria criteria)
        {
            var toDos = _db.ToDos.Where(o => o.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                toDos = toDos.Where(o => o.Subject.Contains(criteria.Search) || o.Text.Contains(criteria.Search));
            }

            // Ordering by Id after DueDate gives to-dos with equal due dates a fixed order, so
            // consecutive pages neither repeat nor skip rows. Each to-do is returned with its
            // Contact loaded.
            return toDos.Include(o => o.Contact).OrderBy(o => o.DueDate).ThenBy(o => o.Id).ToPagingList(criteria);
        }

        public ToDo Create(long organisationId, Action<ToDo> onCreated)
        {
            var toDo = new ToDo() { OrganisationId = organisationId };
            // The callback runs before Add, so the values it sets are already on the entity when
            // it joins the context. OrganisationId is set first, and the callback can overwrite
            // it.
            onCreated(toDo);

            _db.ToDos.Add(toDo);
            return toDo;
        }

        public ToDo GetById(long organisationId, long id)
        {
            return _db.ToDos.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Looks a to-do up by id alone, with no organisation filter.
        /// </summary>
        public ToDo GetById(long id)
        {
            return _db.ToDos.Where(o => o.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Unlike Delete, a to-do that is not found throws a ValidationException instead of
        /// returning null.
        /// </summary>
        public ToDo Update(long organisationId, long id, Action<ToDo> onUpdate)
        {
            var toDo = GetById(organisationId, id);
            if (toDo == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            onUpdate(toDo);
            return toDo;
        }

        /// <summary>
        /// Removes the to-do with its links, notifications and replies (cascade delete is off for
        /// the model). Returns null when nothing matches.
        /// </summary>
        public ToDo Delete(long organisationId, long Id)
        {
            // SingleOrDefault throws if more than one row matches the organisation and id.
            var toDo = _db.ToDos.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
            if (toDo != null)
            {
                // Each child collection is copied with ToList before its entries are removed, so
                // the removals cannot change the collection being iterated. All children are
                // removed before the to-do itself.
                toDo.ToDoLinks.ToList().ForEach(link => _db.ToDoLinks.Remove(link));
                toDo.ToDoNotifications.ToList().ForEach(notification => _db.ToDoNotifications.Remove(notification));
                toDo.ToDoReplies.ToList().ForEach(reply => _db.ToDoReplies.Remove(reply));
                _db.ToDos.Remove(toDo);
            }
            return toDo;
        }
    }
}
