/*
 * Contract for a service with one parameterless call that exports all invoices.
 */
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Admin.Abstract
{
    public interface IInvoiceExportService : IService<IInvoiceExportService>
    {
        void ExportAllInvoices();
        
    }
}
