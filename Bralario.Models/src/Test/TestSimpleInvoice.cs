/*
 * Turns an Invoice into a flat object of invoice figures and a few text fields through Convert,
 * which leaves the work to CopyToNew from Bralario.Infrastructure. The class holds only strings
 * and decimals, so the result carries no navigation objects or collections from the invoice. The
 * amounts come in ex tax, inc tax and tax groups for amounts, credits, write-offs, totals, revenue
 * and adjustments.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Test
{
    public class TestSimpleInvoice
    {
        public string InvoiceType { get; set; }
        public string ReverseType { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Decimals default to 0, so any property CopyToNew leaves unset reads as zero and cannot
        /// be told apart from a real zero.
        /// </summary>
        public decimal AmountExTax { get; set; }
        public decimal AmountIncTax { get; set; }
        public decimal AmountTax { get; set; }
        public decimal AmountAdjustment { get; set; }
        public decimal CreditsExTax { get; set; }
        public decimal CreditsIncTax { get; set; }
        public decimal CreditsTax { get; set; }
        public decimal WriteOffExTax { get; set; }
        public decimal WriteOffIncTax { get; set; }
        public decimal WriteOffTax { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }
        public decimal PaymentsIncTax { get; set; }
        public decimal OwingIncTax { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal InvoiceTotalTax { get; set; }
        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal NetInvoiceTotalTax { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditTotalTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal InvoiceWriteOffTax { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        /// <summary>
        /// A string like the three at the top; if unset it stays null, unlike the decimals.
        /// </summary>
        public string LockNote { get; set; }

        /// <summary>
        /// Sets nothing itself; what each property holds is whatever CopyToNew returns for this
        /// type from the given invoice.
        /// </summary>
        public static TestSimpleInvoice Convert(Invoice invoice)
        {
            return invoice.CopyToNew<TestSimpleInvoice>();
        }
    }
}
