/*
 * Queues ProjectOfficeUpdatedQueueMessage items. Unlike the other queue repositories, GetQueue
 * takes no name and there is no lookup by id: messages are only added or deleted, each with a bool
 * result.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IProjectOfficeUpdatedQueueRepository
    {
        IQueueSet GetQueue();

        bool AddMessageToQueue(ProjectOfficeUpdatedQueueMessage message);

        bool DeleteMessageFromQueue(ProjectOfficeUpdatedQueueMessage message);
    }
}
