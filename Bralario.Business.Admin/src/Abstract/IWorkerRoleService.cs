/*
 * Contract for worker role audits: filtered listing, type options as list items, creation, and
 * deletion by id and type string.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IWorkerRoleService
    {
        IList<WorkerRoleAudit> FindAll(WorkerRoleCriteria criteria);

        IList<ListItem> GetWorkerRoleTypes();

        void Create(WorkerRoleAudit workerRoleAudit);

        void Delete(string id, string type);
    }
}
