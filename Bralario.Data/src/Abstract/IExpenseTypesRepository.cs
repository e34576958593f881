/*
 * Declares per-organisation management of ExpenseType records. Onboard takes an industryId.
 * Records can be paged with a FilterCriteria, looked up by id or name, or listed in full, and then
 * created, updated or deleted. IsUsed and IsUniqueName are yes-or-no checks a caller can run
 * before deleting or naming a record.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Abstract
{
    public interface IExpenseTypesRepository
    {
        void Onboard(long organisationId, long industryId);

        IPagingList<ExpenseType> GetPaged(long organisationId, FilterCriteria criteria);
        ExpenseType GetById(long organisationId, long id);
        ExpenseType GetByName(long organisationId, string name);
        IList<ExpenseType> GetAll(long organisationId);

        void Create(ExpenseType expenseType);
        void Update(ExpenseType expenseType);
        bool IsUsed(long organisationId, long id);
        bool IsUniqueName(long organisationId, long id, string name);
        void Delete(long organisationId, long id);
    }
}
