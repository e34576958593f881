/*
 * Declares storage for to-do notifications scoped by organisation, with callback-driven create and
 * update and a call that detaches a given notification from a given to-do.
 */
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface IToDoNotificationsRepository
    {
        ToDoNotification Create(long organisationId, Action<ToDoNotification> onCreated);
        ToDoNotification GetById(long organisationId, long id);
        ToDoNotification Update(long organisationId, long id, Action<ToDoNotification> onUpdate);
        ToDoNotification Delete(long organisationId, long Id);
        void RemoveNotificationFromToDo(long organisationId, long toDoId, long toDoNotificationId);
    }
}
