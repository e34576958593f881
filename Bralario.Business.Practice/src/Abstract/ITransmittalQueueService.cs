/*
 * Declares a message queue for transmittals: enqueueing a message, counting messages in a named
 * queue, and processing one named queue, all queues, a single item or a debug item.
 */
using Bralario.Data.Concrete.Jobs;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransmittalQueueService
    {
        bool AddTransmittalMessageToQueue(TransmittalQueueMessage message);
        /// <summary>
        /// The count is nullable, so callers must handle a null result.
        /// </summary>
        int? GetMessageCount(string name);
        List<TransmittalQueueMessage> ProcessQueue(string name);
        List<TransmittalQueueMessage> ProcessAllQueues();
        bool ProcessQueueItem(TransmittalQueueMessage message);
        TransmittalQueueMessage ProcessQueueForDebug(TransmittalQueueMessage queueMessageItem);
    }
}
