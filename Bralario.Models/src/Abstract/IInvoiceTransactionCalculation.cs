namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of a transaction that the invoice calculator reads and rewrites when it spreads
    /// an invoice stage over its transactions: the draft and final invoice figures, the revenue
    /// they give, and the locks that keep figures a user has set by hand.
    /// </summary>
    public interface IInvoiceTransactionCalculation
    {
        long Id { get; }
        long StageId { get; }
        int TransactionTypeId { get; }
        long StatusId { get; }
        bool PreBillOffset { get; }
        decimal ValueTotal { get; }
        decimal ProRataRatio { get; set; }

        bool DraftInvoiceLocked { get; set; }
        decimal DraftInvoiceUnits { get; }
        decimal DraftInvoiceValue { get; set; }
        decimal DraftInvoiceValueTotal { get; set; }
        decimal DraftInvoiceOriginalValueTotal { get; }
        decimal DraftInvoiceTotalExTax { get; set; }

        bool InvoiceLocked { get; set; }
        decimal InvoiceUnits { get; }
        decimal InvoiceValue { get; set; }
        decimal InvoiceValueTotal { get; set; }
        decimal InvoiceOriginalValueTotal { get; }
        decimal InvoiceTotalExTax { get; set; }

        decimal NetInvoiceExTax { get; set; }
        decimal NetInvoiceTotalExTax { get; set; }
        decimal RevenueExTax { get; set; }
        decimal RevenueTotalExTax { get; set; }
        decimal RevenueMarkupExTax { get; set; }
    }
}
