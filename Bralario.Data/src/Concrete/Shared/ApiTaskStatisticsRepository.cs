/*
 * Binds the shared API task repository base to the Statistics job queue and adds no members of its
 * own.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskStatisticsRepository : BaseApiTaskRepository, IApiTaskStatisticsRepository
    {
        /// <summary>
        /// Statistics is the only member here without the Queue suffix, so the string passed is
        /// exactly "Statistics".
        /// </summary>
        public ApiTaskStatisticsRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.Statistics.ToString())
        { }
    }
}
