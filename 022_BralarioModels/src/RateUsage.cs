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
        public decimal Rate { get; set; }
        public string Staff { get; set; }
        public int Transactions { get; set; }
        public string Variations { get; set; }
    }
}
