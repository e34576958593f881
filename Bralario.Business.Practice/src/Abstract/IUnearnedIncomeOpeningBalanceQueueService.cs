/*
 * Declares a queue for unearned income opening balance messages, shaped like the transmittal
 * queue: enqueue, count a named queue, process all queues or one named queue, process a single
 * item, or process one for debugging.
 */
using Bralario.Data.Concrete.Jobs;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IUnearnedIncomeOpeningBalanceQueueService
    {
        bool AddUnearnedIncomceOpeningBalanceMessageToQueue(UnearnedIncomeOpeningBalanceQueueMessage message);
        /// <summary>
        /// The count is nullable, so callers must handle a null result.
        /// </summary>
        int? GetMessageCount(string name);
        List<UnearnedIncomeOpeningBalanceQueueMessage> ProcessAllQueues();
        List<UnearnedIncomeOpeningBalanceQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(UnearnedIncomeOpeningBalanceQueueMessage message);
        UnearnedIncomeOpeningBalanceQueueMessage ProcessQueueForDebug(UnearnedIncomeOpeningBalanceQueueMessage queueMessageItem);
    }
}
