/*
 * Keeps transmittal jobs on practice queues named after each message's Type. AddMessageToQueue
 * stores the ToJsonString text and always returns true. DeleteMessageFromQueue matches on that
 * exact text and passes DequeueMessage's result back.
 */
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using System;

namespace Bralario.Data.Concrete.Shared
{
    public class TransmittalQueueRepository : ITransmittalQueueRepository
    {
        private readonly IPracticeQueueContext _context;

        public TransmittalQueueRepository(IPracticeQueueContext context)
        {
            _context = context;
        }

        public bool AddMessageToQueue(TransmittalQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(TransmittalQueueMessage message)
        {
            // The message must serialize exactly as it did when queued, or the predicate matches
            // no entry.
            return GetQueue(message.Type.ToString()).DequeueMessage(s => s == message.ToJsonString());
        }

        public TransmittalQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public TransmittalQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }
    }
}
