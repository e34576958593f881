/*
 * Gives the shared API task repository base the RecalcStageQueue job queue name and adds no other
 * behaviour.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskRecalcStageForecastRepository : BaseApiTaskRepository, IApiTaskRecalcStageForecastRepository
    {
        /// <summary>
        /// The unit of work, current user and queue context are forwarded untouched. The fourth
        /// argument is the enum member's name as text.
        /// </summary>
        public ApiTaskRecalcStageForecastRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.RecalcStageQueue.ToString())
        { }
    }
}
