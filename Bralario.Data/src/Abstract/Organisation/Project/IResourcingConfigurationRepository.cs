/*
 * Stores resourcing configurations for each organisation. Callers can list all configurations,
 * list those for a date with or without excluded rate ids, or look one up for a rate. Every method
 * is scoped by an organisation id.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IResourcingConfigurationRepository
    {
        IList<ResourcingConfiguration> GetAll(long organisationId);

        IList<ResourcingConfiguration> GetByDate(long organisationId, DateTime date);

        /// <summary>
        /// Create takes a callback over the new ResourcingConfiguration instead of a filled-in
        /// object; the second Update overload below works the same way, by id.
        /// </summary>
        ResourcingConfiguration Create(long organisationId, Action<ResourcingConfiguration> onCreated);

        ResourcingConfiguration Update(long organisationId, ResourcingConfiguration resourcingConfiguration);

        ResourcingConfiguration Update(long organisationId, long id, Action<ResourcingConfiguration> onUpdated);

        void Delete(long organisationId, long id);

        void Delete(long organisationId);

        ResourcingConfiguration GetForRate(long organisationId, long RateId);

        ResourcingConfiguration GetForRateByDate(long organisationId, long RateId, DateTime fromDate);

        IList<ResourcingConfiguration> GetByDateExcludingRateIds(long organisationId, DateTime date, List<long> excludeRateIds);
    }
}
