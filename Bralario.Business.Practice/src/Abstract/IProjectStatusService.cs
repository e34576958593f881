/*
 * Declares project status lookups and edits: all statuses by criteria or by organisation, one by
 * id, a default, and statuses by billing type. It also covers the statuses available to a
 * project's stages, paging, and a single create-or-update.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Project statuses of an organisation.
    /// </summary>
    public interface IProjectStatusService
    {
        IList<ProjectStatus> GetAll(ProjectStatusCriteria criteria);
        /// <summary>
        /// forNew defaults to false.
        /// </summary>
        IList<ProjectStatus> GetAll(long organisationId, bool forNew = false);
        ProjectStatus Get(long organisationId, long id);
        /// <summary>
        /// One call both creates and updates, returning a ProjectStatus.
        /// </summary>
        ProjectStatus CreateOrUpdate(long organisationId, ProjectStatus projectStatus);
        ProjectStatus Delete(long organisationId, long id);
        /// <summary>
        /// Takes no organisation id.
        /// </summary>
        IList<ProjectStatusType> GetStatusTypesFilters();
        IPagingList<ProjectStatus> GetPaged(long organisationId, ProjectStatusCriteria criteria);
        IList<ProjectStatus> GetByBillingType(long organisationId, bool nonBilled);
        IList<ProjectStatus> GetAvailableForStages(long organisationId, long projectId);
        IList<ProjectStatus> GetAvailableForNewStages(long organisationId, long projectId);
        ProjectStatus GetDefault(long organisationId);
    }
}
