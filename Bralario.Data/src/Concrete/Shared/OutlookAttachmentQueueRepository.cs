/*
 * Queues Outlook attachment jobs, one practice queue per message Type name, from the shared queue
 * context. Each message is stored as its ToJsonString text, and AddMessageToQueue returns true
 * whatever the queue does.
 */
namespace Bralario.Data.Concrete.Shared
{
    using Bralario.Data.Abstract;
    using Bralario.Data.Abstract.Shared;
    using Bralario.Data.Concrete.Jobs;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Models;
    using System;

    public class OutlookAttachmentQueueRepository : IOutlookAttachmentQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public OutlookAttachmentQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(OutlookAttachmentQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(OutlookAttachmentQueueMessage message)
        {
            // DequeueMessage looks for an entry equal to this message's serialized JSON, so
            // deletion succeeds only for a message that serializes exactly as it did when queued.
            // The result is passed through.
            return GetQueue(message.Type.ToString()).DequeueMessage(a=>a==message.ToJsonString());
        }

        public OutlookAttachmentQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public OutlookAttachmentQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }

}
