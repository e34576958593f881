namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The fields of an invoice stage that the invoice calculator reads and rewrites: the stage's
    /// own totals (Total*), the amounts it rebuilds from them and from the credits, write-offs and
    /// fee returns raised against the same stage, and the balances it spreads over the
    /// transactions.
    /// </summary>
    public interface IInvoiceStageCalculation
    {
        long Id { get; }
        long InvoiceId { get; }
        long StageId { get; }
        long FeeTypeId { get; }
        int? PrebillingOption { get; }
        decimal InvoicedPercent { get; }
        decimal TotalExTax { get; }
        decimal TotalTax { get; }
        decimal TotalIncTax { get; }
        decimal AmountInvoicedPercent { get; set; }
        decimal InvoiceTotalExTax { get; set; }
        decimal InvoiceTotalTax { get; set; }
        decimal InvoiceTotalIncTax { get; set; }
        decimal AmountExTax { get; set; }
        decimal AmountTax { get; set; }
        decimal AmountIncTax { get; set; }
        decimal AdjustedAmountExTax { get; set; }
        decimal AdjustedAmountTax { get; set; }
        decimal AdjustedAmountIncTax { get; set; }
        decimal RevenueTotalExTax { get; set; }
        decimal RevenueTotalTax { get; set; }
        decimal RevenueTotalIncTax { get; set; }
        decimal NetInvoiceTotalExTax { get; set; }
        decimal NetInvoiceTotalTax { get; set; }
        decimal NetInvoiceTotalIncTax { get; set; }
        decimal CreditReturningFeeTotalExTax { get; set; }
        decimal CreditReturningFeeTotalTax { get; set; }
        decimal CreditReturningFeeTotalIncTax { get; set; }
        decimal CreditTotalExTax { get; set; }
        decimal CreditTotalTax { get; set; }
        decimal CreditTotalIncTax { get; set; }
        decimal CreditsExTax { get; set; }
        decimal CreditsTax { get; set; }
        decimal CreditsIncTax { get; set; }
        decimal InvoiceWriteOffExTax { get; set; }
        decimal InvoiceWriteOffTax { get; set; }
        decimal InvoiceWriteOffIncTax { get; set; }
        decimal AmountTransactionBalance { get; set; }
        decimal AmountTransactionNetInvoiceBalance { get; set; }
    }
}
