using System;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    public class TransactionCostValue : ITransactionCostValue
    {
        public long StageId { get; set; }

        public int TransactionTypeId { get; set; }

        public int ApprovalStatusId { get; set; }

        public long StatusId { get; set; }

        /// <summary>
        /// Units and the cost per unit, read with the totals; units times cost gives the cost of
        /// the transaction.
        /// </summary>
        public decimal Units { get; set; }

        public decimal StandardCost { get; set; }

        public decimal ActualCost { get; set; }

        public decimal StandardCostTotal { get; set; }

        public decimal ActualCostTotal { get; set; }

        public decimal ValueTotal { get; set; }

        public DateTime Date { get; set; }

        public decimal RevenueMarkupExTax { get; set; }

        public string RateName { get; set; }

        /// <summary>
        /// True only when both ApprovalStatusId is 1 and StatusId is 20; either value alone is not
        /// enough.
        /// </summary>
        public bool IsWipAndUnapproved => ApprovalStatusId == 1 && StatusId == 20L;

        /// <summary>
        /// Only transaction types 200 and 300 count as expenses; any other type id, including 0,
        /// gives false.
        /// </summary>
        public bool IsExpenses => TransactionTypeId == 200 || TransactionTypeId == 300;

    }
}
