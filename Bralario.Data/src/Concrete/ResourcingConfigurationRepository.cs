/*
 * Keeps resourcing configurations, each tied to an organisation and a primary rate, with an
 * inclusive Start to End range stored as integers. Date lookups convert the DateTime with
 * DateToInt and match rows whose range covers it. GetByDate puts that result in an in-memory cache
 * keyed by organisation and day. Create and both Update overloads pass an entity to a callback,
 * and the deletes only mark rows removed, so nothing reaches the database until the context is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ResourcingConfigurationRepository
        : EfRepository<IPracticeDbContext, ResourcingConfiguration>, IResourcingConfigurationRepository
    {
        private readonly IDatabaseUnitOfWork databaseUnitOfWork;

        public ResourcingConfigurationRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
            : base(context)
        {
            this.databaseUnitOfWork = databaseUnitOfWork;
        }

        public IList<ResourcingConfiguration> GetAll(long organisationId)
        {
            // Returns every configuration of the organisation regardless of dates, or an empty
            // list if it has none.
            return Context
                .ResourcingConfigurations
                .Where(item => item.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// The cache key uses the exact day, matching the day the query filters by.
        /// </summary>
        public IList<ResourcingConfiguration> GetByDate(long organisationId, DateTime date)
        {
            return ApplicationDataCache.InMemoryGetOrAddSeconds<IList<ResourcingConfiguration>>(
                $"ResourcingConfiguration_GetByDate_Organisation_{organisationId}_date_{date.ToString("yyyy-MM-dd")}",
                cacheIntervalInSeconds: 1 * 60,
                getExpensiveObject: () =>
                {
                    // The conversion and the query sit inside the factory handed to the cache
                    // helper. Both bounds are inclusive, so a configuration whose End is the
                    // requested day is still returned.
                    var dateAsInt = date.DateToInt();

                    return Context
                        .ResourcingConfigurations
                        .Where(item =>
                            item.OrganisationId == organisationId &&
                            item.Start <= dateAsInt &&
                            item.End >= dateAsInt
                            ).ToList();
                });
        }

        public IList<ResourcingConfiguration> GetByDateExcludingRateIds(long organisationId, DateTime date, List<long> excludeRateIds)
        {
            var dateAsInt = date.DateToInt();

            // Uses the same inclusive date match as GetByDate but reads straight from the context
            // without caching. Rows whose PrimaryRateId is in excludeRateIds are dropped, and an
            // empty list drops none.
            return Context
                .ResourcingConfigurations
                .Where(item =>
                    item.OrganisationId == organisationId &&
                    item.Start <= dateAsInt &&
                    item.End >= dateAsInt &&
                    excludeRateIds.Contains(item.PrimaryRateId) == false
                    ).ToList();
        }

        public ResourcingConfiguration Create(long organisationId, Action<ResourcingConfiguration> onCreated)
        {
            // Only the organisation is set here; the callback fills in everything else before the
            // entity is added to the context.
            var resourcingConfiguration = new ResourcingConfiguration
            {
                OrganisationId = organisationId
            };

            onCreated(resourcingConfiguration);

            Context.ResourcingConfigurations.Add(resourcingConfiguration);

            return resourcingConfiguration;
        }

        public void Delete(long organisationId, long id)
        {
            var resourcingConfiguration = Context
                .ResourcingConfigurations
                .FirstOrDefault(item => item.OrganisationId == organisationId && item.Id == id);

            if (resourcingConfiguration != null)
            {
                Context.ResourcingConfigurations.Remove(resourcingConfiguration);
            }
        }

        public void Delete(long organisationId)
        {
            // Marks every configuration of the organisation for removal, across all date ranges.
            // An organisation with none leaves the context unchanged.
            foreach (var resourcingConfiguration in Context.ResourcingConfigurations.Where(x => x.OrganisationId == organisationId))
            {
                Context.ResourcingConfigurations.Remove(resourcingConfiguration);
            }
        }

        public ResourcingConfiguration GetForRate(long organisationId, long RateId)
        {
            // Ignores dates. With no ordering, if the rate has several ranges, which one is
            // returned is left to the database, and null means there is none.
            return Context
                .ResourcingConfigurations
                .Where(item => item.OrganisationId == organisationId && item.PrimaryRateId == RateId)
                .FirstOrDefault();
        }

        public ResourcingConfiguration GetForRateByDate(long organisationId, long RateId, DateTime fromDate)
        {
            // Narrows the rate lookup to the range covering fromDate, e.g. a configuration is
            // returned when fromDate equals its Start or its End, and null comes back outside that
            // range.
            var date = fromDate.DateToInt();

            return Context
                .ResourcingConfigurations
                .Where(item => item.OrganisationId == organisationId && item.PrimaryRateId == RateId && item.Start <= date && item.End >= date)
                .FirstOrDefault();
        }

        /// <summary>
        /// Unlike the proposal Update, a missing record throws KeyNotFoundException instead of
        /// passing null to the callback.
        /// </summary>
        /// <summary>
        /// Copies the given configuration's values onto the stored one with the same id; the
        /// organisation stays the stored one's.
        /// </summary>
        public ResourcingConfiguration Update(long organisationId, ResourcingConfiguration resourcingConfiguration)
        {
            return Update(organisationId, resourcingConfiguration.Id, stored =>
            {
                // SetValues copies every matching property from the incoming object,
                // OrganisationId included, so the next line puts back the organisation the record
                // was found under.
                Context.Entry(stored).CurrentValues.SetValues(resourcingConfiguration);
                stored.OrganisationId = organisationId;
            });
        }

        public ResourcingConfiguration Update(long organisationId, long id, Action<ResourcingConfiguration> onUpdated)
        {
            // Reads through the context's set, so changes the callback makes to the returned
            // entity are picked up when the context is saved.
            var resourcingConfiguration = Context
                .ResourcingConfigurations.
                FirstOrDefault(item => item.OrganisationId == organisationId && item.Id == id);

            if (resourcingConfiguration == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            onUpdated(resourcingConfiguration);

            return resourcingConfiguration;
        }

        private IQueryable<ResourcingConfiguration> GetQueryToEstimatesDayWise(long organisationId, DateTime start, DateTime end)
        {

            var startAsInt = start.DateToInt();
            var endAsInt = end.DateToInt();

            return Context.ResourcingConfigurations
                .SelectMany(eachConfig => Context.DateDimensions, (eachConfig, eachDate) => new { eachConfig, eachDate }
                )
                .Where(
                    h =>
                        h.eachConfig.OrganisationId == organisationId &&
                        h.eachDate.Date >= start &&
                        h.eachDate.Date <= end &&
                        h.eachDate.DateInt >= h.eachConfig.Start &&
                        h.eachDate.DateInt <= h.eachConfig.End &&
                        startAsInt >= h.eachConfig.Start &&
                        endAsInt <= h.eachConfig.End &&
                        SqlFunctions.DatePart("weekday", h.eachDate.Date) != 1 &&
                        SqlFunctions.DatePart("weekday", h.eachDate.Date) != 7
                )
                .Select(h => h.eachConfig);
        }
    }
}
