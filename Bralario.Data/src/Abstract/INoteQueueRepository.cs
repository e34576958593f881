/*
 * Declares a note notification queue exposed as an IQueueSet. Adding a message returns a bool, and
 * processing takes an Action<NoteQueueMessage>.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Data.Concrete.Jobs;
using System;

namespace Bralario.Data.Abstract
{
    public interface INoteQueueRepository
    {
        IQueueSet NotificationQueue { get; }
        bool AddNoteNotificationMessageToQueue(NoteQueueMessage message);
        void ProcessNotificationQueue(Action<NoteQueueMessage> action);
    }
}
