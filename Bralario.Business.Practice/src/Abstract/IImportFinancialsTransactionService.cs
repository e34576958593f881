/*
 * Declares one member that builds office-expense transactions from financial import rows. It takes
 * a rate, overtime, financial controls, the projects and stages, a note and a balance-forward
 * DateTime.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportFinancialsTransactionService
    {
        List<Transaction> CreateOfficeExpenseTransaction(long organisationId, string note, Rate importRate,
            Overtime overtime, FinancialControl financialControls, List<Project> projects, List<Stage> stages,
            List<ImportFinancialsRow> rowsToImport, DateTime balanceForwardDate);
    }
}
