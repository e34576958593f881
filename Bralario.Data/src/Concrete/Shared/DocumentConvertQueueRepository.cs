/*
 * Stores document-conversion requests on practice queues, one queue per message type. The string
 * name of Type picks the queue set from the shared context. AddMessageToQueue pushes the message's
 * ToJsonString form and always returns true. DeleteMessageFromQueue returns DequeueMessage's
 * result for a predicate of exact string equality with that JSON. It therefore matches only an
 * entry that serialized to exactly the same text when queued.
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

    public class DocumentConvertQueueRepository : IDocumentConvertQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public DocumentConvertQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(DocumentConvertQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }


        public bool DeleteMessageFromQueue(DocumentConvertQueueMessage message)
        {
            return GetQueue(message.Type.ToString()).DequeueMessage(a => a == message.ToJsonString());
        }

        public DocumentConvertQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public DocumentConvertQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }
}
