/*
 * Validates and stores expense types for one organisation through a unit of work. Read methods
 * pass straight to the ExpenseTypes repository. Each write runs its check first and calls
 * SaveChanges only after that check passes, so a failed check throws before anything is staged or
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ExpenseTypesService : IExpenseTypesService
    {
        private IDatabaseUnitOfWork _db;

        public ExpenseTypesService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Throws at the first rule that fails: organisation id 0, then a null or empty name, then
        /// a name the repository reports as not unique, given the organisation, this item's Id and
        /// the name. The uniqueness case throws a general Exception rather than a
        /// ValidationException, so callers catching only ValidationException will not catch it.
        /// </summary>
        private void Validate(ExpenseType item)
        {
            if (item.OrganisationId == 0)
                throw new ValidationException(String.Format(Strings.XYZIsRequired, Strings.Organisation));
            if (String.IsNullOrEmpty(item.Name))
                throw new ValidationException(String.Format(Strings.XYZIsRequired, Strings.Name));
            if (!_db.ExpenseTypes.IsUniqueName(item.OrganisationId, item.Id, item.Name))
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Name));
        }

        public IPagingList<ExpenseType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.ExpenseTypes.GetPaged(organisationId, criteria);
        }

        public ExpenseType GetById(long organisationId, long id)
        {
            return _db.ExpenseTypes.GetById(organisationId, id);
        }

        public ExpenseType GetByName(long organisationId, string expenseName)
        {
            return _db.ExpenseTypes.GetByName(organisationId, expenseName);
        }

        public IList<ExpenseType> GetAll(long organisationId)
        {
            return _db.ExpenseTypes.GetAll(organisationId);
        }

        public void Create(ExpenseType expenseType)
        {
            Validate(expenseType);
            _db.ExpenseTypes.Create(expenseType);
            _db.SaveChanges();
        }

        public void Update(ExpenseType expenseType)
        {
            // Update repeats the full validation, so a renamed type is checked for uniqueness as
            // well.
            Validate(expenseType);
            _db.ExpenseTypes.Update(expenseType);
            _db.SaveChanges();
        }

        public void Delete(long organisationId, long id)
        {
            // A type the repository reports as used throws here, leaving it undeleted.
            if (_db.ExpenseTypes.IsUsed(organisationId, id))
                throw new Exception(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.ExpenseType));
            _db.ExpenseTypes.Delete(organisationId, id);
            _db.SaveChanges();
        }
    }
}
