/*
 * Turns a Project into a flat object of fee, residual, invoice, credit, write-off, payment, owing,
 * transaction, revenue and adjusted figures through Convert, which leaves the work to CopyToNew
 * from Bralario.Infrastructure. All properties are decimals, so the result holds no navigation
 * objects, and any figure left unset reads as 0.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Test
{
    public class TestSimpleProject
    {
        public decimal AgreedFee { get; set; }
        public decimal Cap { get; set; }
        public decimal Residual { get; set; }
        public decimal NetResidual { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal PaymentTotalIncTax { get; set; }
        public decimal OwingTotalIncTax { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionDraftInvoiceValue { get; set; }
        public decimal TransactionWipExDraftInvoiceValue { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }

        /// <summary>
        /// Sets nothing itself; the result is whatever CopyToNew builds for this type from the
        /// project, and TestSimpleProjectFinancials.Convert takes the same Project into a much
        /// wider shape.
        /// </summary>
        public static TestSimpleProject Convert(Project project)
        {
            return project.CopyToNew<TestSimpleProject>();
        }
    }
}
