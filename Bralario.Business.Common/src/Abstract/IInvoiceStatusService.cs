/*
 * Declares a single mapping from a SubscriptionPaymentHeader invoice to its AccountInvoiceStatus
 * term.
 */
using Bralario.Models;

namespace Bralario.Business.Common.Abstract
{
    public interface IInvoiceStatusService
    {
        AccountInvoiceStatus GetInvoiceTerm(SubscriptionPaymentHeader invoice);
    }
}
