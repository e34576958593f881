namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of an invoice stage that the invoice calculator reads and rewrites.
    /// </summary>
    public interface IInvoiceStageCalculation
    {
    }
}
