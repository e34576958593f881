/*
 * Routes the shared API task repository base to the ReportsQueue job queue. Everything else comes
 * from the base class.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskReportsRepository : BaseApiTaskRepository, IApiTaskReportsRepository
    {
        /// <summary>
        /// ToString on the enum gives the member name, so the queue string follows any rename of
        /// ReportsQueue.
        /// </summary>
        public ApiTaskReportsRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.ReportsQueue.ToString())
        { }
    }
}
