/*
 * Declares a queue of Outlook attachment messages with the same shape as the on-boarding queue. A
 * message can be added, a named queue counted, and one item, one queue or all queues processed.
 * The queue-level process calls return lists of messages.
 */
using System.Collections.Generic;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Queue of Outlook attachments and its processing.
    /// </summary>
    public interface IOutlookAttachmentQueueService
    {
        bool AddOutlookAttachmentMessageToQueue(OutlookAttachmentQueueMessage message);
        /// <summary>
        /// The count is nullable, so a missing value has to be handled.
        /// </summary>
        int? GetMessageCount(string name);
        /// <summary>
        /// Takes one message and returns one message.
        /// </summary>
        OutlookAttachmentQueueMessage ProcessQueueForDebug(OutlookAttachmentQueueMessage queueMessageItem);
        List<OutlookAttachmentQueueMessage> ProcessAllQueues();
        List<OutlookAttachmentQueueMessage> ProcessQueue(string name);
        bool ProcessQueueItem(OutlookAttachmentQueueMessage message);
    }
}
