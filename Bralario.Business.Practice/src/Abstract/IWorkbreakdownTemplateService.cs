/*
 * Declares paged and full listing, lookup by id, create, update and delete of work breakdown
 * templates for an organisation. It also deletes a child item identified by id and a templateType
 * string. CopyToProject takes only organisation and project ids, with no template id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IWorkbreakdownTemplateService
    {
        IPagingList<WorkbreakdownTemplate> GetPaged(long organisationId, FilterCriteria criteria);

        IList<WorkbreakdownTemplate> GetAll(long organisationId);

        WorkbreakdownTemplate GetById(long organisationId, long id);

        WorkbreakdownTemplate Create(WorkbreakdownTemplate template);

        WorkbreakdownTemplate Update(long organisationId, WorkbreakdownTemplate template);

        void Delete(long organisationId, long id);

        void DeleteChildItem(long organisationId, long id, string templateType);

        void CopyToProject(long organisationId, long projectId);
    }
}
