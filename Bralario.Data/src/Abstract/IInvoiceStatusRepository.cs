/*
 * Declares read-only access to InvoiceStatus values, not scoped by organisation, including a
 * default entry.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceStatusRepository
    {
        List<InvoiceStatus> GetAll();
        InvoiceStatus GetById(long id);
        InvoiceStatus GetDefault();
    }
}
