/*
 * Queues OutlookAttachmentQueueMessage items. A queue set is fetched by name, and messages are
 * added or deleted with a bool result. A message can be looked up by string id through either
 * lookup method.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IOutlookAttachmentQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(OutlookAttachmentQueueMessage message);

        bool DeleteMessageFromQueue(OutlookAttachmentQueueMessage message);

        OutlookAttachmentQueueMessage GetMessageById(string id);

        OutlookAttachmentQueueMessage GetMessageByQueueMessage(string id);
    }
}
