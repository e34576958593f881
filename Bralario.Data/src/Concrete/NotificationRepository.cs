/*
 * Holds two table-storage repositories built on the shared base class. User notifications are
 * grouped by user name, which deletion uses as the partition key. They are read back one segment
 * at a time from a continuation id and removed in batches. Background processor notifications are
 * keyed by a slug plus a row key combined from task and parent id, and can be added, replaced,
 * looked up and removed by id.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    public class NotificationRepository : TableStorageRepository<Notification>, INotificationRepository
    {
        public NotificationRepository(CloudTable table) : base(table)
        {
        }

        public void Add(Notification notification)
        {
            base.Add(notification);
        }

        public ISegmentedList<Notification> Get(string username, string nextId, int limit)
        {
            // nextId resumes after the previous segment, and limit caps the number of items
            // returned.
            return base.Query(username).ToSegmentedList(nextId, limit);
        }

        public void DeleteAll(string userName)
        {
            base.RemoveAllByBatches(x => x.PartitionKey == userName);
        }
    }

    public class BackgroundProcessorNotificationRepository : TableStorageRepository<BackgroundProcessorNotification>, IBackgroundProcessorNotificationRepository
    {
        public BackgroundProcessorNotificationRepository(CloudTable table) : base(table)
        {
        }

        public void Add(BackgroundProcessorNotification item)
        {
            base.Add(item);
        }

        public void Update(BackgroundProcessorNotification item)
        {
            base.Set(item);
        }

        public BackgroundProcessorNotification Get(string slug, string task, string parentId)
        {
            var rowKey = RowKey.Combine(task, parentId);
            return Find(slug, rowKey);
        }

        public void Delete(string id)
        {
            Remove(id);
        }
    }
}
