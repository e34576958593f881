/*
 * Wraps the background processor notification repository of a table unit of work, where records
 * are looked up by slug, task and parent id. RequestCancel and Delete both fetch through Get first
 * and act only when a record comes back, so a missing record makes them do nothing. Add and Set
 * hand the given record straight to the repository.
 */
using System;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Business.Common.Abstract;

namespace Bralario.Business.Common.Concrete
{
    public class BackgroundProcessorNotificationService : IBackgroundProcessorNotificationService
    {
        /// <summary>
        /// Set by the constructor and used by every method; the constructor does not check it for
        /// null.
        /// </summary>
        private ITableUnitOfWork tableUnitOfWork;

        public BackgroundProcessorNotificationService(ITableUnitOfWork tableUnitOfWork)
        {
            this.tableUnitOfWork = tableUnitOfWork;
        }

        public BackgroundProcessorNotification Get(string slug, string task, string parentId)
        {

            return tableUnitOfWork.BackgroundProcessorNotifications.Get(slug, task, parentId);

        }

        /// <summary>
        /// Sets the cancel flag and writes the record back through Update; nothing happens when
        /// there is no matching record.
        /// </summary>
        public void RequestCancel(String slug, String task, string parentId)
        {
            var item = Get(slug, task, parentId);
            if (item != null)
            {
                item.IsCancelRequested = true;
                tableUnitOfWork.BackgroundProcessorNotifications.Update(item);
            }
        }

        public void Delete(String slug, String task, string parentId)
        {
            var item = Get(slug, task, parentId);
            // The record is deleted by its Id, so slug, task and parent id serve only to find it.
            if (item != null)
            {
                tableUnitOfWork.BackgroundProcessorNotifications.Delete(item.Id);
            }
        }

        public void Add(BackgroundProcessorNotification item)
        {
            tableUnitOfWork.BackgroundProcessorNotifications.Add(item);
            
        }
        /// <summary>
        /// Updates through the repository's Update, as RequestCancel does.
        /// </summary>
        public void Set(BackgroundProcessorNotification item)
        {
            tableUnitOfWork.BackgroundProcessorNotifications.Update(item);
        }
    }
}
