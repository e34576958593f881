/*
 * Manages an organisation's list of salutation titles in the practice database context, and seeds
 * new organisations with a fixed set of localised titles. Lookups are scoped by organisation id,
 * except Delete, which goes by id alone. Name matching is exact in CreateIfNew and IsUnique and
 * case-insensitive in Find. IsUsed checks contacts for references to a title. GetPaged builds one
 * query from the search text and the active filter, then orders it by name and pages it. As with
 * the other repositories, nothing is saved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class SalutationsRepository : ISalutationsRepository
    {
        private IPracticeDbContext _context;

        public SalutationsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Adds six localised titles, each active and owned by the organisation; calling it twice
        /// adds the same six titles again. The trace lines mark the start and the end of the step
        /// during onboarding.
        /// </summary>
        public void Onboard(long organisationId, long industryId)
        {
            TraceLogger.LogTrace("OnBoarding - SalutationsRepository.Onboard - step 1");

            List<Salutation> list = new List<Salutation>{
                new Salutation {Name = Strings.TitleMr},
                new Salutation {Name = Strings.TitleMs},
                new Salutation {Name = Strings.TitleMrs},
                new Salutation {Name = Strings.TitleMiss},
                new Salutation {Name = Strings.TitleDr},
                new Salutation {Name = Strings.TitleMrMrs}};

            list.ForEach(c =>
            {
                c.IsActive = true;
                c.OrganisationId = organisationId;

                _context.Salutations.Add(c);
            });

            TraceLogger.LogTrace("OnBoarding - SalutationsRepository.Onboard - step 2");
        }

        public Salutation Create(Salutation salutation)
        {
            return _context.Salutations.Add(salutation);
        }

        public IList<Salutation> GetAll(long organisationId)
        {
            return _context.Salutations.Where(c => c.OrganisationId == organisationId).OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Null, empty or whitespace-only input returns null and adds nothing. An existing exact
        /// match is reactivated and returned instead of being added twice.
        /// </summary>
        public Salutation CreateIfNew(long organisationId, string salutation)
        {
            if (!string.IsNullOrWhiteSpace(salutation))
            {
                Salutation existing = _context.Salutations.FirstOrDefault(x => x.OrganisationId == organisationId && x.Name == salutation);

                if (existing != null)
                {
                    existing.IsActive = true;
                    return existing;
                }
                else
                {
                    var newSalutation = new Salutation { IsActive = true, OrganisationId = organisationId, Name = salutation };
                    return _context.Salutations.Add(newSalutation);
                }
            }

            return null;
        }

        /// <summary>
        /// The record's own id is excluded, so saving a title under its unchanged name still counts
        /// as unique. A new record, whose id is not yet stored, is checked against every title in
        /// the organisation.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string name)
        {
            //	must have a unique name		
            return _context.Salutations.FirstOrDefault(c => c.OrganisationId == organisationId && c.Name == name && c.Id != id) == null;
        }

        /// <summary>
        /// Only Name and IsActive are copied onto the stored row, and the argument passed in is
        /// what gets returned.
        /// </summary>
        public Salutation Update(Salutation salutation)
        {
            var s = _context.Salutations.SingleOrDefault(x => x.OrganisationId == salutation.OrganisationId && x.Id == salutation.Id);

            if (s == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            s.Name = salutation.Name;
            s.IsActive = salutation.IsActive;

            return salutation;
        }

        /// <summary>
        /// An unknown id is ignored instead of raising an error.
        /// </summary>
        public void Delete(long id)
        {
            var salutation = _context.Salutations.SingleOrDefault(x => x.Id == id);

            if (salutation != null)
                _context.Salutations.Remove(salutation);
        }

        /// <summary>
        /// True when at least one contact in the organisation points at this salutation id.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            if (_context.Contacts.Where(s => s.OrganisationId == organisationId && s.SalutationId == id).FirstOrDefault() != null)
                return true;

            return false;
        }

        public IPagingList<Salutation> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var salutations = _context.Salutations.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
                salutations = salutations.Where(x => x.Name.Contains(criteria.Search));

            // A null ActiveId counts as 1 and so shows active titles only, and 0 shows inactive
            // ones only. Any other value, for example 2, skips the filter and returns both.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                salutations = salutations.Where(x => x.IsActive == true);
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                salutations = salutations.Where(x => x.IsActive == false);

            salutations = salutations.OrderBy(x => x.Name);
            return salutations.ToPagingList(criteria);
        }

        public Salutation GetById(long organisationId, long Id)
        {
            return _context.Salutations.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
        }

        public Salutation Find(long organisationId, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // Lower-casing both sides makes "MR" match "Mr". A null or empty name returns null
            // without querying, though a whitespace-only name is still looked up.
            return _context.Salutations.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Name.ToLower() == name.ToLower()).FirstOrDefault();
        }
    }
}
