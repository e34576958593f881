/*
 * Manages project types for each organisation through the practice database context: it seeds a
 * starter set, reads types for lists and paging, and moves the default flag between types. Every
 * query filters by organisation id. Create, Update and Delete only change entities held by the
 * context and call no save, so the caller must persist the changes. When the default type loses
 * its flag or is deleted, Update and Delete hand the flag to another active type. FilterQuery
 * supplies the shared organisation, active and search filtering, plus ordering by name, for paging
 * and the default lookups.
 */
using System.Collections.Generic;
using System.Linq;

using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ProjectTypesRepository : EfRepository<IPracticeDbContext, ProjectType>, IProjectTypesRepository
    {
        public ProjectTypesRepository(IPracticeDbContext context)
            : base(context)
        { }

        /// <summary>
        /// Seeds a new organisation with a fixed list of nineteen active project types, the same
        /// for every industry. Only the Commercial entry is seeded with IsDefault true, so the
        /// organisation starts with one default. Running it twice adds the whole list again,
        /// because nothing checks for existing rows.
        /// </summary>
        public void Onboard(long organisationId, long industryId)
        {
            
            TraceLogger.LogTrace("OnBoarding - ProjectTypesRepository.Onboard - step 1");

            // do not onboard by industries.
            var defaultProjectTypes = new List<ProjectType>
            {
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeAGED, Account = "", IsActive = true, IsDefault = false, Name = Strings.AgedCare },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeCOMM, Account = "", IsActive = true, IsDefault = true, Name = Strings.Commercial },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeDEFS, Account = "", IsActive = true, IsDefault = false, Name = Strings.Defense },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeEDUC, Account = "", IsActive = true, IsDefault = false, Name = Strings.Education },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeENTS, Account = "", IsActive = true, IsDefault = false, Name = Strings.Entertainment },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeGOVT, Account = "", IsActive = true, IsDefault = false, Name = Strings.Government },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeHEAL, Account = "", IsActive = true, IsDefault = false, Name = Strings.Health },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeHOSP, Account = "", IsActive = true, IsDefault = false, Name = Strings.Hospitality },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeINDS, Account = "", IsActive = true, IsDefault = false, Name = Strings.Industrial },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeNONB, Account = "", IsActive = true, IsDefault = false, Name = Strings.NonBillable },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeJUST, Account = "", IsActive = true, IsDefault = false, Name = Strings.Justice },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeMINE, Account = "", IsActive = true, IsDefault = false, Name = Strings.MiningResources },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeRECR, Account = "", IsActive = true, IsDefault = false, Name = Strings.Recreation },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeRESI, Account = "", IsActive = true, IsDefault = false, Name = Strings.Residential },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeRETL, Account = "", IsActive = true, IsDefault = false, Name = Strings.Retail },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeSPRT, Account = "", IsActive = true, IsDefault = false, Name = Strings.Sport },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeTRAN, Account = "", IsActive = true, IsDefault = false, Name = Strings.Transport },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeUDEV, Account = "", IsActive = true, IsDefault = false, Name = Strings.UrbanDevelopment },
                new ProjectType { OrganisationId = organisationId, Code = Strings.ProjectTypeMIXU, Account = "", IsActive = true, IsDefault = false, Name = Strings.MixedUse }
            };

            // Sets IsActive and OrganisationId again to the values the initialisers already set,
            // then adds each type to the context. The rows are not saved here.
            defaultProjectTypes.ForEach(x =>
            {
                x.IsActive = true;
                x.OrganisationId = organisationId;

                Context.ProjectTypes.Add(x);
            });

            TraceLogger.LogTrace("OnBoarding - ProjectTypesRepository.Onboard - step 2");
        }

        #region IProjectTypesRepository Members

        public ProjectType GetById(long organisationId, long id)
        {
            // SingleOrDefault returns null when no row matches and throws if more than one row
            // matches.
            return Context.ProjectTypes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
        }

        public IList<ProjectType> GetAll(long organisationId)
        {
            return ReadQuery<ProjectType>().Where(x => x.OrganisationId == organisationId).OrderBy(x => x.Name).ToList();
        }

        public IList<ListItem> GetActiveItems(long organisationId)
        {
            // No ordering is applied, so the list comes back in the order the database returns.
            // The text joins code and name, so code "ABC" and name "Retail" give "ABC | Retail".
            return ReadQuery<ProjectType>().Where(x => x.OrganisationId == organisationId && x.IsActive)
                .Select(x => new ListItem { Value = (int)x.Id, Text = x.Code + " | " + x.Name }).ToList();
        }

        public IList<ProjectType> GetActive(long organisationId)
        {
            return ReadQuery<ProjectType>().Where(x => x.OrganisationId == organisationId && x.IsActive).OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// If the new entry is marked default, every existing default in the same organisation is
        /// cleared before the entry is added. The entry's own IsActive is not checked here.
        /// </summary>
        public void Create(ProjectType entry)
        {
            if (entry.IsDefault)
            {
                var isDefaults = Context.ProjectTypes.Where(t => t.OrganisationId == entry.OrganisationId && t.IsDefault == true).ToList();
                isDefaults.ForEach(t => t.IsDefault = false);
            }

            Context.ProjectTypes.Add(entry);
        }

        /// <summary>
        /// Loads the stored row and copies the edited fields onto it, throwing KeyNotFoundException
        /// if the id does not belong to the organisation. The default flag has two cases: if it is
        /// dropped, another type takes over; if it is newly set, the flag is cleared on all other
        /// types.
        /// </summary>
        public void Update(ProjectType entry)
        {      
            var exist = Context.ProjectTypes.SingleOrDefault(x => x.OrganisationId == entry.OrganisationId && x.Id == entry.Id);
            if (exist == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            bool wasDefault = exist.IsDefault;
            // This changes the caller's entry object too, so the branches below see an inactive
            // entry as not default.
            if (!entry.IsActive)
                entry.IsDefault = false; // inactive one cannot be default

            exist.Code = entry.Code;
            exist.Account = entry.Account;
            exist.Name = entry.Name;

            if (!entry.IsDefault && wasDefault)
            {
                exist.IsDefault = false;

                // Loads every other type in the organisation, not only defaults, and clears their
                // flags. For example, if A was default and is now deactivated, and B "Alpha" and C
                // "Beta" are active, then B becomes default. If no other type is active, the
                // organisation is left with no default.
                var defaults = Context.ProjectTypes.Where(t => t.OrganisationId == entry.OrganisationId && t.Id != entry.Id).ToList();
                defaults.ForEach(t => t.IsDefault = false);

                var newDef = defaults.Where(t => t.IsActive).OrderBy(x => x.Name).FirstOrDefault();
                if (newDef != null) newDef.IsDefault = true;
            }
            else if (entry.IsDefault && !exist.IsDefault)
            {
                // At this point exist.IsDefault still holds the stored value, so this branch runs
                // only when a non-default type is made default.
                exist.IsDefault = true;
                
                var defaults = Context.ProjectTypes.Where(t => t.OrganisationId == entry.OrganisationId && t.Id != entry.Id && t.IsDefault == true).ToList();               
                defaults.ForEach(t => t.IsDefault = false);
            }

            // IsActive is copied last, after the default flags have been settled using the entry's
            // values.
            exist.IsActive = entry.IsActive;            
        }

        public bool IsUsed(long organisationId, long id)
        {
            // An id of 0 returns false without querying. Any other id is in use when a project in
            // the same organisation references it.
            if (id == 0) { return false; } // no foreign links            
            if (Context.Projects.Any(x => x.OrganisationId == organisationId && x.ProjectTypeId == id)) { return true; }
            return false;
        }

        public void Delete(long organisationId, long id)
        {
            // Deleting an unknown id does nothing and does not throw.
            var exist = Context.ProjectTypes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);           

            if (exist!=null)
            {            
                Context.ProjectTypes.Remove(exist);

                if (exist.IsDefault)
                {
                    var defaults = Context.ProjectTypes.Where(t => t.OrganisationId == organisationId && t.Id != id).ToList();
                    defaults.ForEach(t => t.IsDefault = false);

                    // Picks the replacement default by Code order among the active remaining
                    // types, while Update picks by Name. With no active type left, no default
                    // remains.
                    var newDef = defaults.OrderBy(t => t.Code).Where(t => t.IsActive).FirstOrDefault();
                    if (newDef != null) newDef.IsDefault = true;
                }
            }
        }

        public bool SameNameExist(ProjectType item)
        {
            // The type counts as a duplicate only when both Name and Code match another row. A
            // non-zero Id excludes the item's own row.
            return item.Id == 0
                ? Context.ProjectTypes.Any(x => x.OrganisationId == item.OrganisationId && x.Name == item.Name && x.Code == item.Code)
                : Context.ProjectTypes.Any(x => x.OrganisationId == item.OrganisationId && x.Name == item.Name && x.Code == item.Code && x.Id != item.Id);
        }

        public bool IsUniqueCode(long organisationId, long Id, string code)
        {
            // Returns true when no other row in the organisation has this code. The row with the
            // given Id is excluded, so an entry being edited does not clash with itself.
            return ReadQuery<ProjectType>().Where(c => c.OrganisationId == organisationId && c.Code == code && c.Id != Id).FirstOrDefault() == null;
        }

        public bool IsUniqueName(long organisationId, long Id, string name)
        {
            return ReadQuery<ProjectType>().Where(c => c.OrganisationId == organisationId && c.Name == name && c.Id != Id).FirstOrDefault() == null;
        }
        #endregion

        #region IPagedView<ProjectType> Members

        public IPagingList<ProjectType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = ReadQuery<ProjectType>();
            // Results are scoped, filtered and name-ordered by FilterQuery before being paged with
            // the same criteria.
            return FilterQuery(query, organisationId, criteria).ToPagingList(criteria, true);
        }

        #endregion

        #region Shared
        
        /// <summary>
        /// gets the default among active ones
        /// </summary>        
        public ProjectType GetDefaultNoTracking(long organisationId)
        {
            var query = ReadQuery<ProjectType>();
            // ActiveId 1 limits the search to active types, so if the flagged default is inactive,
            // or none is flagged, the result is null.
            FilterCriteria criteria = new FilterCriteria() { ActiveId = 1 };
            return FilterQuery(query, organisationId, criteria).Where(p => p.IsDefault).FirstOrDefault();          
        }

        public ProjectType GetFirstActive(long organisationId)
        {
            var query = EntityQuery<ProjectType>();
            FilterCriteria criteria = new FilterCriteria() { ActiveId = 1 };
            // Returns the active type whose name sorts first, or null when the organisation has no
            // active types.
            return FilterQuery(query, organisationId, criteria).OrderBy(p=>p.Name).FirstOrDefault();
        }

        /// <summary>
        /// A null criteria skips both the active and the search filters, so inactive rows are
        /// included. A null ActiveId counts as 1, which keeps active rows only; 0 keeps inactive
        /// rows only; any other value, such as 2, keeps both. A non-empty search lower-cases both
        /// sides and matches it as a substring of Name, Code or Account.
        /// </summary>
        private IQueryable<ProjectType> FilterQuery(IQueryable<ProjectType> query,  long organisationId, FilterCriteria criteria)
        {
            query = query.Where(x => x.OrganisationId == organisationId);            
            if (criteria != null)
            {
                // filter by active
                if ((criteria.ActiveId ?? 1) == 1) { query = query.Where(x => x.IsActive == true); }
                else if ((criteria.ActiveId ?? 1) == 0) { query = query.Where(x => x.IsActive == false); }
                
                
                // filter by search
                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    // This predicate searches on all fields
                    query = query.Where(d => d.Name.ToLower().Contains(criteria.Search.ToLower())
                                || d.Code.ToLower().Contains(criteria.Search.ToLower())
                                || d.Account.ToLower().Contains(criteria.Search.ToLower())
                    );
                }                
            }

            // Always returns the rows ordered by Name.
            return query.OrderBy(x => x.Name);
        }
        #endregion
    }
}
