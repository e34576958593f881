/*
 * Declares Upsert for SaasMetricClient items and a read that takes a period string and an int
 * limit. No member takes an organisationId.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ISaasMetricClientRepository
    {
        void Upsert(SaasMetricClient item);

        List<SaasMetricClient> All(string period, int limit);
    }
}
