/*
 * Declares a single paged query of project status changes for an organisation, filtered by a
 * StatusChangeCriteria.
 */
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models.Projects;

namespace Bralario.Business.Practice.Abstract.Projects
{
    public interface IProjectStatusChangeService
    {
        IPagingList<ProjectStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria);
    }
}
