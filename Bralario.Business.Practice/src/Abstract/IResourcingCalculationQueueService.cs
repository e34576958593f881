/*
 * Declares queueing for ResourceCalculationQueueMessage items. Adding a message reports success as
 * a bool, GetMessageCount returns a nullable int for a named queue, and ProcessQueue and
 * ProcessAllQueues return the handled messages as lists.
 */
using Bralario.Data.Concrete.Jobs;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IResourcingCalculationQueueService
    {
        bool AddResourceCalcMessageToQueue(ResourceCalculationQueueMessage message);

        int? GetMessageCount(string name);

        List<ResourceCalculationQueueMessage> ProcessAllQueues();

        List<ResourceCalculationQueueMessage> ProcessQueue(string name);

        bool ProcessQueueItem(ResourceCalculationQueueMessage message);

        bool CalculateResourcingOnBoarding(long organisationId);

        /// <summary>
        /// Takes one message and returns one message, rather than a list like the other processing
        /// methods.
        /// </summary>
        ResourceCalculationQueueMessage ProcessQueueForDebug(ResourceCalculationQueueMessage queueMessageItem);
    }
}
