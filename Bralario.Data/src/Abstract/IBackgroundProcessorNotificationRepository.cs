/*
 * Stores background processor notifications: add, update, delete by string id, and fetch one by
 * slug, task name and parent id.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IBackgroundProcessorNotificationRepository
    {
        void Add(BackgroundProcessorNotification item);
        void Update(BackgroundProcessorNotification item);
        BackgroundProcessorNotification Get(string slug, string task, string parentId);
        void Delete(string id);
    }
}
