/*
 * Stores and reads worker role audit rows in a table set, partitioned by the audit's type text and
 * keyed by its Key. FindAll turns an optional numeric type id into that text through the fixed
 * type list, then filters names in memory. Create writes a row, and Delete finds one by partition
 * and row key before removing it.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Business.Admin.Concrete
{
    public class WorkerRoleService : BaseService, IWorkerRoleService
    {
        /// <summary>
        /// The same table context passed to the base constructor, kept here for access to
        /// WorkerRoleAuditSet.
        /// </summary>
        private readonly IAdminTableContext _table;

        public WorkerRoleService(ICurrentUser currentUser, IAdminTableContext table) : base(currentUser, table)
        {
            _table = table;
        }

        public IList<WorkerRoleAudit> FindAll(WorkerRoleCriteria criteria)
        {

            IList<WorkerRoleAuditRow> workerRoleAudits;

            if (criteria.TypeId.HasValue)
            {
                // Type id 2 resolves to "TEST1", which becomes the partition filter, so only rows
                // whose PartitionKey is TEST1 load.
                var partitionKey = PartitionKeyFilter.Default(GetWorkerRoleType(criteria.TypeId.Value));
                workerRoleAudits = _table.WorkerRoleAuditSet.GetAll(partitionKey);
            }
            else
            {
                workerRoleAudits = _table.WorkerRoleAuditSet.GetAll();
            }

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // Search runs after rows are loaded, lower-casing both sides, so "test" matches a
                // name containing "Test".
                workerRoleAudits = workerRoleAudits.Where(x => x.Name.ToLower().Contains(criteria.Search.ToLower())).ToList();
            }



            return WorkerRoleAudit.Map(workerRoleAudits);
        }

        public void Create(WorkerRoleAudit item)
        {
            _table.WorkerRoleAuditSet.Create(entity =>
                {
                    // The type text is the partition key, which is what FindAll filters on and
                    // Delete looks up by.
                    entity.PartitionKey = item.Type;
                    entity.RowKey = item.Key;
                    entity.Key = item.Key;
                    entity.Name = item.Name;
                    entity.Date = item.Date;
                    entity.Duration = item.Duration;
                    entity.IsError = item.IsError;
                    entity.Type = item.Type;
                    // Fourteen digits, year first down to seconds, so string order matches time
                    // order.
                    entity.FormattedDate = item.Date.ToString("yyyyMMddHHmmss");
                    entity.Message = item.Message;
                }
            );
        }

        public void Delete(string id, string type)
        {
            // Arguments go type first, then id, matching Create's PartitionKey from Type and
            // RowKey from Key.
            WorkerRoleAuditRow currentWorkRole = _table.WorkerRoleAuditSet.Find(type, id);

            _table.WorkerRoleAuditSet.Delete(currentWorkRole);
        }

        public IList<ListItem> GetWorkerRoleTypes()
        {
            return new List<ListItem>()
            {
                new ListItem() {  Text = "TEST", Value = 1},
                new ListItem() {  Text = "TEST1", Value = 2},
            };
        }
        
        private string GetWorkerRoleType(long typeId)
        {
            // Only ids 1 and 2 have entries in the fixed list.
            return GetWorkerRoleTypes().SingleOrDefault(x => x.Value == typeId).Text;
        }

    }
}
