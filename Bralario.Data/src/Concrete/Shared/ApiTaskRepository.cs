/*
 * Binds the shared API task repository base to the PracticeQueue job queue and adds nothing beyond
 * the constructor.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskRepository : BaseApiTaskRepository, IApiTaskRepository
    {
        /// <summary>
        /// Unlike the sibling repositories, this one uses PracticeQueue. The other three arguments
        /// pass straight to the base.
        /// </summary>
        public ApiTaskRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.PracticeQueue.ToString())
        { }
    }
}
