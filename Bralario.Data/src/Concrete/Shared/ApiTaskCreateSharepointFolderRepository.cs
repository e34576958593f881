/*
 * Binds the shared API task repository base to the SharepointCreateFolderQueue job queue and adds
 * nothing beyond this constructor.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Shared
{
    public class ApiTaskCreateSharepointFolderRepository : BaseApiTaskRepository, IApiTaskCreateSharepointFolderRepository
    {
        /// <summary>
        /// All three dependencies go to the base unchanged. Only the queue name, which is the enum
        /// member's name as text, differs between these repositories.
        /// </summary>
        public ApiTaskCreateSharepointFolderRepository(
            IDatabaseUnitOfWork databaseUnitOfWork,
            ICurrentUser currentUser,
            IPracticeQueueContext queueContext)
            : base(databaseUnitOfWork, currentUser, queueContext, JobQueueType.SharepointCreateFolderQueue.ToString())
        { }
    }
}
