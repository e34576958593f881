/*
 * Declares charge and revenue markup calculations over a transaction charge or an invoice
 * transaction calculation object; each method returns void.
 */
using Bralario.Models.Abstract;

namespace Bralario.Data.Abstract
{
    public interface ITransactionChargeCalculator
    {
        void Calculate(ITransactionCharge transaction);
        void CalculateRevenueMarkup(Models.Abstract.ITransactionCharge transaction);
        void CalculateRevenueMarkupFromInvoice(IInvoiceTransactionCalculation transaction);
    }
}
