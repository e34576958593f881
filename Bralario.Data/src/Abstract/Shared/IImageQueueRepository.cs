/*
 * Queues ImageQueueMessage items. A queue set is fetched by name, and messages are added or
 * deleted with a bool result. A message can be looked up by string id, directly or by its queue
 * message.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IImageQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(ImageQueueMessage message);

       
        bool DeleteMessageFromQueue(ImageQueueMessage message);

        ImageQueueMessage GetMessageById(string id);

        ImageQueueMessage GetMessageByQueueMessage(string id);
    }
}
