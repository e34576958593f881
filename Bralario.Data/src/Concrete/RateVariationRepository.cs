/*
 * Stores and looks up rate variations for one organisation at a time through IPracticeDbContext.
 * Given a rate and a date, the lookups pick the most specific variation that applies, checking
 * stage, then project, then a rate group, then a default with no links. There are three ways to
 * run that lookup: a query per call, an in-memory list from GetOrganisationRateVariations passed
 * to FindVariationForRateOnDateByList, or a per-instance cache built by Cache and keyed by RateId.
 * Create and Delete only change the context; no method in this class calls SaveChanges.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class RateVariationRepository : IRateVariationRepository
    {
        /// <summary>
        /// Every query in this class goes through this context.
        /// </summary>
        private IPracticeDbContext _context;
        /// <summary>
        /// Only Delete uses this, to reset project and contact statistics after a variation
        /// changes.
        /// </summary>
        private IDatabaseUnitOfWork _databaseUnitOfWork;
        /// <summary>
        /// All variations of _cacheOrganisationId with Rate loaded, including soft-deleted ones,
        /// because the load in Cache does not filter on IsDeleted.
        /// </summary>
        private List<RateVariation> _cache;
        /// <summary>
        /// The rows of _cache grouped by RateId, in the order they were loaded.
        /// </summary>
        private Dictionary<long, List<RateVariation>> _rateDictionaryCache;
        /// <summary>
        /// The organisation the two caches belong to. It starts at 0, so the first call to Cache
        /// with a nonzero id takes the reset branch while both caches are still null.
        /// </summary>
        private long _cacheOrganisationId;

        public RateVariationRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
        {
            _context = context;
            _databaseUnitOfWork = databaseUnitOfWork;
        }

        /// <summary>
        /// Appends to the list for key and creates that list on first use; a repeated key adds
        /// another entry rather than replacing one.
        /// </summary>
        private void AddToDictionary(Dictionary<long, List<RateVariation>> cacheDictionary, long key, RateVariation rateVariation)
        {
            if (!cacheDictionary.ContainsKey(key))
            {
                cacheDictionary[key] = new List<RateVariation>();
            }

            cacheDictionary[key].Add(rateVariation);
        }

        /// <summary>
        /// Builds the cache lazily for one organisation and returns the RateId dictionary. Asking
        /// for another organisation throws both caches away. Outside unit tests the data is never
        /// reloaded, so rows added or removed later, including through Create, are not seen until
        /// the organisation changes.
        /// </summary>
        public Dictionary<long, List<RateVariation>> Cache(long organisationId)
        {
            if (_cacheOrganisationId != organisationId)
            {
                _cache = null;
                _rateDictionaryCache = null;
                _cacheOrganisationId = organisationId;
            }

            //refresh cache for each unittest
            if (_cache == null || UnitTestDetector.IsInUnitTest)
            {
                // Rate is included so callers of the cached lookup can read variation.Rate without
                // another query.
                _cache = _context.RateVariations.AsQueryable().Where(c => c.OrganisationId == organisationId).Include(v => v.Rate).ToList();
            }

            if (_rateDictionaryCache == null || UnitTestDetector.IsInUnitTest)
            {
                _rateDictionaryCache = new Dictionary<long, List<RateVariation>>();
                foreach (RateVariation item in _cache)
                {
                    AddToDictionary(_rateDictionaryCache, item.RateId, item);
                }
            }

            return _rateDictionaryCache;
        }

        /// <summary>
        /// Only non-deleted rows are returned, and Rate is not loaded.
        /// </summary>
        public IList<RateVariation> All(long organisationId)
        {
            return _context.RateVariations.AsQueryable().Where(c => c.OrganisationId == organisationId && c.IsDeleted == false).ToList();
        }

        /// <summary>
        /// Passing includeDeleted as true lets soft-deleted rows be found. The organisation filter
        /// stays on either way.
        /// </summary>
        public RateVariation GetById(long organisationId, long Id, bool includeDeleted = false)
        {
            var baseQuery = _context.RateVariations.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id);

            if (!includeDeleted)
            {
                baseQuery = baseQuery.Where(i => i.IsDeleted == false);
            }

            return baseQuery.FirstOrDefault();
        }

        /// <summary>
        /// Deletes in two stages. The first call on a live row sets IsDeleted, and a call on an
        /// already-deleted row removes it from the context. Returns the record, or null when no row
        /// with that id exists in the organisation.
        /// </summary>
        public RateVariation Delete(long organisationId, long Id)
        {
            RateVariation record = _context.RateVariations.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();

            if (record != null)
            {
                if (record.IsDeleted)
                {
                    _context.RateVariations.Remove(record);
                }
                else
                {
                    record.IsDeleted = true;
                }

                // A link id of 0 means there is no link. Staff and contact ids are both reset
                // through the Contacts repository.
                if (record.ProjectId != 0)
                {
                    _databaseUnitOfWork.Projects.ResetStatistics(organisationId, record.ProjectId);
                }
                if (record.StaffId != 0)
                {
                    _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, record.StaffId);
                }
                if (record.ContactId != 0)
                {
                    _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, record.ContactId);
                }
            }

            return record;
        }

        /// <summary>
        /// Loads every live variation of the organisation as a flat RateVariationForecast, for
        /// repeated in-memory lookups with FindVariationForRateOnDateByList. The rates argument is
        /// only used for its count in the progress message.
        /// </summary>
        public List<RateVariationForecast> GetOrganisationRateVariations(long organisationId, List<long> rates)
        {
            MeasureDuration stageDuration = new MeasureDuration($"RateVariationRepository.GetOrganisationRateVariations:{organisationId}", true);

            // This stays an IQueryable, so it becomes a subquery of the main query rather than a
            // separate round trip. Variations on stages that are Complete or Lost are dropped.
            IQueryable<long> excludeStagesByType = _context.Stages.Where(s => s.OrganisationId == organisationId && (s.StatusTypeId == (long)WellKnownConstants.StatusType.Complete || s.StatusTypeId == (long)WellKnownConstants.StatusType.Lost)).Select(s => s.Id);

            //only return rate variations that ended within the last 3 years
            int threeYearsAgo = DateTime.UtcNow.AddYears(-3).DateToInt();
            // A variation is kept if it ends on or after the date three years back, so open-ended
            // variations are always kept. Variations with StageId 0 are never removed by the stage
            // filter.
            List<RateVariationForecast> organisationRateVariations = _context.RateVariations.Where(v =>
                v.OrganisationId == organisationId
                && v.IsDeleted == false
                && v.End >= threeYearsAgo
                && (v.StageId == 0 || excludeStagesByType.Contains(v.StageId) == false))
                .Select(v => new RateVariationForecast
                {
                    Id = v.Id,

                    RateId = v.RateId,
                    Value = v.Value,
                    Start = v.Start,
                    End = v.End,

                    StageId = v.StageId,
                    ProjectId = v.ProjectId,
                    ContactId = v.ContactId,
                    StaffId = v.StaffId,
                    RateGroupId = v.RateGroupId,
                    CostCenterId = v.CostCenterId,
                    DisciplineId = v.DisciplineId,
                    Markup = v.Markup,

                }).ToList();

            stageDuration.Progress($"Completed rate variation query. Primary Rate Count: {rates.Count}. Rate Variation Count: {organisationRateVariations.Count}.");
            stageDuration.Stop();

            return organisationRateVariations;
        }

        /// <summary>
        /// Same precedence as FindVariationForRateOnDate, with two extra steps for contact and then
        /// staff after project. organisationId is not used because the list is already scoped.
        /// Among equal matches the first one in list order wins, and null is returned when nothing
        /// matches. Example: for stageId 5 and projectId 9, with candidates {StageId 0, ProjectId
        /// 9} and {all links 0}, the stage step finds nothing and the project step returns the
        /// first candidate.
        /// </summary>
        public RateVariationForecast FindVariationForRateOnDateByList(List<RateVariationForecast> organisationRateVariations, long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId)
        {
            int dateAsInt = date.DateToInt();

            // The date range is inclusive at both ends: a variation with Start equal to End still
            // matches that single day.
            List<RateVariationForecast> rates = organisationRateVariations.Where(v => v.RateId == rateId && v.Start <= dateAsInt && v.End >= dateAsInt).ToList();

            if (stageId != 0)
            {
                RateVariationForecast override1 = rates.Where(r => r.StageId == stageId).FirstOrDefault();
                if (override1 != null)
                {
                    return override1;
                }
            }

            if (projectId != 0)
            {
                RateVariationForecast override2 = rates.Where(r => r.ProjectId == projectId).FirstOrDefault();
                if (override2 != null)
                {
                    return override2;
                }
            }

            if (contactId != 0)
            {
                RateVariationForecast override3 = rates.Where(r => r.ContactId == contactId).FirstOrDefault();
                if (override3 != null)
                {
                    return override3;
                }
            }

            if (staffId != 0)
            {
                RateVariationForecast override4 = rates.Where(r => r.StaffId == staffId).FirstOrDefault();
                if (override4 != null)
                {
                    return override4;
                }
            }

            // The group fallback is only tried when a stage is given. Without a stage, a variation
            // that belongs only to a group is never chosen, because the default below needs
            // RateGroupId 0. Example: stageId 0 and rateGroupId 3 with a single candidate having
            // RateGroupId 3 and no other links returns null.
            if (stageId != 0)
            {
                RateVariationForecast groupMatch = rates.Where(v => v.RateGroupId == rateGroupId && v.StageId == 0 && v.StaffId == 0 && v.ProjectId == 0 && v.ContactId == 0 && v.CostCenterId == 0 && v.DisciplineId == 0).FirstOrDefault();
                if (groupMatch != null)
                {
                    return groupMatch;
                }
            }

            // The default must have no links at all, including cost center and discipline.
            // Variations linked only to those are never returned by this method.
            RateVariationForecast defaultMatch = rates.Where(r => r.StageId == 0 && r.StaffId == 0 && r.ProjectId == 0 && r.ContactId == 0 && r.CostCenterId == 0 && r.DisciplineId == 0 && r.RateGroupId == 0).FirstOrDefault();

            return defaultMatch;
        }

        /// <summary>
        /// Queries the database for live variations of the rate that cover the date, with Rate
        /// included, then applies stage, project, group and default precedence. Unlike the list
        /// version it has no contact or staff step, so contactId and staffId are never used here.
        /// </summary>
        public RateVariation FindVariationForRateOnDate(long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId)
        {
            int dateAsInt = date.DateToInt();

            List<RateVariation> rates = _context.RateVariations.Where(v => v.OrganisationId == organisationId && v.RateId == rateId && v.Start <= dateAsInt && v.End >= dateAsInt && v.IsDeleted == false).Include(v => v.Rate).ToList();

            if (stageId != 0)
            {
                RateVariation override1 = rates.Where(r => r.StageId == stageId).FirstOrDefault();
                if (override1 != null)
                {
                    return override1;
                }
            }

            if (projectId != 0)
            {
                RateVariation override2 = rates.Where(r => r.ProjectId == projectId).FirstOrDefault();
                if (override2 != null)
                {
                    return override2;
                }
            }

            if (stageId != 0)
            {
                RateVariation groupMatch = rates.Where(v => v.RateGroupId == rateGroupId && v.StageId == 0 && v.StaffId == 0 && v.ProjectId == 0 && v.ContactId == 0 && v.CostCenterId == 0 && v.DisciplineId == 0).FirstOrDefault();
                if (groupMatch != null)
                {
                    return groupMatch;
                }
            }

            RateVariation defaultMatch = rates.Where(r => r.StageId == 0 && r.StaffId == 0 && r.ProjectId == 0 && r.ContactId == 0 && r.CostCenterId == 0 && r.DisciplineId == 0 && r.RateGroupId == 0).FirstOrDefault();

            return defaultMatch;
        }

        /// <summary>
        /// Same precedence as FindVariationForRateOnDate but reads from Cache. Returns null when
        /// the rate has no cached variations.
        /// </summary>
        public RateVariation FindVariationForRateOnDateCached(long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId)
        {
            int dateAsInt = date.DateToInt();
            var cache = Cache(organisationId);
            if (!cache.ContainsKey(rateId))
                return null;
            // The cache holds deleted rows, so they are filtered out here.
            List<RateVariation> rates = cache[rateId].Where(v => v.Start <= dateAsInt && v.End >= dateAsInt && !v.IsDeleted).ToList();

            if (stageId != 0)
            {
                RateVariation override1 = rates.Where(r => r.StageId == stageId).FirstOrDefault();
                if (override1 != null)
                {
                    return override1;
                }
            }

            if (projectId != 0)
            {
                RateVariation override2 = rates.Where(r => r.ProjectId == projectId).FirstOrDefault();
                if (override2 != null)
                {
                    return override2;
                }
            }

            if (stageId != 0)
            {
                RateVariation groupMatch = rates.Where(v => v.RateGroupId == rateGroupId && v.StageId == 0 && v.StaffId == 0 && v.ProjectId == 0 && v.ContactId == 0 && v.CostCenterId == 0 && v.DisciplineId == 0).FirstOrDefault();
                if (groupMatch != null)
                {
                    return groupMatch;
                }
            }

            RateVariation defaultMatch = rates.Where(r => r.StageId == 0 && r.StaffId == 0 && r.ProjectId == 0 && r.ContactId == 0 && r.CostCenterId == 0 && r.DisciplineId == 0 && r.RateGroupId == 0).FirstOrDefault();

            return defaultMatch;
        }

        /// <summary>
        /// Returns every live variation of the rate, whatever its dates or links.
        /// </summary>
        public IList<RateVariation> FindForRate(long organisationId, long rateId)
        {
            return _context.RateVariations.AsQueryable().Where(i => i.OrganisationId == organisationId && i.RateId == rateId && i.IsDeleted == false).ToList();
        }

        /// <summary>
        /// What counts as active depends on the group. For a variation with no group the Rate must
        /// be active, and for a grouped variation the variation itself must be. &amp;&amp; binds
        /// tighter than ||, so the two cases are separate alternatives. Both date bounds are
        /// inclusive.
        /// </summary>
        public IList<RateVariation> FindForRateTypeOnDate(long organisationId, long typeId, DateTime date)
        {
            int dateAslong = date.DateToInt();
            return _context.RateVariations.Where(v => v.OrganisationId == organisationId && v.Rate.TypeId == typeId && v.IsDeleted == false).Where(v => v.RateGroupId == 0 && v.Rate.IsActive == true || v.RateGroupId != 0 && v.IsActive == true).Where(v => dateAslong >= v.Start && dateAslong <= v.End).Include(v => v.Rate).ToList();
        }

        /// <summary>
        /// Returns null for a missing or deleted id. Otherwise it copies the variation and adds
        /// display names for its linked contact, project and stage.
        /// </summary>
        public RateVariationSummary GetSummaryById(long organisationId, long Id)
        {
            RateVariation variation = _context.RateVariations.AsQueryable().Where(v => v.OrganisationId == organisationId && v.Id == Id && v.IsDeleted == false).FirstOrDefault();
            if (variation == null)
            {
                return null;
            }

            // Markup is stored as a percentage and returned as a fraction, so 15 becomes 0.15. A
            // Start of 19010101 marks an open start, so Start is null and IsFirst is true. An End
            // of 99999999 marks an open end, so End is null.
            RateVariationSummary summary = new RateVariationSummary
            {
                Id = variation.Id,
                RateId = variation.RateId,
                RateTypeId = variation.Rate.TypeId,
                Cost = variation.Cost,
                Markup = variation.Markup == 0 ? 0 : variation.Markup / (decimal)100,
                Value = variation.Value,
                Start = variation.Start == 19010101 ? (DateTime?)null : variation.Start.IntToDate(),
                IsFirst = variation.Start == 19010101,
                End = variation.End == 99999999 ? (DateTime?)null : variation.End.IntToDate(),
                ContactId = variation.ContactId,
                ProjectId = variation.ProjectId,
                StartAsInt = variation.Start,
                EndAsInt = variation.End,
                StageId = variation.StageId,
                RateGroupId = variation.RateGroupId,
            };

            // Each linked name is looked up within the organisation. If the row is missing, that
            // name stays unset. For a person, Trim removes the stray space when the first or last
            // name is empty.
            if (summary.ContactId != 0)
            {
                Contact contact = _context.Contacts.AsQueryable().Where(c => c.Id == summary.ContactId && c.OrganisationId == organisationId).FirstOrDefault();
                if (contact != null)
                {
                    summary.Contact = contact.IsCompany ? contact.Name : $"{contact.FirstName} {contact.LastName}".Trim();
                }
            }

            if (summary.ProjectId != 0)
            {
                Project project = _context.Projects.AsQueryable().Where(p => p.Id == summary.ProjectId && p.OrganisationId == organisationId).FirstOrDefault();
                if (project != null)
                {
                    summary.Project = project.Name;
                    summary.ProjectNumber = project.Number;
                }
            }

            if (summary.StageId != 0)
            {
                Stage stage = _context.Stages.AsQueryable().Where(s => s.Id == summary.StageId && s.OrganisationId == organisationId).FirstOrDefault();
                if (stage != null)
                {
                    summary.StageName = stage.Name;
                    summary.StageId = stage.Id;
                }
            }

            return summary;
        }

        /// <summary>
        /// Unlike FindForRateTypeOnDate, this always requires the Rate to be active, even for
        /// grouped variations, and ignores the variation's own IsActive flag.
        /// </summary>
        public IList<RateVariation> FindForRateTypesOnDate(long organisationId, IList<long> typeIds, DateTime date)
        {
            int dateAslong = date.DateToInt();
            return _context.RateVariations.AsQueryable().Where(v => v.OrganisationId == organisationId && typeIds.Contains(v.Rate.TypeId) && v.Rate.IsActive == true && v.IsDeleted == false && dateAslong >= v.Start && dateAslong <= v.End).Include(v => v.Rate).ToList();
        }

        /// <summary>
        /// Picks rates of the given types. With no stage group, only active rates are taken. With a
        /// group, a rate is taken when it has an active variation in that group, whatever the
        /// rate's own IsActive flag. The rates are sorted by name, and each one is resolved to a
        /// variation with contact and staff set to 0. Rates with no applicable variation are left
        /// out, and each rate costs one query.
        /// </summary>
        public IList<RateVariation> GetRatesForStage(long organisationId, long projectId, long stageId, long stageRateGroupId, IList<long> rateTypeIds, DateTime date)
        {
            List<Rate> rbvRates = _context.Rates.AsQueryable().Where(r => r.OrganisationId == organisationId).Where(r => rateTypeIds.Contains(r.TypeId)).Where(r => stageRateGroupId == 0 && r.IsActive == true || stageRateGroupId != 0 && r.Variations.Where(v => v.RateGroupId == stageRateGroupId && v.IsActive == true).Any()).Distinct().OrderBy(r => r.Name).ToList();

            List<RateVariation> variations = new List<RateVariation>();
            foreach (Rate item in rbvRates)
            {
                RateVariation variation = FindVariationForRateOnDate(organisationId, item.Id, date, projectId, stageId, 0, 0, stageRateGroupId);
                if (variation != null)
                {
                    variations.Add(variation);
                }
            }

            return variations;
        }

        /// <summary>
        /// Matches exactly on contact, project, stage and group, with 0 meaning unlinked. End
        /// 99999999 selects the open-ended variation. StaffId is not part of the match.
        /// </summary>
        public RateVariation GetCurrentVariationForRate(long organisationId, long rateId, long contactId, long projectId, long stageId, long rateGroupId)
        {
            return _context.RateVariations.AsQueryable().Where(v => v.OrganisationId == organisationId && v.RateId == rateId && v.ProjectId == projectId && v.ContactId == contactId && v.StageId == stageId && v.RateGroupId == rateGroupId && v.End == 99999999 && v.IsDeleted == false).FirstOrDefault();
        }

        /// <summary>
        /// OrganisationId is set before onCreated runs, so the callback can read it or overwrite
        /// it. The new row is not added to the per-instance cache.
        /// </summary>
        public RateVariation Create(long organisationId, Action<RateVariation> onCreated)
        {
            RateVariation variation = new RateVariation
            {
                OrganisationId = organisationId,
            };
            onCreated(variation);
            _context.RateVariations.Add(variation);
            return variation;
        }

        /// <summary>
        /// Returns only group-level variations with no other links, including soft-deleted and
        /// inactive ones, because neither flag is filtered.
        /// </summary>
        public IList<RateVariation> GetVariationsForRateGroup(long organisationId, long rateGroupID)
        {
            return _context.RateVariations.Where(rv =>
                rv.OrganisationId == organisationId
                && rv.RateGroupId == rateGroupID
                && rv.StageId == 0
                && rv.StaffId == 0
                && rv.ProjectId == 0
                && rv.ContactId == 0
                && rv.CostCenterId == 0
                && rv.DisciplineId == 0).ToList();
        }
    }
}
