/*
 * Exposes named Azure storage queues for feedback, invitation emails and outgoing email jobs,
 * resolved by the QueueContext base from the storage and ESB connection string names.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Microsoft.WindowsAzure.Storage.Queue;

namespace Bralario.Data.Concrete
{
    public class PracticeQueueContext : QueueContext, IPracticeQueueContext
    {
        public PracticeQueueContext(IAzureRM azureRM) : base(azureRM, "StorageConnectionString", "ESBConnectionString")
        {
        }

        public IQueueSet Feedback => QueueSet("Feedback");
        public IQueueSet InvitationEmails => QueueSet("InvitationEmails");
        /// <summary>
        /// The queue name is the enum member's name, so renaming a JobQueueType value points to a
        /// different queue.
        /// </summary>
        public IQueueSet OutgoingEmailsQueue(WellKnownConstants.JobQueueType type) => QueueSet(type.ToString());
    }
}
