using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary> 
    /// RateGroup repository description.
    /// </summary>
    public interface IRateGroupRepository
    {
        /// <summary>
        /// Returns an integer with the number of inactive rates
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="rateGroupId">The id of the Rate Group</param>
        /// <param name="typeIds">CSV list of rate type Ids.</param>
        /// <returns>Integer count of inactive rates.</returns>
        int GetInactiveRateCount(long organisationId, long rateGroupId, List<long> typeIds);
        
        /// <summary>
        /// Creates a given Rate Group
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="rateGroupEntry"></param>
        /// <returns></returns>
        RateGroup CreateRateGroup(long organisationId, RateGroupEntry rateGroupEntry);

        /// <summary>
        /// Finds all Rate Groups for a given organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="includeInActive"></param>
        /// <returns></returns>
        List<RateGroup> GetAllRateGroups(long organisationId, bool includeInActive = false);

        /// <summary>
        /// Finds Rate Group entry by name
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        RateGroup GetByName(long organisationId, string name);

        /// <summary>
        /// Finds Rate Group entry by Id within a specific organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        RateGroup GetById(long organisationId, long id);

        /// <summary>
        /// Gets a list of all Active Rates not included in Rate Grpou by id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="rateGroupId">The id of the Rate Group</param>
        /// <param name="rateIds">CSV list of rate Ids.</param>
        /// <returns>List of rate Ids.</returns>
        List<long> GetActiveRateList(long organisationId, long rateGroupId, List<long> rateIds);

        /// <summary>
        /// Returns a list of Rate Variations for a given rate for a specific Rate Group.
        /// </summary>
        /// <param name="organisationId">The supplied organisation id.</param>
        /// <param name="rateId">The supplied rate id</param>
        /// <param name="rateGroupId">The supplied id of the rategroup.</param>
        /// <returns>List of Rate Variation.</returns>
        List<RateVariation> GetVariations(long organisationId, long rateId, long rateGroupId);

        /// <summary>
        /// Recalculates a rate variation depending on the ajustment method based on the actual cost.
        /// </summary>
        /// <param name="adjustmentMethod">The adjustment method</param>
        /// <param name="initialPercent">THe initial percent to start with.</param>
        /// <param name="actualValue">The actual cost to adjust against.</param>
        /// <param name="rateTypeId">The id of the rate type.</param>
        /// <param name="isActive">The value of whether the variation is set as active or not. The option will be forcefully set inactive if the type is lumpsum or forecast</param>
        /// <returns>Decimal containing the new percent.</returns>
        decimal GetAdjustedValue(int adjustmentMethod, decimal initialPercent, decimal actualValue, long rateTypeId, bool isActive);

        /// <summary>
        /// Checks if a rate group's name is unique within a given organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="existingRateGroupId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool IsNameUnique( long organisationId, long existingRateGroupId, string name );
    }
}
