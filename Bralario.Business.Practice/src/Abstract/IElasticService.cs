/*
 * Declares the contract for turning a parent's original and new date range into an elastic
 * request.
 */
using System;
using Bralario.Business.Practice.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IElasticService
    {
        ElasticRequest BuildRequest(long organisationId, long projectId, DateTime parentStartDate, DateTime parentEndDate, DateTime? parentOriginalOrDefaultStartDate, DateTime? parentOriginalOrDefaultEndDate, bool deliveryMode);
    }
}
