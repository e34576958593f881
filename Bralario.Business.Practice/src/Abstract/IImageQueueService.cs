/*
 * Declares queue handling for ImageQueueMessage values: adding a message, counting a named queue,
 * and processing every queue, one named queue, one item, or one item for debugging.
 */
using System.Collections.Generic;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImageQueueService
    {
        bool AddImageMessageToQueue(ImageQueueMessage message);
        /// <summary>
        /// The count is a nullable int, so callers must handle a null result.
        /// </summary>
        int? GetMessageCount(string name);
        List<ImageQueueMessage> ProcessAllQueues();
        List<ImageQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(ImageQueueMessage message);
        ImageQueueMessage ProcessQueueForDebug(ImageQueueMessage queueMessageItem);
    }
}
