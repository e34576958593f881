/*
 * Declares create, update, read, delete and paging of office expenses. Paging is scoped to one
 * project and takes transaction criteria. GetSummaryForTask returns summary rows for a single
 * task.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Expenses booked against office projects.
    /// </summary>
    public interface IOfficeExpenseService
    {
        OfficeExpense Create(long organisationId, OfficeExpense officeExpense);
        OfficeExpense Update(long organisationId, OfficeExpense officeExpense);
        IPagingList<OfficeExpense> GetPaged(long organisationId, long projectId, TransactionsCriteria criteria);
        OfficeExpense GetById(long organisationId, long id);
        /// <summary>
        /// Delete returns an OfficeExpense rather than nothing.
        /// </summary>
        OfficeExpense Delete(long organisationId, long id);
        IList<OfficeExpenseSummary> GetSummaryForTask(long organisationId, long taskId);
    }
}
