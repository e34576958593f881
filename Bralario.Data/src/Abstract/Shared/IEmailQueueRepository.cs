/*
 * Queues EmailQueueMessage items. A queue set is fetched by name, and messages are added or
 * deleted with a bool result. A message can be looked up by string id, directly or by its queue
 * message.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IEmailQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(EmailQueueMessage message);

        bool DeleteMessageFromQueue(EmailQueueMessage message);

        EmailQueueMessage GetMessageById(string id);

        EmailQueueMessage GetMessageByQueueMessage(string id);
    }
}
