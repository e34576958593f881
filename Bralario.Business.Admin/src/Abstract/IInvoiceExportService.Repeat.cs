/*
 * Contract with a single call that exports all invoices, taking no arguments.
 */
using Bralario.Business.Common.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
   public interface IInvoiceExportService
    {
        void ExportAllInvoices();
    }
}
