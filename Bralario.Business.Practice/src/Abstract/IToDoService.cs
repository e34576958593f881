/*
 * Declares to-do operations scoped by organisation: paging, fetching, creating, updating and
 * deleting to-dos, setting completion through a bool, and managing replies attached to a to-do.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IToDoService
    {
        IPagingList<ToDo> GetPaged(long organisationId, ToDoCriteria criteria);
        ToDo GetById(long organisationId, long id);
        ToDo Create(long organisationId, ToDo toDo);
        ToDo Update(long organisationId, ToDo toDo);
        ToDo Delete(long organisationId, long id);
        ToDo ToggleIsCompleted(long organisationId, long id, bool completed);

        /// <summary>
        /// contactId is nullable, so a reply can be added without a contact id.
        /// </summary>
        ToDoReply AddReply(long organisationId, long toDoId, string reply, long? contactId);
        ToDoReply GetReply(long organisationId, long toDoReplyId);
        IList<ToDoReply> GetReplies(long organisationId, long toDoId);
        /// <summary>
        /// UpdateReply and DeleteReply take the reply id before the organisation id, the reverse of
        /// the order the other members use.
        /// </summary>
        ToDoReply UpdateReply(long id, long organisationId, string reply);
        ToDoReply DeleteReply(long id, long organisationId);
    }
}
