/*
 * Declares a queue of on-boarding job messages. Messages are added, counted by queue name, and
 * processed one item, one named queue or all queues at a time.
 */
using System.Collections.Generic;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Queue of on-boarding jobs and its processing.
    /// </summary>
    public interface IOnBoardingQueueService
    {
        bool AddOnBoardingMessageToQueue(OnBoardingQueueMessage message);
        /// <summary>
        /// The count is nullable, so a caller has to handle a missing value.
        /// </summary>
        int? GetMessageCount(string name);
        OnBoardingQueueMessage ProcessQueueForDebug(OnBoardingQueueMessage queueMessageItem);
        List<OnBoardingQueueMessage> ProcessAllQueues();
        List<OnBoardingQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(OnBoardingQueueMessage message);
    }
}
