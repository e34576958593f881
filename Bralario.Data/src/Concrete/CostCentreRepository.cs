/*
 * Keeps each organisation's cost centres in the practice context and the rule that at most one of
 * them is marked default. Onboard seeds the starting rows. Create, Update and Delete move the
 * default flag between an organisation's rows, and only change tracked entities; no method here
 * calls save, so the caller must persist the changes. The read methods filter every query by
 * organisation id, and GetAll and GetPaged share FilterQuery for the active, search and name-order
 * rules.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CostCentreRepository : EfRepository<IPracticeDbContext, CostCentre>, ICostCentreRepository
    {
        public CostCentreRepository(IPracticeDbContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Seeds a new organisation with a placeholder cost centre whose code and name are both
        /// Strings.NotSet. When a country is given, a second row named after it becomes the
        /// default; otherwise the organisation starts with no default.
        /// </summary>
        public void Onboard(long organisationId, long industryId, string country)
        {
            TraceLogger.LogTrace("OnBoarding - CostCentreRepository.Onboard - step 1");

            var costCentres = new List<CostCentre>
            {
                new CostCentre {Active = true, OrganisationId = organisationId, Code = Strings.NotSet, Name = Strings.NotSet }
            };

            if (!string.IsNullOrEmpty(country))
            {
                costCentres.Add(new CostCentre { Active = true, OrganisationId = organisationId, Code = country, Name = country, IsDefault = true });
            }

            costCentres.ForEach(c => { Context.CostCentres.Add(c); });

            TraceLogger.LogTrace("OnBoarding - CostCentreRepository.Onboard - step 2");
        }

        public CostCentre Create(CostCentre costCentre)
        {
            // Any existing default of the same organisation is cleared before the new row is
            // added, so the new row is the only default. Adding a non-default row leaves the other
            // rows unchanged.
            if (costCentre.IsDefault)
            {
                Context.CostCentres.Where(t => (t.OrganisationId == costCentre.OrganisationId) && t.IsDefault == true).ToList().ForEach(t =>
                {
                    t.IsDefault = false;
                });
            }
            return Context.CostCentres.Add(costCentre);
        }

        public CostCentre Update(CostCentre costCentre)
        {
            // The organisation id is part of the lookup, so an id that belongs to another
            // organisation is treated as not found.
            var existingCostCentre = Context.CostCentres.SingleOrDefault(x => x.OrganisationId == costCentre.OrganisationId && x.Id == costCentre.Id);

            if (existingCostCentre == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            existingCostCentre.Code = costCentre.Code;
            existingCostCentre.Name = costCentre.Name;
            existingCostCentre.AccountCode = costCentre.AccountCode;
            existingCostCentre.LiabilityAccountCode = costCentre.LiabilityAccountCode;

            // No default set, set a new default.
            if (((costCentre.IsDefault == false) && (existingCostCentre.IsDefault == true)))
            {
                existingCostCentre.IsDefault = false;
                // This branch runs when a default is being unset. Every other row of the
                // organisation is cleared, and the first active one in the order this query
                // returns it becomes the new default. If no other row is active, the organisation
                // is left without a default.
                var oldCostCentres = Context.CostCentres.Where(t => (t.OrganisationId == costCentre.OrganisationId) && (t.Id != costCentre.Id)).ToList();
                oldCostCentres.ForEach(t =>
                {
                    t.IsDefault = false;
                });
				// finds the first CostCentre that is active to be the new default
                var firstCostCentre = oldCostCentres.Where(t => (t.Active == true)).FirstOrDefault();
                if ((firstCostCentre != null))
                {
                    firstCostCentre.IsDefault = true;
                }
            }

            // New default costCentre is set.
            else if ((costCentre.IsDefault == true) && ((existingCostCentre.IsDefault == false)))
            {
                existingCostCentre.IsDefault = true;
                // The edited row takes the default flag, and any other default of the organisation
                // loses it.
                Context.CostCentres.Where(t => (t.OrganisationId == costCentre.OrganisationId) && (t.Id != costCentre.Id) && (t.IsDefault == true)).ToList().ForEach(t =>
                {
                    t.IsDefault = false;
                });
            }

            // Active is copied after the default handling. A row can therefore stay default while
            // being made inactive.
            existingCostCentre.Active = costCentre.Active;

            return existingCostCentre;
        }

        public void Delete(long organisationId, long id)
        {
            // A missing row, or a row that belongs to another organisation, is ignored instead of
            // raising an error.
            var costCentre = Context.CostCentres.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (costCentre == null)
            {
                return;
            }

            Context.CostCentres.Remove(costCentre);

            // If deleting an existing default then set a new default,  from code order.
            if (costCentre.IsDefault)
            {
                // The removed row is excluded by id, so it can't be picked again. Unlike Update,
                // the replacement default is the active row with the lowest Code. For example,
                // with active codes "B" and "A", the row "A" is picked.
                var oldCostCentres = Context.CostCentres.Where(t => (t.OrganisationId == organisationId) && (t.Id != id)).ToList();
                oldCostCentres.ForEach(t =>
                {
                    t.IsDefault = false;
                });
				// finds the first CostCentre that is Active to be the new default
                var firstCostCentre = oldCostCentres.OrderBy(t => t.Code).Where(t => (t.Active == true)).FirstOrDefault();
                if ((firstCostCentre != null))
                {
                    firstCostCentre.IsDefault = true;
                }
            }
        }

        public CostCentre GetbyId(long organisationId, long id)
        {
            return Context.CostCentres.Where(a => a.OrganisationId == organisationId && a.Id == id).FirstOrDefault();
        }

        public IList<CostCentre> GetAll(long organisationId, FilterCriteria criteria)
        {
            var query = ReadQuery<CostCentre>();
            return FilterQuery(query, organisationId, criteria).ToList();
        }

        public IPagingList<CostCentre> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = ReadQuery<CostCentre>();
            return FilterQuery(query, organisationId, criteria).ToPagingList(criteria, true);
        }

        public bool IsUniqueCode(long organisationId, long id, string code)
        {
            // Excluding the given id lets a record being edited keep its own code without counting
            // as a duplicate. The match is exact and within one organisation only.
            return ReadQuery<CostCentre>().Where(c => (c.OrganisationId == organisationId) && (c.Code == code) && (c.Id != id)).FirstOrDefault() == null;
        }

        public bool IsUniqueName(long organisationId, long id, string name)
        {
            return ReadQuery<CostCentre>().Where(c => (c.OrganisationId == organisationId) && (c.Name == name) && (c.Id != id)).FirstOrDefault() == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            // A cost centre counts as used when any Stage of the same organisation refers to it.
            return Context.Stages.AsQueryable().Where(a => a.CostCentreId == id && a.OrganisationId == organisationId).Count() > 0;
        }

        public CostCentre GetDefault(long organisationId)
        {
            // Returns null when the organisation has no default, for example after onboarding with
            // no country.
            return Context.CostCentres.Where(c => (c.OrganisationId == organisationId) && (c.IsDefault == true)).FirstOrDefault();
        }

        public CostCentre GetByName(long organisationId, string name)
        {
            return Context.CostCentres.Where(a => a.OrganisationId == organisationId && a.Name == name).FirstOrDefault();
        }

        #region Private Methods

        /// <summary>
        /// A null criteria returns all of the organisation's rows, ordered by Name.
        /// </summary>
        private IQueryable<CostCentre> FilterQuery(IQueryable<CostCentre> query, long organisationId, FilterCriteria criteria)
        {
            query = query.Where(x => x.OrganisationId == organisationId);

            if (criteria != null)
            {
                // A null ActiveId counts as 1, so the default is active rows only. A value of 0
                // gives inactive rows only, and any other value, such as 2, leaves Active
                // unfiltered.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = query.Where(x => x.Active == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = query.Where(x => x.Active == false);
                }

                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    // The search is a case-insensitive substring match on name, code, account code
                    // or liability account code. A row matches if any one of these fields contains
                    // the text.
                    query = query.Where(d => (d.Name.ToLower().Contains(criteria.Search.ToLower())
                        || d.Code.ToLower().Contains(criteria.Search.ToLower())
                        || d.AccountCode.ToLower().Contains(criteria.Search.ToLower())
                        || d.LiabilityAccountCode.ToLower().Contains(criteria.Search.ToLower())));
                }
            }

            return query.OrderBy(x => x.Name);
        }
    }
    #endregion
}
