/*
 * Queues OnBoardingQueueMessage items. A queue set is fetched by name, and messages are added or
 * deleted with a bool result. A message can be looked up by string id, directly or by its queue
 * message.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IOnBoardingQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(OnBoardingQueueMessage message);

        bool DeleteMessageFromQueue(OnBoardingQueueMessage message);

        OnBoardingQueueMessage GetMessageById(string id);

        OnBoardingQueueMessage GetMessageByQueueMessage(string id);
    }
}
