using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Where a rate is used, counted before it is removed: transactions, budgets, staff and
    /// variations.
    /// </summary>
    public class RateUsage
    {
        public int BudgetTemplates { get; set; }
        public int Budgets { get; set; }
        public long Id { get; set; }
        public string Rate { get; set; }
        public int Staff { get; set; }
        public int Transactions { get; set; }
        public int Variations { get; set; }
    }
}
