/*
 * Requests one change applied to many transactions: the listed Ids get the given group and
 * transaction ids; the constructor starts Ids empty.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class TransactionUpdate
    {
        public TransactionUpdate()
        {
            this.Ids = new List<long>();
        }
        public IList<long> Ids { get; set; }
        public long Group1Id { get; set; }
        public long Tran1Id { get; set; }
        public long Group2Id { get; set; }
        public long Tran2Id { get; set; }
    }
}
