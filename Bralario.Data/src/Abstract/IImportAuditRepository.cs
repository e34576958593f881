/*
 * Declares an append-and-read log of ImportAudit records per organisation: records are added one
 * at a time, and read either in full or filtered by criteria.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IImportAuditRepository
    {
        void Add(ImportAudit auditRecord);
        IList<ImportAudit> All(long organisationId);
        IList<ImportAudit> GetAuditsByCriteria(long organisationId, ImportAuditCriteria criteria);
    }
}
