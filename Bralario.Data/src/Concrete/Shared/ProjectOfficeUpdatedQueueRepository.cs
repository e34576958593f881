/*
 * Sends project-office-updated notices to one fixed practice queue. Messages are stored as their
 * ToJsonString text, and DeleteMessageFromQueue removes an entry only if its text equals that JSON
 * exactly.
 */
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ProjectOfficeUpdatedQueueRepository : IProjectOfficeUpdatedQueueRepository
    {
        private readonly IPracticeQueueContext _context;
        /// <summary>
        /// The name is computed once per instance from the ProjectOfficeUpdated job type, and
        /// GetQueue resolves the queue set from it on every call.
        /// </summary>
        private readonly string QueueName = JobQueueType.ProjectOfficeUpdated.ToString();

        public ProjectOfficeUpdatedQueueRepository(IPracticeQueueContext context)
        {
            _context = context;
        }

        public bool AddMessageToQueue(ProjectOfficeUpdatedQueueMessage message)
        {
            GetQueue().QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(ProjectOfficeUpdatedQueueMessage message)
        {
            return GetQueue().DequeueMessage(s => s == message.ToJsonString());
        }

        public IQueueSet GetQueue()
        {
            return _context.QueueSet(QueueName);
        }
    }
}
