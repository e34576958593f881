/*
 * Declares an email queue: messages are added, counted by queue name and processed one at a time,
 * per queue or across all queues. SendQueueEmail takes a JobQueueType, attributes and a user typed
 * as object.
 */
using System.Collections.Generic;
using Bralario.Data.Concrete.Jobs;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Common.Abstract
{
    public interface IEmailQueueService
    {
        bool AddEmailMessageToQueue(EmailQueueMessage message);

        /// <summary>
        /// Returns int?, so the count can be absent as well as zero.
        /// </summary>
        int? GetMessageCount(string name);

        List<EmailQueueMessage> ProcessAllQueues();

        List<EmailQueueMessage> ProcessQueue(string name);

        bool ProcessQueueItem(EmailQueueMessage message);

        EmailQueueMessage ProcessQueueForDebug(EmailQueueMessage queueMessageItem);

        bool SendQueueEmail(
            JobQueueType emailType,
            IDictionary<string, object> emailAttributes,
            object currentUser,
            string template = "Staff"
            );

    }
}
