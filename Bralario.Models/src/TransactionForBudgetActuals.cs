/*
 * Pairs a transaction's ids and ValueTotal with budget and charge totals for three groups,
 * internal, external and expenses, so budgets can be set against actuals per stage, staff, task or
 * rate.
 */
namespace Bralario.Models
{
    public class TransactionForBudgetActuals
    {
        public long OrganisationId { get; set; }
        public long Id { get; set; }
        public long StageId { get; set; }
        public long? StaffId { get; set; }
        public long? TaskId { get; set; }
        public long RateId { get; set; }
        public decimal ValueTotal { get; set; }

        /// <summary>
        /// Each group has a budget total and a charge total, filled by the code that builds the
        /// row.
        /// </summary>
        public decimal InternalBudgetTotal { get; set; }
        public decimal InternalChargeTotal { get; set; }
        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExternalChargeTotal { get; set; }
        public decimal ExpensesBudgetTotal { get; set; }
        public decimal ExpensesChargeTotal { get; set; }
    }
}
