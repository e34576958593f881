namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of an invoice payment that the invoice calculator reads.
    /// </summary>
    public interface IInvoicePaymentCalculation
    {
        long InvoiceId { get; }
        decimal AmountIncTax { get; }
    }
}
