/*
 * Stores and queries overtime entries for one organisation at a time through the injected database
 * context, and seeds a starting set for a new organisation. Reads either query the context
 * directly or use an in-memory list cached for a single organisation. That list is reloaded only
 * when a different organisation id is requested, so changes made through Create, Update or Delete
 * do not show in the cached lookups until then. Writes only add, change or remove tracked
 * entities, and no method here calls a save. Paged listing builds up filters on a query, then
 * sorts it and hands it to the paging helper.
 */
namespace Bralario.Data.Concrete
{
    using Abstract;
    using Infrastructure.Abstract;
    using Infrastructure.Concrete;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bralario.Infrastructure;
    
    using L10n;

    public class OvertimeRepository : IOvertimeRepository
    {
        private IPracticeDbContext _db;

        /// <summary>
        /// Overtime rows for the organisation in _cacheOrganisationId, or null when not yet loaded;
        /// GetByIdCached and DefaultCached read it through Cache.
        /// </summary>
        List<Overtime> _cache = null;
        /// <summary>
        /// Starts at zero, so a first Cache call for organisation 0 skips the reset and still loads
        /// through the null check.
        /// </summary>
        long _cacheOrganisationId;

        public OvertimeRepository(IPracticeDbContext db)
        {
            this._db = db;
        }

        /// <summary>
        /// Reset comes before the load so a switch of organisation never returns the old list. For
        /// example, Cache(5) loads 5, a second Cache(5) returns the same list, Cache(7) loads 7,
        /// and Cache(5) then queries again. An empty result stays cached because it is a list, not
        /// null.
        /// </summary>
        public List<Overtime> Cache(long organisationId)
        {
            if (_cacheOrganisationId != organisationId)
            {
                _cache = null;
                _cacheOrganisationId = organisationId;
            }
            if (_cache == null)
            {
                _cache = _db.Overtimes.AsQueryable().Where(c => c.OrganisationId == organisationId).ToList();
            }
            return _cache;
        }

        /// <summary>
        /// Adds six entries to the context with the given organisation id. All have a rate factor
        /// of 1, and their cost factors are 1, 2, 1.5, 0, 1 and 1.
        /// </summary>
        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - OvertimeRepository.Onboard - step 1");
            // Time
            new List<Overtime>
            {
                // The only entry marked IsDefault, which Default and DefaultCached look for first.
                new Overtime { RateFactor = 1.0m, CostFactor = 1.0m, IsActive = true, Name = Strings.Standard, IsDefault = true },
                new Overtime { RateFactor = 1.0m, CostFactor = 2.0m, IsActive = true, Name = Strings.DoubleTime },
                new Overtime { RateFactor = 1.0m, CostFactor = 1.5m, IsActive = true, Name = Strings.TimeAndAHalf },
                new Overtime { RateFactor = 1.0m, CostFactor = 0.0m, IsActive = true, Name = Strings.OvertimeSalaried },
                new Overtime { RateFactor = 1.0m, CostFactor = 1.0m, IsActive = true, Name = Strings.OvertimeTimeInLieu },
                new Overtime { RateFactor = 1.0m, CostFactor = 1.0m, IsActive = true, Name = Strings.OvertimePaid }
            }.ForEach(x => { x.OrganisationId = organisationId; _db.Overtimes.Add(x); });
            TraceLogger.LogTrace("OnBoarding - OvertimeRepository.Onboard - step 2");
        }

        /// <summary>
        /// Returns null both when the id does not exist and when it belongs to another
        /// organisation.
        /// </summary>
        public Overtime GetById(long organisationId, long id)
        {
            return _db.Overtimes.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Reads from the cached list, so it can miss rows added or changed since that list was
        /// loaded.
        /// </summary>
        public Overtime GetByIdCached(long organisationId, long id)
        {
            return Cache(organisationId).Where(o => o.Id == id).FirstOrDefault();
        }

        public IList<Overtime> GetAll(long organisationId)
        {
            return _db.Overtimes
                .Where(x => x.OrganisationId == organisationId)
                .OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// The defaults are set before the callback runs, so the callback can override any of them,
        /// including OrganisationId. The entity is added to the context only after the callback
        /// returns.
        /// </summary>
        public Overtime Create(long organisationId, Action<Overtime> onCreated)
        {
            var entity = new Overtime()
            {
                OrganisationId = organisationId,
                IsActive = true,
                RateFactor = 1.0m,
                CostFactor = 1.0m
            };

            onCreated(entity);

            _db.Overtimes.Add(entity);

            return entity;
        }

        /// <summary>
        /// When no matching row exists, the callback is not run and null is returned. Otherwise the
        /// callback edits the tracked entity in place.
        /// </summary>
        public Overtime Update(long organisationId, long id, Action<Overtime> onUpdate)
        {
            var entity = GetById(organisationId, id);
            if (entity != null)
            {
                onUpdate(entity);
            }
            return entity;
        }

        /// <summary>
        /// An id of 0 returns false without querying. Otherwise the result is true if any
        /// transaction of the same organisation has this overtime id.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            if (id == 0)
            {
                return false;
            }

            if (_db.Transactions.Any(x => x.OrganisationId == organisationId && x.OvertimeId == id)) { return true; }

            return false;
        }

        /// <summary>
        /// A missing id is ignored. SingleOrDefault throws if more than one row matches.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var timeEntryPayRate = _db.Overtimes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (timeEntryPayRate != null)
            {
                _db.Overtimes.Remove(timeEntryPayRate);
            }
        }

        /// <summary>
        /// The row with the given Id is left out of the check, so keeping an entry's current name
        /// still counts as unique.
        /// </summary>
        public bool IsUniqueName(long organisationId, long Id, string name)
        {
            return _db.Overtimes.Where(c => c.OrganisationId == organisationId && c.Name == name && c.Id != Id).FirstOrDefault() == null;
        }

        /// <summary>
        /// With null criteria, only the organisation filter applies, and no sort is added before
        /// paging.
        /// </summary>
        public IPagingList<Overtime> GetPaged(long organisationId, OvertimesCriteria criteria)
        {
            var result = _db.Overtimes.Where(o => o.OrganisationId == organisationId);

            if (criteria != null)
            {
                #region Filter Active field

                // A null ActiveId counts as 1 and keeps only active rows, 0 keeps only inactive
                // rows, and any other value such as 2 applies no filter.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    result = result.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    result = result.Where(x => x.IsActive == false);
                }

                #endregion

                #region Filter Search field

                if (!String.IsNullOrEmpty(criteria.Search))
                {
                    // Both sides are lowered, so the match ignores case, e.g. a search for "time"
                    // matches "Double Time".
                    result = result.Where(d =>
                        d.Name.ToLower().Contains(criteria.Search.ToLower()));
                }

                #endregion

                #region Column filters

                if (criteria.Id.HasValue)
                {
                    result = result.Where(d => d.Id == criteria.Id);
                }

                if (!String.IsNullOrWhiteSpace(criteria.Name))
                {
                    result = result.Where(d => d.Name == criteria.Name);
                }

                if (!String.IsNullOrWhiteSpace(criteria.CreatedBy))
                {
                    result = result.Where(d => d.CreatedBy.Contains(criteria.CreatedBy));

                }

                // CreatedDate and UpdatedDate act as lower bounds: rows on or after the given
                // value pass.
                if (criteria.CreatedDate.HasValue)
                {
                    result = result.Where(d => d.CreatedDate >= criteria.CreatedDate);
                }

                if (!String.IsNullOrWhiteSpace(criteria.UpdatedBy))
                {
                    result = result.Where(d => d.UpdatedBy.Contains(criteria.UpdatedBy));

                }

                if (criteria.UpdatedDate.HasValue)
                {
                    result = result.Where(d => d.UpdatedDate >= criteria.UpdatedDate);
                }

                #endregion

                if (!String.IsNullOrEmpty(criteria.OrderByField))
                {
                    switch (criteria.OrderByField.ToLower())
                    {
                        case "name":
                            {
                                // The named columns are sorted after all filtered rows are loaded
                                // into memory. AsQueryable then wraps the sorted list, so the
                                // later paging works on that list rather than in the database.
                                var collection = result.ToList();
                                if (criteria.OrderByFieldAscending)
                                {
                                    result = collection.OrderBy(s => s.Name).AsQueryable();
                                }
                                else
                                {
                                    result = collection.OrderByDescending(s => s.Name).AsQueryable();
                                }
                                break;
                            }
                        case "createdby":
                            {
                                var collection = result.ToList();
                                if (criteria.OrderByFieldAscending)
                                {
                                    result = collection.OrderBy(s => s.CreatedBy).AsQueryable();
                                }
                                else
                                {
                                    result = collection.OrderByDescending(s => s.CreatedBy).AsQueryable();
                                }
                                break;
                            }
                        case "createddate":
                            {
                                var collection = result.ToList();
                                if (criteria.OrderByFieldAscending)
                                {
                                    result = collection.OrderBy(s => s.CreatedDate).AsQueryable();
                                }
                                else
                                {
                                    result = collection.OrderByDescending(s => s.CreatedDate).AsQueryable();
                                }
                                break;
                            }
                        case "updatedby":
                            {
                                var collection = result.ToList();
                                if (criteria.OrderByFieldAscending)
                                {
                                    result = collection.OrderBy(s => s.UpdatedBy).AsQueryable();
                                }
                                else
                                {
                                    result = collection.OrderByDescending(s => s.UpdatedBy).AsQueryable();
                                }
                                break;
                            }
                        case "updateddate":
                            {
                                var collection = result.ToList();
                                if (criteria.OrderByFieldAscending)
                                {
                                    result = collection.OrderBy(s => s.UpdatedDate).AsQueryable();
                                }
                                else
                                {
                                    result = collection.OrderByDescending(s => s.UpdatedDate).AsQueryable();
                                }
                                break;
                            }
                            
                        default:
                            // Any other field name and its direction are passed through to
                            // OrderByField.
                            result = result.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                            break;
                    }
                }
                else
                {
                    // Id breaks ties between equal names, so rows keep a fixed order from page to
                    // page.
                    result = result.OrderBy(x => x.Name).ThenBy(x => x.Id);
                }


            }

            return result.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Tries the entry marked default first, then an active entry, then any entry of the
        /// organisation. It returns null only when the organisation has none. The fallback queries
        /// give no order, so which active row comes back is not fixed here.
        /// </summary>
        public Overtime Default(long organisationId)
        {
            var result = _db.Overtimes.Where(o => o.OrganisationId == organisationId && o.IsDefault == true).FirstOrDefault();
            if (result == null)
            {
                result = _db.Overtimes.Where(o => o.OrganisationId == organisationId && o.IsActive == true).FirstOrDefault();

                if (result == null)
                {
                    result =  _db.Overtimes.Where(o => o.OrganisationId == organisationId).FirstOrDefault();
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same fallback order as Default, but over the cached list in its loaded
        /// order.
        /// </summary>
        public Overtime DefaultCached(long organisationId)
        {
            var result = Cache(organisationId).Where(o => o.IsDefault == true).FirstOrDefault();
            if (result == null)
            {
                result = Cache(organisationId).Where(o => o.IsActive == true).FirstOrDefault();

                if (result == null)
                {
                    result = Cache(organisationId).FirstOrDefault();
                }
            }
            return result;
        }


    }
}
