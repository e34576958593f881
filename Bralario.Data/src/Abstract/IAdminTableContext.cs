/*
 * Table context that adds one table set of WorkerRoleAuditRow entries to ITableContext.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IAdminTableContext : ITableContext
    {
        ITableSet<WorkerRoleAuditRow> WorkerRoleAuditSet { get; }
    }
}
