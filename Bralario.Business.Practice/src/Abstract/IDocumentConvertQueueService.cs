/*
 * Declares a queue of document conversion messages: adding a message, counting by queue name,
 * processing one queue or all, processing single items, and a debug path that takes and returns
 * one message.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentConvertQueueService
    {
        bool AddDocumentConvertMessageToQueue(DocumentConvertQueueMessage message);
        int? GetMessageCount(string name);
        List<DocumentConvertQueueMessage> ProcessAllQueues();
        List<DocumentConvertQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(DocumentConvertQueueMessage message);
        DocumentConvertQueueMessage ProcessQueueForDebug(DocumentConvertQueueMessage queueMessageItem);
    }
}
