/*
 * Holds counts of transactions, office expenses and WIP items for a project, with the earliest WIP
 * date, null when none is set.
 */
using System;

namespace Bralario.Models
{
    public class TransactionProjectStatistics
    {
        public long TransactionCount { get; set; }
        public long OfficeExpensesCount { get; set; }
        public long WipCount { get; set; }
        public DateTime? MinWipDate { get; set; }
    }
}
