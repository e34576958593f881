/*
 * Puts document template copy messages onto storage queues and takes them off again, choosing the
 * queue by the message's Type so each type has its own queue. Messages travel as their JSON string
 * form. Deletion finds the entry to remove by comparing queued strings with the serialized
 * message, so it matches only if serialization gives the identical string.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class DocumentTemplateQueueRepository : IDocumentTemplateQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public DocumentTemplateQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(DocumentTemplateCopyQueueMessage message)
        {
            // Returns true whenever QueueMessage returns without throwing.
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(DocumentTemplateCopyQueueMessage message)
        {
            return GetQueue(message.Type.ToString()).DequeueMessage((a) => a == message.ToJsonString());
        }

        public DocumentTemplateCopyQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public DocumentTemplateCopyQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }
}
