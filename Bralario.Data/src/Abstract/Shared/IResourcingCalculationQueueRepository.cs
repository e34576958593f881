using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    /// <summary>
    /// Queues ResourceCalculationQueueMessage items. A queue set is fetched by name, and messages
    /// are added or deleted with a bool result. A message can be looked up by a string through
    /// GetMessageById or GetMessageByQueueMessage.
    /// </summary>
    public interface IResourcingCalculationQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(ResourceCalculationQueueMessage message);

        bool DeleteMessageFromQueue(ResourceCalculationQueueMessage message);

        ResourceCalculationQueueMessage GetMessageById(string id);

        ResourceCalculationQueueMessage GetMessageByQueueMessage(string id);
    }
}
