/*
 * Declares a single paged query of stage status changes for an organisation, filtered by the same
 * StatusChangeCriteria type.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Projects;

namespace Bralario.Business.Practice.Abstract.Projects
{
    public interface IStageStatusChangeService
    {
        IPagingList<StageStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria);
    }
}
