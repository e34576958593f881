/*
 * Declares organisation-scoped expense type operations: paged, full and by-name listing, lookup by
 * id, and create, update and delete. Create and Update take the ExpenseType object with no
 * separate organisation id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IExpenseTypesService
    {
        IPagingList<ExpenseType> GetPaged(long organisationId, FilterCriteria criteria);

        ExpenseType GetById(long organisationId,long id);

        IList<ExpenseType> GetAll(long organisationId);

        ExpenseType GetByName(long organisationId,string expenseName);

        void Create(ExpenseType expenseType);

        void Update(ExpenseType expenseType);

        void Delete(long organisationId,long id);
    }
}
