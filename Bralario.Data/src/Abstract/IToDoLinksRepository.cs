/*
 * Declares storage for links from a to-do to other records. Each link may point at a project,
 * stage, task, note, contact, staff member, invoice or transaction through nullable ids.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IToDoLinksRepository
    {
        void CreateToDoLink(long organisationId, long toDoId, bool isPrimary, long? projectId, long? stageId, long? taskId, long? noteId, long? contactId, long? staffId, long? invoiceId, long? transactionId);
        /// <summary>
        /// Takes the same target ids as CreateToDoLink, but not the primary flag.
        /// </summary>
        bool ToDoLinkExists(long organisationId, long toDoId, long? projectId, long? stageId, long? taskId, long? noteId, long? contactId, long? staffId, long? invoiceId, long? transactionId);
        ToDoLink GetById(long organisationId, long id);
        void Delete(long organisationId, long Id);
    }
}
