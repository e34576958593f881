namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of a credit document (a credit, write-off, fee return or reversal against an
    /// invoice) that the invoice calculator reads to tell which totals its stages go to.
    /// </summary>
    public interface IInvoiceCalculation
    {
        string InvoiceType { get; }
        string ReverseType { get; }
    }
}
