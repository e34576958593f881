/*
 * Carries decimal totals for one stage, kept apart as budget cost, actual cost and value figures
 * plus an invoiced charge, with every figure zero until set.
 */
namespace Bralario.Data.Concrete
{
    internal class transactionStatistics
    {
        /// <summary>
        /// Identifies which stage the totals below belong to.
        /// </summary>
        public long StageId { get; set; }

        public decimal TransactionBudgetWipCost { get; set; }

        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWrittenOffCost { get; set; }

        public decimal TransactionActualNonCommittedCost { get; set; }

        public decimal TransactionActualWipCost { get; set; }

        public decimal TransactionActualCost { get; set; }

        public decimal TransactionActualInvoiceCost { get; set; }

        public decimal TransactionActualWrittenOffCost { get; set; }

        public decimal TransactionNonCommittedValue { get; set; }


        public decimal TransactionOriginalValue { get; set; }

        public decimal TransactionInvoicedValue { get; set; }

        public decimal TransactionDraftInvoicedValue { get; set; }

        public decimal TransactionWipValue { get; set; }

        public decimal TransactionWrittenOffValue { get; set; }

        public decimal ChargeInvoiced { get; set; }
    }
}
