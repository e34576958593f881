/*
 * Declares a log of sent notifications keyed by the username string alone, with no organisationId.
 */
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface ISentNotificationLogRepository
    {
        SentNotificationLog Get(string username);
        /// <summary>
        /// The callback receives the SentNotificationLog being created for that username.
        /// </summary>
        SentNotificationLog Create(string username, Action<SentNotificationLog> created);
        void Remove(string username);
    }
}
