/*
 * Declares operations on BackgroundProcessorNotification records that are keyed by a slug, task
 * and parentId triple; Add and Set take whole items instead.
 */
using Bralario.Models;

namespace Bralario.Business.Common.Abstract
{
    public interface IBackgroundProcessorNotificationService
    {
        BackgroundProcessorNotification Get(string slug, string task, string parentId);
        void Add(BackgroundProcessorNotification item);
        void Set(BackgroundProcessorNotification item);
        void RequestCancel(string slug, string task, string parentId);
        void Delete(string slug, string task, string parentId);
    }
}
