/*
 * Stores links between a to-do and other records such as projects, stages, tasks, notes, contacts,
 * staff, invoices and transactions. It keeps cached statistics current by asking the unit of work
 * to reset them for the project, contact, staff member and organisation a link touches. Create
 * adds the link through the base repository and then resets statistics. Delete removes the link
 * and performs the same resets. The existence check compares the whole combination of ids, so a
 * caller can test for an identical link before creating one.
 */
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class ToDoLinksRepository : EfRepository<IPracticeDbContext, ToDoLink>, IToDoLinksRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public ToDoLinksRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        public void CreateToDoLink(long organisationId, long toDoId, bool isPrimary, long? projectId, long? stageId, long? taskId, long? noteId,
            long? contactId, long? staffId, long? invoiceId, long? transactionId)
        {
            var toDoLink = new ToDoLink()
            {
                OrganisationId = organisationId,
                ToDoId = toDoId,
                IsPrimary = isPrimary,
                ProjectId = projectId,
                StageId = stageId,
                TaskId = taskId,
                NoteId = noteId,
                ContactId = contactId,
                StaffId = staffId,
                InvoiceId = invoiceId,
                TransactionId = transactionId
            };

            Add(toDoLink);

            // GetValueOrDefault(0) treats null and 0 alike as no project. For example, ProjectId
            // 42 resets project 42, while null or 0 skips the call. Stage, task, note, invoice and
            // transaction ids trigger no reset.
            if (toDoLink.ProjectId.GetValueOrDefault(0) != 0)
            {
                _unitOfWork.Projects.ResetStatistics(organisationId, toDoLink.ProjectId.GetValueOrDefault(0));
            }

            // A staff link resets that staff member's statistics through the Contacts repository,
            // and the next block also resets the organisation-wide statistics.
            if (toDoLink.StaffId.GetValueOrDefault(0) != 0)
            {
                _unitOfWork.Contacts.ResetStatistics(organisationId, toDoLink.StaffId.GetValueOrDefault(0));
            }

            if (toDoLink.StaffId.GetValueOrDefault(0) != 0)
            {
                _unitOfWork.Organisations.ResetStatistics(organisationId);
            }

            // A contact link resets that contact's statistics. If StaffId and ContactId hold the
            // same id, that contact is reset twice.
            if (toDoLink.ContactId.GetValueOrDefault(0) != 0)
            {
                _unitOfWork.Contacts.ResetStatistics(organisationId, toDoLink.ContactId.GetValueOrDefault(0));
            }
        }

        public bool ToDoLinkExists(long organisationId, long toDoId, long? projectId, long? stageId, long? taskId, long? noteId, long? contactId,
            long? staffId, long? invoiceId, long? transactionId)
        {
            // All ten ids must be equal, so only an identical combination counts. A link with the
            // same to-do and project but a different task is not a match.
            return ReadQuery<ToDoLink>().Where(a =>
                    a.OrganisationId == organisationId && a.ToDoId == toDoId && a.ProjectId == projectId && a.StageId == stageId && a.TaskId == taskId &&
                    a.NoteId == noteId && a.ContactId == contactId &&
                    a.StaffId == staffId && a.InvoiceId == invoiceId && a.TransactionId == transactionId).FirstOrDefault() !=
                   null;
        }

        public ToDoLink GetById(long organisationId, long id)
        {
            return _db.ToDoLinks.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        public void Delete(long organisationId, long id)
        {
            // A missing link, or one belonging to another organisation, makes Delete do nothing,
            // without an error.
            var toDoLink = Context.ToDoLinks.Where(a=>a.Id == id && a.OrganisationId == organisationId).FirstOrDefault();

            if (toDoLink != null)
            {
                Context.ToDoLinks.Remove(toDoLink);

                // These resets mirror CreateToDoLink, so removing a link refreshes the same
                // statistics that adding it did. They read the ids of the entity just marked for
                // removal.
                if (toDoLink.ProjectId.GetValueOrDefault(0) != 0)
                {
                    _unitOfWork.Projects.ResetStatistics(organisationId, toDoLink.ProjectId.GetValueOrDefault(0));
                }

                if (toDoLink.StaffId.GetValueOrDefault(0) != 0)
                {
                    _unitOfWork.Contacts.ResetStatistics(organisationId, toDoLink.StaffId.GetValueOrDefault(0));
                }

                if (toDoLink.StaffId.GetValueOrDefault(0) != 0)
                {
                    _unitOfWork.Organisations.ResetStatistics(organisationId);
                }

                if (toDoLink.ContactId.GetValueOrDefault(0) != 0)
                {

                    _unitOfWork.Contacts.ResetStatistics(organisationId, toDoLink.ContactId.GetValueOrDefault(0));
                }

            }
        }

      
    }
}
