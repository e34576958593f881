/*
 * Declares a two-step date calculation: BuildRequest packs a parent's dates, optional original
 * dates and a delivery mode flag into an ElasticRequest, and CalculateChildDates takes that
 * request together with one IElasticChild to produce an ElasticChildResult.
 */
using System;
using Bralario.Business.Practice.Models;
using Bralario.Models.Abstract;

namespace Bralario.Business.Practice.Abstract
{
    public interface IElasticService
    {
        /// <summary>
        /// This method builds the request structure required for the elastic calculations
        /// </summary>
        ElasticRequest BuildRequest(
                                long organisationId,
                                long projectId,
                                DateTime parentStartDate, 
                                DateTime parentEndDate,
                                DateTime? parentOriginalOrDefaultStartDate,
                                DateTime? parentOriginalOrDefaultEndDate,
                                bool deliveryMode);

        ElasticChildResult CalculateChildDates(ElasticRequest request, IElasticChild child);
    }
}
