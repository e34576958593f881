/*
 * Declares Upsert for SaasMetricARPU items and a read that takes a period string and an int limit.
 * No member takes an organisationId.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ISaasMetricARPURepository
    {
        void Upsert(SaasMetricARPU item);

        List<SaasMetricARPU> All(string period, int limit);
    }
}
