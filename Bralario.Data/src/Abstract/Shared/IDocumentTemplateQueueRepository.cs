/*
 * Queues DocumentTemplateCopyQueueMessage items. A queue set is fetched by name, and messages are
 * added or deleted with a bool result. A message can be looked up by a string through
 * GetMessageById or GetMessageByQueueMessage.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IDocumentTemplateQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(DocumentTemplateCopyQueueMessage message);

        bool DeleteMessageFromQueue(DocumentTemplateCopyQueueMessage message);

        DocumentTemplateCopyQueueMessage GetMessageById(string id);

        DocumentTemplateCopyQueueMessage GetMessageByQueueMessage(string id);
    }
}
