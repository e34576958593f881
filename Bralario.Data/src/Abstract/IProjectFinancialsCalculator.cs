using Bralario.Models;
using System.Collections.Generic;
using Bralario.Models.Abstract;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for project financial calculations. Calculate takes a
    /// ProjectFinancialsCalculatorData and returns one with the calculated wip transaction data, so
    /// callers should use the returned value rather than assume the argument was changed in place.
    /// SetStageTotal and updateBudgetFinancials return nothing and act on what they are given.
    /// </summary>
    public interface IProjectFinancialsCalculator
    {
        /// <summary>
        /// Calculates project financials.
        /// </summary>
        /// <param name="data">Values to use for the calculation.</param>
        /// <returns>Project Financials Calculator Data with calculated wip transaction data.</returns>
        ProjectFinancialsCalculatorData Calculate(ProjectFinancialsCalculatorData data);

        /// <summary>
        /// Caluclate stage transaction summary
        /// </summary>
        /// <param name="transactions">List of transactions,</param>
        /// <param name="project">Project.</param>
        /// <returns>List of Stage Financial Transaction Summaries.</returns>
        List<StageFinancialTransactionSummary> BuildStageFinancialTransactionSummary(List<ITransactionCostValue> transactions, Project project);
        /// <summary>
        /// Gets stage revenue forecast.
        /// </summary>
        /// <param name="stage">Stage.</param>
        /// <returns></returns>
        decimal GetStageRevenueForecast(Stage stage);
        /// <summary>
        /// Sets stage total.
        /// </summary>
        /// <param name="stage">Stage.</param>
        /// <returns></returns>
        void SetStageTotal(Stage stage);

        /// <summary>
        /// Update project/stage budget financials
        /// </summary>
        /// <param name="data">Calculation data.</param>
        /// <returns></returns>
        void updateBudgetFinancials(ProjectFinancialsCalculatorData data);

        /// <summary>
        /// Updates project EVM for stage, task and workrole
        /// </summary>
        /// <param name="data">Values to use for the calculation</param>
        void UpdateProjectEVMForWorkRole(ProjectFinancialsCalculatorData data);
    }
}
