/*
 * Points the shared API task repository base at the ImportsQueue job queue and adds no further
 * members.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskImportsRepository : BaseApiTaskRepository, IApiTaskImportsRepository
    {
        /// <summary>
        /// The queue name comes from the enum member's name, so renaming ImportsQueue changes the
        /// string the base is given.
        /// </summary>
        public ApiTaskImportsRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.ImportsQueue.ToString())
        { }
    }
}
