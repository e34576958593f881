/*
 * Gives admin code one table of WorkerRoleAuditRow items, with a registered creator that fills
 * each row's table keys from its own fields.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class AdminTableContext : TableContext, IAdminTableContext
    {
        public AdminTableContext()
            : base("StorageConnectionString")
        {
        }

        protected override void RegisterCreators()
        {
            // Rows with the same Type share a partition, and each Type plus Key pair must be
            // unique, since table storage identifies an entity by PartitionKey and RowKey.
            RegisterCreator<WorkerRoleAuditRow>(item =>
            {
                item.PartitionKey = item.Type;
                item.RowKey = item.Key;
            });
        }

        public Infrastructure.Abstract.ITableSet<Models.WorkerRoleAuditRow> WorkerRoleAuditSet
        {
            get
            {
                // The set is looked up by this exact table name on every read.
                return this.TableSet<WorkerRoleAuditRow>("WorkerRoleAuditV5");
            }
        }
    }
}
