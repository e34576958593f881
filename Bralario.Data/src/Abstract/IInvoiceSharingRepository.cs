/*
 * Declares storage for InvoiceSharing records keyed by organisation and invoice. One Get overload
 * narrows the lookup to a single contact.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceSharingRepository
    {
        IList<InvoiceSharing> Get(long organisationId, long invoiceId);
        InvoiceSharing Get(long organisationId, long invoiceId, long contactId);
        InvoiceSharing GetById(long organisationId, long id);
        InvoiceSharing Create(InvoiceSharing newRecord);
        /// <summary>
        /// Delete takes an invoiceId, not a sharing id like GetById does.
        /// </summary>
        void Delete(long organisationId, long invoiceId);
    }
}
