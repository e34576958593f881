/*
 * Declares Upsert for SaasMetricProductLevel items and a read that takes a period string and an
 * int limit. No member takes an organisationId.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ISaasMetricProductLevelRepository
    {
        void Upsert(SaasMetricProductLevel item);

        List<SaasMetricProductLevel> All(string period, int limit);
    }
}
