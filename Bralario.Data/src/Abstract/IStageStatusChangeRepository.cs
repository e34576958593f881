/*
 * Declares storage of stage status changes: lookup by id, creation, and paging by
 * StatusChangeCriteria.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Projects;

namespace Bralario.Data.Abstract
{
    public interface IStageStatusChangeRepository
    {
        StageStatusChange GetById(long organisationId, long id);
        /// <summary>
        /// Takes organisationId separately from the StageStatusChange passed in.
        /// </summary>
        StageStatusChange Create(long organisationId,StageStatusChange StageStatusChange);
        IPagingList<StageStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria);
    }
}
