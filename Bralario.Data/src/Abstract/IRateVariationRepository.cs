/*
 * Declares the data-access contract for RateVariation records, and every member takes an
 * organisationId. A variation for a rate on a date can be found three ways: directly, through a
 * Cached method with the same parameters, or by loading a List<RateVariationForecast> once with
 * GetOrganisationRateVariations. That list can then be passed to many
 * FindVariationForRateOnDateByList calls.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRateVariationRepository
    {
        IList<RateVariation> All(long organisationId);
        RateVariationSummary GetSummaryById(long organisationId, long Id);
        /// <summary>
        /// includedDeleted is optional and is false when the caller omits it.
        /// </summary>
        RateVariation GetById(long organisationId, long Id, bool includedDeleted = false);
        RateVariation Delete(long organisationId, long Id);
        List<RateVariationForecast> GetOrganisationRateVariations(long organisationId, List<long> rates);
        /// <summary>
        /// Unlike every other member here, the preloaded list comes before organisationId. Its type
        /// matches what GetOrganisationRateVariations returns, so that result can be passed
        /// straight in.
        /// </summary>
        RateVariationForecast FindVariationForRateOnDateByList(List<RateVariationForecast> organisationRateVariations, long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId);
        RateVariation FindVariationForRateOnDate(long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId);
        RateVariation FindVariationForRateOnDateCached(long organisationId, long rateId, DateTime date, long projectId, long stageId, long contactId, long staffId, long rateGroupId);
        IList<RateVariation> FindForRateTypeOnDate(long organisationId, long typeId, DateTime date);
        IList<RateVariation> FindForRateTypesOnDate(long organisationId, IList<long> typeIds, DateTime date);
        IList<RateVariation> GetRatesForStage(long organisationId, long projectId, long stageId, long stageRateGroupId, IList<long> rateTypeIds, DateTime date);
        RateVariation GetCurrentVariationForRate(long organisationId, long rateId, long contactId, long projectId, long stageId, long rateGroupId);
        /// <summary>
        /// Takes an Action&lt;RateVariation&gt; callback rather than a ready-made entity, so the
        /// caller's setup code runs against an instance that the implementation supplies.
        /// </summary>
        RateVariation Create(long organisationId, Action<RateVariation> onCreated);
        IList<RateVariation> GetVariationsForRateGroup(long organisationId, long rateGroupID);
    }
}
