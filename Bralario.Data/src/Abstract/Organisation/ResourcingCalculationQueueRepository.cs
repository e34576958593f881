/*
 * Puts resourcing calculation messages on queues chosen by message type. The Type string of each
 * message names a queue set from the practice queue context, and the message goes onto it as its
 * JSON string. Removing a message matches queued entries against that same JSON string, so the
 * message has to serialise to exactly the same text to be found.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Data.Abstract.Shared;
using Bralario.Infrastructure;
using System.Data.Entity;
using System;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Data.Abstract
{
    public class ResourcingCalculationQueueRepository : IResourcingCalculationQueueRepository
    {
        IPracticeQueueContext _context;

        public ResourcingCalculationQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        /// <summary>
        /// Returns true once QueueMessage returns; an exception from the queue propagates to the
        /// caller.
        /// </summary>
        public bool AddMessageToQueue(ResourceCalculationQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(ResourceCalculationQueueMessage message)
        {
            // The predicate compares each queued value with the message's JSON, and
            // DequeueMessage's bool result is returned as it is.
            return GetQueue(message.Type.ToString()).DequeueMessage(a => a == message.ToJsonString());
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public ResourceCalculationQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public ResourceCalculationQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }
}
