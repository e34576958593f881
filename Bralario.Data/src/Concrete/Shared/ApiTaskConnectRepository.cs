/*
 * Ties the shared API task repository base to the ConnectQueue job queue and adds no members of
 * its own.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskConnectRepository : BaseApiTaskRepository, IApiTaskConnectRepository
    {
        /// <summary>
        /// ToString passes the enum member's name as text, so renaming ConnectQueue changes the
        /// string the base receives.
        /// </summary>
        public ApiTaskConnectRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.ConnectQueue.ToString())
        { }
    }
}
