/*
 * Turns an InvoiceStage into a flat object of stage figures through Convert, which leaves the work
 * to CopyToNew from Bralario.Infrastructure. Every property is a decimal except FeeTypeId, which
 * is a long, so the result holds no navigation objects, and any figure left unset reads as 0. The
 * figures run from fee settings and adjustments, through amounts, credits and invoice totals, to
 * revenue, write-off and adjusted totals, mostly in ex tax, inc tax and tax triples.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Test
{
    public class TestSimpleInvoiceStage
    {
        /// <summary>
        /// A long, not a decimal; if unset it reads as 0.
        /// </summary>
        public long FeeTypeId { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal Percent { get; set; }
        public decimal Cap { get; set; }
        public decimal Budget { get; set; }
        public decimal AdjustmentPercent { get; set; }
        public decimal AdjustmentAmount { get; set; }

        public decimal AmountExTax { get; set; }
        public decimal AmountIncTax { get; set; }
        public decimal AmountTax { get; set; }
        public decimal AmountAdjustment { get; set; }
        /// <summary>
        /// This percent, like Percent and AdjustmentPercent, has no scale fixed by this class, so
        /// it follows whatever the source stage holds.
        /// </summary>
        public decimal AmountInvoicedPercent { get; set; }
        public decimal AmountTransactionBalance { get; set; }

        public decimal CreditsExTax { get; set; }
        public decimal CreditsIncTax { get; set; }
        public decimal CreditsTax { get; set; }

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

        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }

        /// <summary>
        /// Sets nothing itself; returns what CopyToNew builds for this type from the given stage.
        /// </summary>
        public static TestSimpleInvoiceStage Convert(InvoiceStage invoiceStage)
        {
            return invoiceStage.CopyToNew<TestSimpleInvoiceStage>();
        }
    }
}
