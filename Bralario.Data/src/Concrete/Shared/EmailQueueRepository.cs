/*
 * Keeps email jobs on practice queues named after each message's Type, taken from the shared queue
 * context. AddMessageToQueue stores the message's ToJsonString text and always reports true.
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

    public class EmailQueueRepository : IEmailQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public EmailQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(EmailQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(EmailQueueMessage message)
        {
            // Removal compares whole JSON strings, so any field that serializes differently from
            // the queued copy means nothing matches, and DequeueMessage's result is returned.
            return GetQueue(message.Type.ToString()).DequeueMessage(a=>a==message.ToJsonString());
        }

        public EmailQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public EmailQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }
}
