/*
 * Carries a batch of budget lines; the constructor starts an empty list so callers can add lines
 * at once.
 */
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class BudgetModifications
    {
        public BudgetModifications()
        {
            BudgetLines = new List<BudgetLine>();
        }

        public List<BudgetLine> BudgetLines { get; set; }
    }
}
