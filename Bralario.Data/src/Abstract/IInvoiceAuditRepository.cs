/*
 * Declares create, read, update and delete for InvoiceAudit records. Audits are keyed by a string
 * id, while GetAllByInvoiceId looks them up by the long invoice id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceAuditRepository
    {
        IList<InvoiceAudit> GetAllByInvoiceId(long invoiceId);
        InvoiceAudit Get(string id);
        void Create(InvoiceAudit audit);
        void Update(InvoiceAudit audit);
        void Delete(string id);
    }
}
