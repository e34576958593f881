using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for replies on to-dos; GetAll lists the replies for one to-do.
    /// </summary>
    public interface IToDoRepliesRepository
    {
        ToDoReply Create(long organisationId, Action<ToDoReply> onCreated);
        ToDoReply GetById(long organisationId, long id);
        IList<ToDoReply> GetAll(long organisationId, long toDoId);
        ToDoReply Update(long organisationId, long id, Action<ToDoReply> onUpdate);
        ToDoReply Delete(long organisationId, long Id);
    }
}
