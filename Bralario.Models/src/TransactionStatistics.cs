/*
 * Holds a count of transactions and a separate count of office expenses.
 */
namespace Bralario.Models
{
    public class TransactionStatistics
    {
        public long Count { get; set; }
        public long OfficeExpensesCount { get; set; }
    }
}
