/*
 * Stores invoice audit entries in an Azure storage table through the TableStorageRepository base,
 * listing them per invoice and reading, writing or removing single entries by string id.
 */
using System;
using Bralario.Models;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Extensions;

namespace Bralario.Data.Concrete
{
    public class InvoiceAuditRepository : TableStorageRepository<InvoiceAudit>, IInvoiceAuditRepository
    {
        public InvoiceAuditRepository(CloudTable table) : base(table) { }

        public IList<InvoiceAudit> GetAllByInvoiceId(long invoiceId)
        {
            return Query(invoiceId).ToList();               
        }
        
        public InvoiceAudit Get(string id)
        {
            return FindByUniqueId(id);
        }

        public void Create(InvoiceAudit audit)
        {
            // Create always stamps the time in UTC, replacing any value the caller set.
            audit.AuditDateTime = DateTime.UtcNow;

            Add(audit);
        }


        public void Update(InvoiceAudit audit)
        {
            Set(audit);
        }

        public void Delete(string id)
        {
            Remove(id);
        }
    }
}
