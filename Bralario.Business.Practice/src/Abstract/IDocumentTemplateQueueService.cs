/*
 * Declares the template-copy queue: the same add, count, process-all, process-one, single-item and
 * debug operations as the conversion queue, but carrying DocumentTemplateCopyQueueMessage.
 */
using Bralario.Data.Concrete.Jobs;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentTemplateQueueService
    {
        bool AddDocumentTemplateMessageToQueue(DocumentTemplateCopyQueueMessage message);
        int? GetMessageCount(string name);
        List<DocumentTemplateCopyQueueMessage> ProcessAllQueues();
        List<DocumentTemplateCopyQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(DocumentTemplateCopyQueueMessage message);
        DocumentTemplateCopyQueueMessage ProcessQueueForDebug(DocumentTemplateCopyQueueMessage queueMessageItem);
    }
}
