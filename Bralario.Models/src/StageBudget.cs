/*
 * Holds a stage's internal, external and expenses budget totals for an organisation; unset totals
 * read 0.
 */
namespace Bralario.Models
{
    public class StageBudget
    {
        public long OrganisationId { get; set; }
        public long StageId { get; set; }
        public decimal InternalBudgetTotal { get; set; }
        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExpensesBudgetTotal { get; set; }
    }
}
