/*
 * Queues DocumentConvertQueueMessage items. A queue set is fetched by name, and messages are added
 * or deleted with a bool result. A message can be looked up by a string through GetMessageById or
 * GetMessageByQueueMessage.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract.Shared
{
    public interface IDocumentConvertQueueRepository
    {
        IQueueSet GetQueue(string name);

        bool AddMessageToQueue(DocumentConvertQueueMessage message);

        bool DeleteMessageFromQueue(DocumentConvertQueueMessage message);

        DocumentConvertQueueMessage GetMessageById(string id);

        DocumentConvertQueueMessage GetMessageByQueueMessage(string id);
    }
}
