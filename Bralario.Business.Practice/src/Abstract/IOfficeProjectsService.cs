/*
 * Declares office projects as Project records: paging with optional tags, reads, creation from an
 * optional template id, updates and deletion. It also covers type list items and paged audit
 * history.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Office (internal) projects of an organisation.
    /// </summary>
    public interface IOfficeProjectsService
    {
        IPagingList<Project> GetPaged(long organisationId, ProjectCriteria criteria, bool IncludeTags = false);
        Project GetById(long organisationId, long id);
        /// <summary>
        /// Create and Update take no organisation id argument. Update also takes a manager id, and
        /// its tags arrive as a single string.
        /// </summary>
        Project Create(Project project, string projectTemplateId = null);
        IList<ListItem> GetOfficeProjectTypeItems(long organisationId);
        void Delete(long organisationId, long id);
        Project Update(Project project, long managerId, string tags);
        /// <summary>
        /// Audits are paged per project with generic filter criteria.
        /// </summary>
        IPagingList<ProjectAudit> GetPagedAudits(long organisationId, long projectId, FilterCriteria criteria);
    }
}
