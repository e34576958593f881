/*
 * Summarises budget against actual value for a set of projects, split into Internal, External and
 * Expenses categories. budgetToJson sums six totals across all projects and returns exactly three
 * rows in that fixed order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v3.Dashboard
{
    public class BudgetActualsJson
    {
        #region Constructor

        public BudgetActualsJson()
        {
            this.RateCategory = string.Empty;
            this.BudgetValue = decimal.Zero;
            this.ActualValue = decimal.Zero;
        }
        #endregion Constructor

        #region Properties

        public string RateCategory { get; set; }
        public decimal BudgetValue { get; set; }
        public decimal ActualValue { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// An empty list gives three rows of zeros, because Sum over no items is zero; a null list
        /// throws. Example: two projects with InternalBudgetTotal 100 and 50 and
        /// InternalChargeTotal 30 and 20 give an Internal row with BudgetValue 150 and ActualValue
        /// 50.
        /// </summary>
        public static List<BudgetActualsJson> budgetToJson(List<Project> projects)
        {
            var income = projects.Sum(o => o.InternalBudgetTotal);
            var external = projects.Sum(o => o.ExternalBudgetTotal);
            var expense = projects.Sum(o => o.ExpensesBudgetTotal);

            var incomeActual = projects.Sum(o => o.InternalChargeTotal);
            var externalActual = projects.Sum(o => o.ExternalChargeTotal);
            var expenseActual = projects.Sum(o => o.ExpensesChargeTotal);

            return new List<BudgetActualsJson>()
            {
                new BudgetActualsJson() { RateCategory = "Internal", BudgetValue = income, ActualValue = incomeActual },
                new BudgetActualsJson() { RateCategory = "External", BudgetValue = external, ActualValue = externalActual },
                new BudgetActualsJson() { RateCategory = "Expenses", BudgetValue = expense, ActualValue = expenseActual },
            };
        }
        #endregion Methods
    }
}
