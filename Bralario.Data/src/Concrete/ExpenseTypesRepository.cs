/*
 * Manages the expense types of one organisation at a time, and every query filters by organisation
 * id. Onboard seeds a starting set, GetPaged serves filtered, sorted pages, and IsUsed and
 * IsUniqueName let callers check before deleting or renaming. Create, Update, Delete and Onboard
 * only change entities tracked by the shared context. Nothing here saves changes, so the caller
 * must commit them through that context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Unity;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ExpenseTypesRepository : IExpenseTypesRepository
    {
        private IPracticeDbContext _db;

        public ExpenseTypesRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public void Onboard(long organisationId, long industryId)
        {
            TraceLogger.LogTrace("OnBoarding - ExpenseTypesRepository.Onboard - step 1");
            // Seeds seven default types, each active and owned by the given organisation, with
            // names taken from the localised Strings.
            new List<ExpenseType>
            {
                new ExpenseType {Name = Strings.Airfares},
                new ExpenseType {Name = Strings.Contractors},
                new ExpenseType {Name = Strings.CouriersAndMail},
                new ExpenseType {Name = Strings.AuthorityFees},
                new ExpenseType {Name = Strings.OfficeExpenses},
                new ExpenseType {Name = Strings.Stationery},
                new ExpenseType {Name = Strings.TravelExpenses},
            }.ForEach(x =>
            {
                x.Active = true;
                x.OrganisationId = organisationId;
                _db.ExpenseTypes.Add(x); 
            });
            TraceLogger.LogTrace("OnBoarding - ExpenseTypesRepository.Onboard - step 2");
        }
        public IPagingList<ExpenseType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var q = _db.ExpenseTypes.Where(x => x.OrganisationId == organisationId);
            if (criteria != null)
            {
                // A null ActiveId counts as Active, so by default only active types are listed. A
                // value that is neither Active nor InActive adds no active filter at all.
                if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
                {
                    q = q.Where(x => x.Active == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
                {
                    q = q.Where(x => x.Active == false);
                }
                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    q = q.Where(d => d.Name.Contains(criteria.Search));
                }
            }
            // Sorting by name before paging gives each page a defined order.
            q = q.OrderBy(x => x.Name);
            return q.ToPagingList(criteria, true);
        }

        public ExpenseType GetById(long organisationId, long id)
        {
            return _db.ExpenseTypes.Where(x => x.OrganisationId == organisationId && x.Id == id).FirstOrDefault();
        }

        public ExpenseType GetByName(long organisationId, string name)
        {
            return _db.ExpenseTypes.Where(x => x.OrganisationId == organisationId && x.Name == name).FirstOrDefault();
        }

        public void Create(ExpenseType expenseType)
        {
            _db.ExpenseTypes.Add(expenseType);
        }
        public void Update(ExpenseType expenseType)
        {
            // The lookup is scoped to the entity's own organisation, so a type from another
            // organisation is never changed. If nothing matches, the call does nothing.
            var entity = this.GetById(expenseType.OrganisationId, expenseType.Id);
            if (entity != null)
            {
                // Only these three fields are copied onto the tracked entity.
                entity.Name = expenseType.Name;
                entity.Active = expenseType.Active;
                entity.AccountCode = expenseType.AccountCode;
            }
        }

        public bool IsUsed(long organisationId, long id)
        {
            // An id of 0 returns false without querying transactions.
            if (id == 0)
                return false;
            // A type counts as used when any transaction of the same organisation refers to it.
            if (_db.Transactions.Any(x => x.OrganisationId == organisationId && x.ExpenseTypeId == id))
                return true;
            return false;
        }

        public void Delete(long organisationId, long id)
        {
            var expensetype = this.GetById(organisationId, id);
            if (expensetype != null)
            {
                _db.ExpenseTypes.Remove(expensetype);
            }
        }

        public bool IsUniqueName(long organisationId, long id, string name)
        {
            // Excluding the record's own id means renaming a type to its current name still counts
            // as unique.
            var expenseType = _db.ExpenseTypes.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Name == name).FirstOrDefault();
            return expenseType == null;
        }

        public IList<ExpenseType> GetAll(long organisationId)
        {
            // Returns active and inactive types alike, in no set order.
            return _db.ExpenseTypes.Where(a => a.OrganisationId == organisationId).ToList();
        }
    }
}
