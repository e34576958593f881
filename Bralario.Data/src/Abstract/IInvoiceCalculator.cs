/*
 * Declares a single Calculate step that takes an InvoiceCalculatorData and returns one of the same
 * type.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceCalculator
    {
        InvoiceCalculatorData Calculate(InvoiceCalculatorData data);
    }
}
