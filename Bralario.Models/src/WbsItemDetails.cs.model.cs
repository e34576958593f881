/*
 * A work-breakdown node for detail views, nested through Items and holding its own
 * TransactionHeader records. Its invoice count, transaction count and delete lock are all derived
 * from the Transactions sequence each time they are read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    public class WbsItemDetails : BaseWbsItem
    {
        public long? ParentId { get; set; }
        public long? ParentRelationId { get; set; }
        public string ParentName { get; set; }

        /// <summary>
        /// Becomes true as soon as this node's own Transactions holds any entry; for example, one
        /// transaction with no invoice still locks the node. The count comes from
        /// TotalTransactions, which looks only at this node and not at Items.
        /// </summary>
        public bool IsDeleteLocked
        {
            get
            {
                return this.TotalTransactions > 0;
            }
        }

        /// <summary>
        /// Counts the transactions whose InvoiceId has a value and returns 0 when Transactions is
        /// null. The sequence is enumerated again on every read.
        /// </summary>
        public long TotalInvoices
        {
            get
            {
                if (Transactions == null)
                {
                    return 0;
                }

                return Transactions.Where(x => x.InvoiceId.HasValue).Count();
            }
        }

        public long TotalTransactions
        {
            get
            {
                if (Transactions == null)
                {
                    return 0;
                }

                return Transactions.Count();
            }
        }

        private void UpdateInvoiceTotal(long total, WbsItemDetails item)
        {
            if (item.Transactions != null)
            {
                total = total + item.Transactions.Where(x => x.InvoiceId.HasValue).Count();
            }

            if (item.Items != null)
            {
                foreach (var child in item.Items)
                {
                    this.UpdateInvoiceTotal(total, child);
                }
            }
        }
 
        private void UpdateTransactionTotal(long total, WbsItemDetails item)
        {
            if (item.Transactions != null)
            {
                total = total + item.Transactions.Count();
            }

            if (item.Items != null)
            {
                foreach (var child in item.Items)
                {
                    this.UpdateTransactionTotal(total, child);
                }
            }
        }
        public IEnumerable<TransactionHeader> Transactions { get; set; }
        public IEnumerable<WbsItemDetails> Items { get; set; }
        public bool CanSelect { get; set; }
    }
}
