using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    /// <summary>
    /// Queues TransmittalQueueMessage items. A queue set is fetched by name, and messages are added
    /// or deleted with a bool result. A message can be looked up by string id, directly or by its
    /// queue message.
    /// </summary>
    public interface ITransmittalQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(TransmittalQueueMessage message);


        bool DeleteMessageFromQueue(TransmittalQueueMessage message);

        TransmittalQueueMessage GetMessageById(string id);

        TransmittalQueueMessage GetMessageByQueueMessage(string id);
    }
}
