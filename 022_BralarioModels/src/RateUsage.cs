using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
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
