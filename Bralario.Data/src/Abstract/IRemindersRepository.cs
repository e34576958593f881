/*
 * Declares reminder storage: lookup by id, callback-based Create and Update, delete, a filtered
 * search and a due-notification query.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRemindersRepository
    {
        Reminder GetById(long organisationId, long id);
        Reminder Create(long organisationId, Action<Reminder> onCreated);
        Reminder Update(long organisationId, long id, Action<Reminder> onUpdate);
        Reminder Delete(long organisationId, long id);
        /// <summary>
        /// staffId is required, while noteId, projectId, contactId and invoiceId are nullable and
        /// may be passed as null.
        /// </summary>
        IList<Reminder> Find(long organisationId, long staffId, long? noteId, long? projectId, long? contactId,
            long? invoiceId);

        /// <summary>
        /// This is the only member here that takes no organisationId.
        /// </summary>
        IList<Reminder> FindNotificationIsDue();
    }
}
