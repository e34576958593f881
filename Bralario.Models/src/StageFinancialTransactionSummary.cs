/*
 * Per-stage totals of transaction figures. Budget cost and actual cost each have WIP, invoiced,
 * non-committed and written-off measures alongside a plain total. Value totals, invoiced charges
 * and revenue markup excluding tax are kept separately.
 */
namespace Bralario.Models
{
    /// <summary>
    /// Summary of transactions and non committed values for financial stage
    /// </summary>
    public class StageFinancialTransactionSummary
    {
        /// <summary>
        /// ID of summary's stage
        /// </summary>
        public long StageId { get; set; }
                       
        public decimal TransactionBudgetWipCost { get; set; }        
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWrittenOffCost { get; set; }
        
        /// <summary>
        /// The actual-cost group has the same five measures as the budget group, listed in a
        /// different order.
        /// </summary>
        public decimal TransactionActualNonCommittedCost { get; set; }
        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionActualCost { get; set; }
        public decimal TransactionActualInvoiceCost { get; set; }
        public decimal TransactionActualWrittenOffCost { get; set; }

        /// <summary>
        /// These fields hold transaction values rather than costs, with the draft invoiced value
        /// kept apart from the invoiced value.
        /// </summary>
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionDraftInvoicedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionWrittenOffValue { get; set; }
        public decimal ChargeInvoiced { get; set; }
        public decimal TransactionRevenueMarkupExTax { get; set; }
    }
}
